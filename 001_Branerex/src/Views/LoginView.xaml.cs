/*
 * Runs the sign-in form: e-mail and password login through the view model, plus Google and
 * Facebook sign-in whose tokens are passed on to the view model. Every social sign-in path
 * brackets its work with BeginLogin and EndLogin. A DisplayLoginCompleted message from the
 * aggregator is raised again as a bubbling LoginCompleted routed event. The Forgot and Signup
 * buttons are exposed as events so a parent can switch screens.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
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

namespace Branerex.Views {
    public partial class LoginView : CancelableControl, IHandle<DisplayLoginCompleted> {
        private readonly object _guard = new object();
        /// <summary>
        /// Its Available flag is consulted only when choosing which Facebook dialog to open.
        /// </summary>
        private readonly IRuntime _runtime = new Runtime();

        public static readonly DependencyProperty EmailProperty = DependencyProperty.Register(nameof(Email), typeof(string), typeof(LoginView), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly RoutedEvent LoginCompletedEvent = EventManager.RegisterRoutedEvent(nameof(LoginCompleted), RoutingStrategy.Bubble, typeof(EventHandler<OperationCompletedEventArgs>), typeof(LoginView));

        public string Email {
            get { return (string)GetValue(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }

        public event RoutedEventHandler ForgotClick {
            add { lock (_guard) { Forgot.Click += value; } }
            remove { lock (_guard) { Forgot.Click -= value; } }
        }

        public event RoutedEventHandler SignupClick {
            add { lock (_guard) { Signup.Click += value; } }
            remove { lock (_guard) { Signup.Click -= value; } }
        }

        public event EventHandler<OperationCompletedEventArgs> LoginCompleted {
            add { AddHandler(LoginCompletedEvent, value); }
            remove { RemoveHandler(LoginCompletedEvent, value); }
        }

        private readonly LoginViewModel _viewModel;

        public LoginView() {
            InitializeComponent();
            IoC.Get<IEventAggregator>().SubscribeOnUIThread(this);
            _viewModel = ViewModelLocator.LocateForView(this) as LoginViewModel;
            DataContext = _viewModel;
        }

        /// <summary>
        /// Errors, the password and the login error always go; the e-mail text goes only when
        /// clearEmail is true, so social sign-in keeps what was typed.
        /// </summary>
        public void Clear(bool clearEmail = false) {
            if (clearEmail) {
                EmailInput.ClearText();
            }
            EmailInput.ClearError();
            PasswordInput.ClearError();
            PasswordInput.ClearText();
            LoginError.Clear();
        }

        public Task HandleAsync(DisplayLoginCompleted message, CancellationToken cancellationToken) {
            RaiseEvent(new OperationCompletedEventArgs(message.Succeeded, LoginCompletedEvent));
            return Task.CompletedTask;
        }

        public async void HandleGoogleClick(object sender, RoutedEventArgs e) {
            _viewModel.BeginLogin(AuthenticationMethod.Google);
            Clear(false);
            try {
                var info = await GoogleService.AuthorizeAsync(Cancellation);
                await _viewModel.LoginGoogle(info.Email, info.Id, info.Token, Cancellation);
            } catch (OperationCanceledException) {
                // A cancellation from either await, including the token firing, is shown as a
                // login timeout; any other failure shows the default error and is reported.
                _viewModel.Error = ErrorSlug.LoginTimeout;
            } catch (Exception ex) {
                _viewModel.Error = ErrorSlug.Default;
                await _viewModel.ReportWhoops(ReportAction.LoginGoogle, ex);
            }
            finally {
                // Runs on every path out of the try, so each BeginLogin is matched by EndLogin.
                _viewModel.EndLogin();
            }
        }

        public async void HandleFacebookClick(object sender, RoutedEventArgs e) {
            _viewModel.BeginLogin(AuthenticationMethod.Facebook);
            Clear(false);
            try {
                var info = await AuthorizeFacebookAsync(Cancellation);
                await _viewModel.LoginFacebook(info.Email, info.Id, info.Token, Cancellation);
            } catch (OperationCanceledException) {
                // Unlike Google, a cancelled or closed Facebook dialog sets no error; the return
                // still passes through finally, so EndLogin runs.
                return;
            } catch (Exception ex) {
                _viewModel.Error = ErrorSlug.Default;
                await _viewModel.ReportWhoops(ReportAction.LoginFacebook, ex);
            }
            finally {
                _viewModel.EndLogin();
            }
        }

        private Task<AuthorizationInfo> AuthorizeFacebookAsync(CancellationToken cancellationToken) {
            var dialog = CreateFacebookDialog(cancellationToken);
            // ShowDialog blocks until the modal dialog closes and returns bool?; false and null
            // both count as not signed in and become a cancellation carrying the dialog's Error
            // text, which the caller treats as silent.
            if (!dialog.ShowDialog().GetValueOrDefault()) {
                throw new OperationCanceledException(dialog.Error, cancellationToken);
            }
            // The work has already finished synchronously, so the result is wrapped in a completed
            // task.
            return Task.FromResult(dialog.Info);
        }

        private FacebookDialog CreateFacebookDialog(CancellationToken cancellationToken) {
            // && binds tighter than ||, so this reads (runtime available and mode AutoNative) or
            // mode Native: AutoNative without the runtime falls to the Explorer dialog, while
            // Native picks the Edge dialog whether or not the runtime is available.
            if (_runtime.Available && _viewModel.WebViewMode == WebViewMode.AutoNative || _viewModel.WebViewMode == WebViewMode.Native) {
                return new FacebookEdgeDialog(_runtime, cancellationToken);
            }
            return new FacebookExplorerDialog(cancellationToken);
        }

        /// <summary>
        /// Submits the e-mail and the typed password; the last attempt's error goes first.
        /// </summary>
        private void HandleLoginClick(object sender, RoutedEventArgs e) {
            LoginError.Clear();
            _viewModel.Login(Email, PasswordInput.Password, Cancellation);
        }

        private void HandleLostEmailFocus(object sender, KeyboardFocusChangedEventArgs e) {
            var newEmail = ((System.Windows.Controls.TextBox)sender).Text.Trim(' ');
            Email = newEmail;
            _viewModel.ValidateEmail(newEmail);
        }

        private void HandleLostPasswordFocus(object sender, KeyboardFocusChangedEventArgs e) {
            // The password is validated as typed, without trimming, and is not stored here; login
            // reads PasswordInput.Password again.
            var newPassword = ((System.Windows.Controls.PasswordBox)sender).Password;
            _viewModel.ValidatePassword(newPassword);
        }
    }
}
