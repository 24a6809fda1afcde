/*
 * Switches a side panel between an account view and a login view when a DisplayAccount message
 * arrives, and forwards login, signup and dashboard clicks to its view model. It subscribes to the
 * IoC-provided event aggregator on the UI thread so the handler can set tab selection directly. It
 * passes the control's cancellation token to the view model calls.
 */
namespace Branerex.Views {
    public partial class DeviceAccountView : Branerex.Controls.CancelableControl, Caliburn.Micro.IHandle<Branerex.Events.UI.DisplayAccount> {
        private readonly Branerex.ViewModels.DeviceAccountViewModel _viewModel;

        public DeviceAccountView() {
            this.InitializeComponent();
            Caliburn.Micro.EventAggregatorExtensions.SubscribeOnUIThread(Caliburn.Micro.IoC.Get<Caliburn.Micro.IEventAggregator>(), this);
            this._viewModel = Caliburn.Micro.ViewModelLocator.LocateForView(this) as Branerex.ViewModels.DeviceAccountViewModel;
        }

        public System.Threading.Tasks.Task HandleAsync(Branerex.Events.UI.DisplayAccount message, System.Threading.CancellationToken cancellationToken) {
            // An authorized account selects the account panel, and otherwise the login panel is
            // shown.
            if (message.Authorized) {
                this.AccountSidePanel.IsSelected = true;
            }
            else {
                this.LoginSidePanel.IsSelected = true;
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Login and Signup open the authentication window through the view model's events.
        /// </summary>
        private void HandleLoginClick(object sender, System.Windows.RoutedEventArgs e) {
            this._viewModel.Login(this.Cancellation);
        }

        private void HandleSignupClick(object sender, System.Windows.RoutedEventArgs e) {
            this._viewModel.Signup(this.Cancellation);
        }

        private void HandleDashboardClick(object sender, System.Windows.RoutedEventArgs e) {
            try {
                // Exceptions from opening the dashboard URL are caught and dropped, so a failed
                // open changes nothing in the view.
                System.Diagnostics.Process.Start(this._viewModel.DashboardUrl);
            }
            catch {
            }
        }
    }
}
