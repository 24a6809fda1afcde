/*
 * Shows a modal change-password window whose view model validates and submits the two password
 * inputs. DisplayChangePassword wipes both inputs and all errors, selects the form tab and shows
 * the window. DisplayChangePasswordCompleted switches to the success tab, and either
 * ConcealChangePassword or the OK button closes the window. Each password box is checked when it
 * loses keyboard focus, and the submit button sends both passwords with the window's cancellation
 * token.
 */
namespace Branerex.Views {
    public partial class ChangePasswordView : Branerex.Controls.CancelableWindow, Caliburn.Micro.IHandle<Branerex.Events.UI.DisplayChangePassword>, Caliburn.Micro.IHandle<Branerex.Events.UI.DisplayChangePasswordCompleted>, Caliburn.Micro.IHandle<Branerex.Events.UI.ConcealChangePassword>, Caliburn.Micro.IHandle<Branerex.Events.UI.ApplyTheme> {
        private readonly Branerex.ViewModels.ChangePasswordViewModel _viewModel;

        public ChangePasswordView(Caliburn.Micro.IEventAggregator aggregator) {
            this.InitializeComponent();
            Caliburn.Micro.EventAggregatorExtensions.SubscribeOnUIThread(aggregator, this);
            this._viewModel = Caliburn.Micro.ViewModelLocator.LocateForView(this) as Branerex.ViewModels.ChangePasswordViewModel;
            this.DataContext = this._viewModel;
        }

        public async System.Threading.Tasks.Task HandleAsync(Branerex.Events.UI.DisplayChangePassword message, System.Threading.CancellationToken cancellationToken) {
            // Clearing before the tab switch means a reopened window never shows text or errors
            // left from the last session.
            this.Clear();
            this.ChangePasswordTab.IsSelected = true;
            await this.DisplayModalAsync(cancellationToken);
        }

        public System.Threading.Tasks.Task HandleAsync(Branerex.Events.UI.DisplayChangePasswordCompleted message, System.Threading.CancellationToken cancellationToken) {
            this.SuccessTab.IsSelected = true;
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task HandleAsync(Branerex.Events.UI.ConcealChangePassword message, System.Threading.CancellationToken cancellationToken) {
            this.Conceal();
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task HandleAsync(Branerex.Events.UI.ApplyTheme message, System.Threading.CancellationToken cancellationToken) {
            this.Theme = message.Theme;
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void HandleCurrentPasswordFocusLost(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e) {
            // The cast assumes the handler is wired to a PasswordBox, and any other sender throws
            // InvalidCastException.
            string password = ((System.Windows.Controls.PasswordBox)sender).Password;
            this._viewModel.ValidateCurrentPassword(password);
        }

        private void HandleNewPasswordFocusLost(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e) {
            string password = ((System.Windows.Controls.PasswordBox)sender).Password;
            this._viewModel.ValidateNewPassword(password);
        }

        /// <summary>
        /// Submits both typed passwords; the last attempt's error goes first.
        /// </summary>
        private void HandleChangePasswordClick(object sender, System.Windows.RoutedEventArgs e) {
            this.ChangePasswordError.Clear();
            // Both passwords are read straight from the inputs at click time, and the call does
            // not depend on the focus-lost validation having run first.
            this._viewModel.ChangePassword(this.CurrentPasswordInput.Password, this.NewPasswordInput.Password, this.Cancellation);
        }

        private void HandleOkClick(object sender, System.Windows.RoutedEventArgs e) {
            this.Conceal();
        }

        /// <summary>
        /// Each input loses its error and its text, and the shared error area is emptied, so the
        /// display handler can show the form tab from a blank state.
        /// </summary>
        private void Clear() {
            this.CurrentPasswordInput.ClearError();
            this.CurrentPasswordInput.ClearText();
            this.NewPasswordInput.ClearError();
            this.NewPasswordInput.ClearText();
            this.ChangePasswordError.Clear();
        }
    }
}
