/*
 * Hosts two wallet tabs, Branerex and Sydevik, and switches between them when a DisplayWallet
 * message arrives through the application's event aggregator. The constructor subscribes on the UI
 * thread so that the handler can change tab selection directly. It then takes the view model from
 * Caliburn's locator and uses it as the data context. Selecting the Sydevik tab marks its promo as
 * opened on the view model, and the Sydevik link opens the view model's dashboard URL.
 */
namespace Branerex.Views {
    public partial class AccountWalletsView : System.Windows.Controls.UserControl, Caliburn.Micro.IHandle<Branerex.Events.UI.DisplayWallet> {
        private readonly Branerex.ViewModels.AccountWalletsViewModel _viewModel;

        public AccountWalletsView() {
            this.InitializeComponent();
            Caliburn.Micro.EventAggregatorExtensions.SubscribeOnUIThread(Caliburn.Micro.IoC.Get<Caliburn.Micro.IEventAggregator>(), this);
            this._viewModel = Caliburn.Micro.ViewModelLocator.LocateForView(this) as Branerex.ViewModels.AccountWalletsViewModel;
            this.DataContext = this._viewModel;
        }

        public System.Threading.Tasks.Task HandleAsync(Branerex.Events.UI.DisplayWallet message, System.Threading.CancellationToken cancellationToken) {
            // Any wallet type other than Branerex selects the Sydevik tab.
            if (message.Type == Branerex.Enums.WalletType.Branerex) {
                this.BranerexWallet.IsSelected = true;
            }
            else {
                this.SydevikWallet.IsSelected = true;
            }
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private void OnSydevikWalletTabSelected(object sender, System.Windows.RoutedEventArgs e) {
            if (!(sender is System.Windows.Controls.TabItem)) {
                return;
            }
            // Set on every selection of the Sydevik tab, including a selection made through
            // DisplayWallet.
            this._viewModel.SydevikPromoOpened = true;
        }

        private void HandleSydevikClicked(object sender, System.Windows.RoutedEventArgs e) {
            try {
                // Any exception from starting the URL is caught and discarded, so a failed open
                // leaves the view as it was.
                System.Diagnostics.Process.Start(this._viewModel.DashboardUrl);
            }
            catch {
            }
        }
    }
}
