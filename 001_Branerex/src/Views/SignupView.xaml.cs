/*
 * Collects sign-up input and starts one of three sign-up paths: e-mail and password, Google, or
 * Facebook. The e-mail is a two-way dependency property trimmed on focus loss, and each field is
 * validated when it loses focus. The Google and Facebook handlers open an attempt in the view
 * model, clear the form and fetch authorization details. They then pass those details and the
 * coupon text to the view model, turn failures into ErrorSlug values and always close the attempt.
 * The result comes back as a DisplaySignupCompleted message and is raised again as the bubbling
 * SignupCompleted routed event.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Caliburn.Micro;
using Branerex.Common.WebView2;
using Branerex.Controls;
using Branerex.Controls.Dialogs;
using Branerex.Enums;
using Branerex.Events.Routed;
using Branerex.Events.UI;
using Branerex.Utilities;
using Branerex.ViewModels;

namespace Branerex.Views
{
    public partial class SignupView : CancelableControl, IHandle<DisplaySignupCompleted>
    {
        private readonly SignupViewModel _viewModel;
        private readonly object _guard = new object();

        /// <summary>
        /// Its Available flag, together with the view model's WebViewMode, chooses the Facebook
        /// dialog, and the same instance is handed to the Edge dialog.
        /// </summary>
        private readonly IRuntime _runtime = new Runtime();

        #region Dependency Properties

        /// <summary>
        /// Defaults to an empty string; two-way by default, so a binding on Email writes back to
        /// its source without setting Mode.
        /// </summary>
        public static readonly DependencyProperty
            EmailProperty = DependencyProperty.Register("Email", typeof(string),
                typeof(SignupView), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        #endregion


        #region CLR Properties

        public string Email
        {
            get => (string)GetValue(EmailProperty);
            set => SetValue(EmailProperty, value);
        }

        #endregion


        #region Routed Events

        /// <summary>
        /// Bubbles from this control up through its ancestors, so a parent can handle
        /// SignupCompleted in XAML.
        /// </summary>
        public static readonly RoutedEvent SignupCompletedEvent =
            EventManager.RegisterRoutedEvent("SignupCompleted", RoutingStrategy.Bubble,
                typeof(EventHandler<OperationCompletedEventArgs>), typeof(SignupView));

        #endregion


        #region CLR Events

        public event RoutedEventHandler LoginClick
        {
            add { lock (_guard) { Login.Click += value; } }
            remove { lock (_guard) { Login.Click -= value; } }
        }

        /// <summary>
        /// Goes through AddHandler and RemoveHandler, so code subscribers and XAML handlers share
        /// the one routed event.
        /// </summary>
        public event EventHandler<OperationCompletedEventArgs> SignupCompleted
        {
            add => AddHandler(SignupCompletedEvent, value);
            remove => RemoveHandler(SignupCompletedEvent, value);
        }

        #endregion


        #region Constructors

        public SignupView()
        {
            InitializeComponent();
            IoC.Get<IEventAggregator>().SubscribeOnUIThread(this);

            _viewModel = ViewModelLocator.LocateForView(this) as SignupViewModel;
            DataContext = _viewModel;
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// The password text is erased but the e-mail text is kept, with only its error removed;
        /// clearCoupon is passed through to CouponInput.Clear.
        /// </summary>
        public void Clear(bool clearCoupon = true)
        {
            CouponInput.Clear(clearCoupon);
            EmailInput.ClearError();
            PasswordInput.ClearError();
            PasswordInput.ClearText();
            SignupError.Clear();
        }

        #endregion


        #region Interface Implementations

        public Task HandleAsync(DisplaySignupCompleted message, CancellationToken cancellationToken)
        {
            // Carries the message's Succeeded flag into the routed arguments raised on this
            // control.
            RaiseEvent(new OperationCompletedEventArgs(message.Succeeded, SignupCompletedEvent));

            return Task.CompletedTask;
        }

        #endregion


        #region Event Handlers

        public async void HandleGoogleClick(object sender, RoutedEventArgs e)
        {
            // BeginSignup comes before any await, and EndSignup sits in finally, so every exit
            // path closes the attempt, including errors.
            _viewModel.BeginSignup(AuthenticationMethod.Google);
            Clear(true);

            try
            {
                AuthorizationInfo info = await GoogleService.AuthorizeAsync(Cancellation);
                await _viewModel.SignupGoogle(info.Email, info.Id, info.Token, CouponInput.Text, Cancellation);
            }
            catch (OperationCanceledException)
            {
                // A cancelled Google authorization is shown as a sign-up timeout, while the
                // Facebook path shows no error for the same exception.
                _viewModel.Error = ErrorSlug.SignupTimeout;
            }
            catch (Exception exception)
            {
                _viewModel.Error = ErrorSlug.Default;
                // Any other failure shows the default error and is reported under the Google
                // action.
                await _viewModel.ReportWhoops(ReportAction.SignupGoogle, exception);
            }
            finally
            {
                _viewModel.EndSignup();
            }
        }

        public async void HandleFacebookClick(object sender, RoutedEventArgs e)
        {
            _viewModel.BeginSignup(AuthenticationMethod.Facebook);
            Clear(true);

            try
            {
                // Runs a modal dialog synchronously; closing it without success throws
                // OperationCanceledException, which the catch below absorbs silently.
                AuthorizationInfo info = await AuthorizeFacebookAsync(Cancellation);
                await _viewModel.SignupFacebook(info.Email, info.Id, info.Token, CouponInput.Text, Cancellation);
            }
            catch (OperationCanceledException)
            {
                // Nothing to see here. Moving on.
            }
            catch (Exception exception)
            {
                _viewModel.Error = ErrorSlug.Default;
                // Any other failure shows the default error and is reported under the Facebook
                // action.
                await _viewModel.ReportWhoops(ReportAction.SignupFacebook, exception);
            }
            finally
            {
                _viewModel.EndSignup();
            }
        }

        private Task<AuthorizationInfo> AuthorizeFacebookAsync(CancellationToken cancellationToken)
        {
            FacebookDialog dialog = CreateFacebookDialog(cancellationToken);
            // ShowDialog blocks until the dialog closes; a null or false result becomes a
            // cancellation carrying the dialog's Error as its message. The task returned below is
            // already complete.
            if (!dialog.ShowDialog().GetValueOrDefault())
                throw new OperationCanceledException(dialog.Error, cancellationToken);

            return Task.FromResult(dialog.Info);
        }

        private FacebookDialog CreateFacebookDialog(CancellationToken cancellationToken)
        {
            // Utilize Edge browser if available or WebView2 is selected.
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if ((_runtime.Available && _viewModel.WebViewMode == WebViewMode.Auto) || _viewModel.WebViewMode == WebViewMode.Chromium)
                return new FacebookEdgeDialog(_runtime, cancellationToken);

            // Reached in every other case, for example WebViewMode Auto with the runtime
            // unavailable, or any mode other than Auto or Chromium.
            return new FacebookExplorerDialog(cancellationToken);
        }

        /// <summary>
        /// Submits the e-mail, the typed password and the coupon; the last attempt's error goes
        /// first.
        /// </summary>
        private void HandleSignupClick(object sender, RoutedEventArgs e)
        {
            SignupError.Clear();
            // Sends the Email property, trimmed at the last focus loss, rather than reading the
            // text box.
            _viewModel.Signup(Email, PasswordInput.Password, CouponInput.Text, Cancellation);
        }

        private void HandleLostEmailFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Trim(' ') removes only spaces, not tabs or line breaks; the trimmed value is written
            // back to Email, so the bound box shows it.
            string email = ((TextBox)sender).Text.Trim(' ');
            Email = email;
            _viewModel.ValidateEmail(email);
        }

        private void HandleLostPasswordFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The password is validated here but not stored, unlike the e-mail; the sign-up click
            // reads it again from PasswordInput.
            string password = ((PasswordBox)sender).Password;
            _viewModel.ValidatePassword(password);
        }

        #endregion
    }
}
