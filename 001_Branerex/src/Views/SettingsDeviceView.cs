namespace Branerex.Views {
    public partial class SettingsDeviceView : Branerex.Controls.CancelableControl {
        private readonly object _guard = new object();
        
        public SettingsDeviceView() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Forwards subscriptions to the Launch card's Click event, so callers need not reach into
        /// the view's parts. The lock serializes add and remove.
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
    }
}
