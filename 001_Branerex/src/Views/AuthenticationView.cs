/*
 * Drives a modal sign-in window whose tabs hold login, signup, password-forgot, reset and level-up
 * panels. Messages from the event aggregator pick the first panel and show the window, switch to
 * level-up, or apply a theme. Button handlers then move between the tabs, and each completed
 * operation either moves on or closes the window. SelectLoginPanel and SelectSignupPanel pair a
 * panel Clear with the tab switch, so every return to those tabs starts from a reset the caller
 * chooses.
 */
namespace Branerex.Views {
    public partial class AuthenticationView : Branerex.Controls.CancelableWindow, Caliburn.Micro.IHandle<Branerex.Events.UI.DisplayAuthentication>, Caliburn.Micro.IHandle<Branerex.Events.UI.DisplayLevelUp>, Caliburn.Micro.IHandle<Branerex.Events.UI.ApplyTheme> {
        private string _email = string.Empty;

        public AuthenticationView(Caliburn.Micro.IEventAggregator aggregator) {
            this.InitializeComponent();
            Caliburn.Micro.EventAggregatorExtensions.SubscribeOnUIThread(aggregator, this);
        }

        public string Email {
            get {
                return this._email;
            }
            set {
                this._email = value;
                this.OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// Signup opens the signup panel with its code cleared, and every other type opens login
        /// and keeps the typed email. The awaited call keeps this handler's task pending for as
        /// long as the modal display task runs.
        /// </summary>
        public async System.Threading.Tasks.Task HandleAsync(Branerex.Events.UI.DisplayAuthentication message, System.Threading.CancellationToken cancellationToken) {
            if (message.Type == Branerex.Enums.AuthenticationType.Signup) {
                this.SelectSignupPanel(true);
            }
            else {
                this.SelectLoginPanel(false);
            }
            await this.DisplayModalAsync(cancellationToken);
        }

        private void HandleLoginCompleted(object sender, Branerex.Events.Routed.OperationCompletedEventArgs e) {
            this.Conceal();
        }

        private void HandleLoginForgotClick(object sender, System.Windows.RoutedEventArgs e) {
            this.ForgotPanel.Clear();
            this.ForgotTab.IsSelected = true;
        }

        private void HandleLoginSignupClick(object sender, System.Windows.RoutedEventArgs e) {
            this.SelectSignupPanel(false);
        }

        private void HandleSignupCompleted(object sender, Branerex.Events.Routed.OperationCompletedEventArgs e) {
            this.Conceal();
        }

        private void HandleSignupLoginClick(object sender, System.Windows.RoutedEventArgs e) {
            this.SelectLoginPanel(false);
        }

        /// <summary>
        /// A successful forgot request moves on to the reset tab, while a failed one closes the
        /// whole window instead of going back to login.
        /// </summary>
        private void HandleForgotCompleted(object sender, Branerex.Events.Routed.OperationCompletedEventArgs e) {
            if (e.Succeeded) {
                this.ResetTab.IsSelected = true;
            }
            else {
                this.Conceal();
            }
        }

        private void HandleForgotBackClick(object sender, System.Windows.RoutedEventArgs e) {
            this.SelectLoginPanel(false);
        }

        private void HandleResetBackClick(object sender, System.Windows.RoutedEventArgs e) {
            this.SelectLoginPanel(false);
        }

        public System.Threading.Tasks.Task HandleAsync(Branerex.Events.UI.DisplayLevelUp message, System.Threading.CancellationToken cancellationToken) {
            this.LevelUpTab.IsSelected = true;
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task HandleAsync(Branerex.Events.UI.ApplyTheme message, System.Threading.CancellationToken cancellationToken) {
            this.Theme = message.Theme;
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Only this path clears the login email, because the other back buttons and
        /// DisplayAuthentication use the default of false.
        /// </summary>
        private void HandleLevelUpBackClick(object sender, System.Windows.RoutedEventArgs e) {
            this.SelectLoginPanel(true);
        }

        private void SelectLoginPanel(bool clearEmail = false) {
            this.LoginPanel.Clear(clearEmail);
            this.LoginTab.IsSelected = true;
        }

        /// <summary>
        /// clearCode defaults to true, but the switch from the login panel passes false, while
        /// DisplayAuthentication passes true.
        /// </summary>
        private void SelectSignupPanel(bool clearCode = true) {
            this.SignupPanel.Clear(clearCode);
            this.SignupTab.IsSelected = true;
        }
    }
}
