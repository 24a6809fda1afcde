/*
 * Opens the streaming and sharing dialogs from the header's promo links and passes their answers
 * back to the view model. Each dialog is owned by the window that contains the header and styled
 * with the view model's theme.
 */
namespace Branerex.Views {
    public partial class HeaderView : Branerex.Controls.CancelableControl {
        private readonly Branerex.ViewModels.HeaderViewModel _viewModel;

        public HeaderView() {
            this.InitializeComponent();
            this._viewModel = Caliburn.Micro.ViewModelLocator.LocateForView(this) as Branerex.ViewModels.HeaderViewModel;
            this.DataContext = this._viewModel;
        }

        private async void HandleStreamingPromoDetailsClick(object sender, System.Windows.RoutedEventArgs e) {
            bool? status = await new Branerex.Controls.Dialogs.StreamingStatusDialog() {
                Owner = System.Windows.Window.GetWindow(this),
                Theme = this._viewModel.Theme
            }.DisplayModalAsync(this.Cancellation);
            // A null result means the dialog gave no answer, so nothing is sent, while true and
            // false both reach UpdateStreaming.
            if (status.HasValue) {
                this._viewModel.UpdateStreaming(status.Value, this.Cancellation);
            }
        }

        private void HandleStreamingPromoCloseClick(object sender, System.Windows.RoutedEventArgs e) {
            this._viewModel.CancelPromo();
        }

        private async void HandleSharingDisabledDetailsClick(object sender, System.Windows.RoutedEventArgs e) {
            bool? enable = await new Branerex.Controls.Dialogs.SharingDisabledDialog() {
                Owner = System.Windows.Window.GetWindow(this),
                Theme = this._viewModel.Theme
            }.DisplayModalAsync(this.Cancellation);
            // Only a true result enables sharing, and false and null are both ignored.
            if (enable.GetValueOrDefault()) {
                this._viewModel.EnableSharing(this.Cancellation);
            }
        }
    }
}
