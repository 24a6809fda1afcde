/*
 * Hosts a chart bound to the view model's Data, building a fresh ChartControl each time the view
 * becomes visible and dropping it when hidden, and opens the view model's help link from an info
 * button.
 */
using Caliburn.Micro;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Branerex.Controls;
using Branerex.ViewModels;

namespace Branerex.Views {
    public partial class DeviceCreditsView : CancelableControl {
        private readonly DeviceCreditsViewModel _viewModel;

        public DeviceCreditsView() {
            InitializeComponent();
            _viewModel = ViewModelLocator.LocateForView(this) as DeviceCreditsViewModel;
            DataContext = _viewModel;
        }

        private void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            // Removal comes first on every change, so the old chart's binding is cleared before
            // any new one is made; when hidden, the host is left empty.
            RemoveChart();
            if (IsVisible) {
                AddChart();
            }
        }

        private void AddChart() {
            ChartControl chartControl = new ChartControl();
            Chart.Content = chartControl;
            BindingOperations.SetBinding(chartControl, ChartControl.DataProperty, new Binding("Data") {
                Source = _viewModel
            });
        }

        private void RemoveChart() {
            if (Chart.Content is ChartControl chart) {
                BindingOperations.ClearBinding(chart, ChartControl.DataProperty);
                Chart.Content = null;
            }
        }

        private void HandleInfoClick(object sender, RoutedEventArgs e) {
            try {
                // Any failure to launch the help link is swallowed, and the click then does
                // nothing visible.
                Process.Start(_viewModel.HelpUrl);
            } catch {
            }
        }
    }
}
