/*
 * Shows device status from its view model, forwards the Settings button's clicks as SettingsClick,
 * and hands the announcements click to the view model's ShowOverlay.
 */
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Branerex.ViewModels;

namespace Branerex.Views {
    public partial class DeviceStatusView : UserControl {
        private readonly DeviceStatusViewModel _viewModel;
        /// <summary>
        /// Guards add and remove of SettingsClick, which attach handlers straight to the Settings
        /// button.
        /// </summary>
        private readonly object _guard = new object();

        public event RoutedEventHandler SettingsClick {
            add { lock (_guard) { Settings.Click += value; } }
            remove { lock (_guard) { Settings.Click -= value; } }
        }

        public DeviceStatusView() {
            InitializeComponent();
            _viewModel = ViewModelLocator.LocateForView(this) as DeviceStatusViewModel;
            DataContext = _viewModel;
        }

        private void HandleAnnouncementsClick(object sender, RoutedEventArgs e) {
            _viewModel.ShowOverlay();
        }
    }
}
