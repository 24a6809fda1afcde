/*
 * Re-exposes StatusView's SettingsClick, so a handler added here is passed on to it under this
 * view's own lock.
 */
using System.Windows;
using Branerex.Controls;

namespace Branerex.Views {
    public partial class DeviceView : CancelableControl {
        private readonly object _guard = new object();

        public event RoutedEventHandler SettingsClick {
            add { lock (_guard) { StatusView.SettingsClick += value; } }
            remove { lock (_guard) { StatusView.SettingsClick -= value; } }
        }

        public DeviceView() {
            InitializeComponent();
        }
    }
}
