/*
 * Drives the password-reset form. The e-mail is trimmed and validated on leaving its box, and the
 * reset button sends it to the view model with the control's cancellation token. A
 * DisplayForgotCompleted message from the aggregator is turned into a bubbling ForgotCompleted
 * routed event for a parent to catch. Clear resets the shown errors but leaves the e-mail text.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Caliburn.Micro;
using Branerex.Controls;
using Branerex.Events.Routed;
using Branerex.Events.UI;
using Branerex.ViewModels;

namespace Branerex.Views {
    public partial class ForgotView : CancelableControl, IHandle<DisplayForgotCompleted> {
        /// <summary>
        /// Two-way by default, so a binding on Email in markup writes the trimmed value back to its
        /// source without setting Mode.
        /// </summary>
        public static readonly DependencyProperty EmailProperty = DependencyProperty.Register(nameof(Email), typeof(string), typeof(ForgotView), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly RoutedEvent ForgotCompletedEvent = EventManager.RegisterRoutedEvent(nameof(ForgotCompleted), RoutingStrategy.Bubble, typeof(EventHandler<OperationCompletedEventArgs>), typeof(ForgotView));

        private readonly object _guard = new object();

        public event RoutedEventHandler BackClick {
            add { lock (_guard) { Back.Click += value; } }
            remove { lock (_guard) { Back.Click -= value; } }
        }

        public event EventHandler<OperationCompletedEventArgs> ForgotCompleted {
            add { AddHandler(ForgotCompletedEvent, value); }
            remove { RemoveHandler(ForgotCompletedEvent, value); }
        }

        public string Email {
            get { return (string)GetValue(EmailProperty); }
            set { SetValue(EmailProperty, value); }
        }
        
        private readonly ForgotViewModel _viewModel;

        public ForgotView() {
            InitializeComponent();
            Caliburn.Micro.IoC.Get<IEventAggregator>().SubscribeOnUIThread(this);
            _viewModel = ViewModelLocator.LocateForView(this) as ForgotViewModel;
            DataContext = _viewModel;
        }

        public void Clear() {
            EmailInput.ClearError();
            ResetError.Clear();
        }

        public Task HandleAsync(DisplayForgotCompleted message, CancellationToken cancellationToken) {
            // Succeeded travels from the message into the event args; raising on this element lets
            // a container listen for ForgotCompleted on itself.
            RaiseEvent(new OperationCompletedEventArgs(message.Succeeded, ForgotCompletedEvent));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Asks for the reset of the entered e-mail's password; the last attempt's error goes
        /// first.
        /// </summary>
        private void HandleResetClick(object sender, RoutedEventArgs e) {
            ResetError.Clear();
            _viewModel.Reset(Email, Cancellation);
        }

        private void HandleLostEmailFocus(object sender, KeyboardFocusChangedEventArgs e) {
            var newEmail = ((System.Windows.Controls.TextBox)sender).Text.Trim(' ');
            Email = newEmail;
            _viewModel.ValidateEmail(newEmail);
        }
    }
}
