/*
 * Forwards the settings buttons for gathering, launch and dark mode to toggles on the view model.
 * It also exposes the Launch button's click as its own LaunchClick event.
 */
namespace Branerex.Views {
    public partial class SettingsDeviceView : Branerex.Controls.CancelableControl {
        private readonly object _guard = new object();
        private readonly Branerex.ViewModels.SettingsDeviceViewModel _viewModel;
        
        public SettingsDeviceView() {
            this.InitializeComponent();
            this._viewModel = Caliburn.Micro.ViewModelLocator.LocateForView(this) as Branerex.ViewModels.SettingsDeviceViewModel;
            this.DataContext = this._viewModel;
        }

        /// <summary>
        /// Handlers added here attach directly to Launch.Click under the _guard lock, so they run
        /// on each click of that button rather than through a separate raise.
        /// </summary>
        public event System.Windows.RoutedEventHandler LaunchClick {
            add {
                lock (_guard)
                {
                    this.Launch.Click += value;
                }
            }
            remove {
                lock (_guard)
                {
                    this.Launch.Click -= value;
                }
            }
        }

        private void HandleGatheringClick(object sender, System.Windows.RoutedEventArgs e) {
            this._viewModel.ToggleGathering(this.Cancellation);
        }

        private void HandleLaunchClick(object sender, System.Windows.RoutedEventArgs e) {
            this._viewModel.ToggleLaunch();
        }

        private void HandleDarkModeClick(object sender, System.Windows.RoutedEventArgs e) {
            this._viewModel.ToggleTheme();
        }
    }
}
