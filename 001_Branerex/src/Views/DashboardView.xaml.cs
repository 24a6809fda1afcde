/*
 * Switches the dashboard between its tabs in response to UI messages from the Caliburn.Micro event
 * aggregator. Each message handler selects one named tab and completes at once. Two clicks inside
 * the view select the settings and device tabs directly. An overlay is shown by a message and
 * collapsed by its close button, the refresh button restarts the main view model, and the
 * expired-session view's open button is exposed outward as an event.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Branerex.Controls;
using Branerex.Events.UI;
using Branerex.ViewModels;

namespace Branerex.Views {
    public partial class DashboardView : CancelableControl,
         IHandle<SelectTerms>,
         IHandle<SelectWelcome>,
         IHandle<SelectDevice>,
         IHandle<SelectExpired>,
         IHandle<SelectLoading>,
         IHandle<SelectDefaultError>,
         IHandle<SelectConnectionError>,
         IHandle<DisplayOverlay> {

        /// <summary>
        /// One lock shared by add and remove of SessionExpiredClick, so handlers reach the inner
        /// view's OpenClick one at a time.
        /// </summary>
        private readonly object _guard = new object();

        public event RoutedEventHandler SessionExpiredClick {
            add { lock (_guard) { ExpiredView.OpenClick += value; } }
            remove { lock (_guard) { ExpiredView.OpenClick -= value; } }
        }

        public DashboardView() {
            InitializeComponent();
            // Subscribing after InitializeComponent means the named tabs already exist when the
            // first message arrives, and SubscribeOnUIThread runs each HandleAsync on the UI
            // thread, where setting IsSelected is allowed.
            IoC.Get<IEventAggregator>().SubscribeOnUIThread(this);
            DataContext = ViewModelLocator.LocateForView(this);
        }

        public Task HandleAsync(SelectTerms message, CancellationToken cancellationToken) {
            TermsTab.IsSelected = true;
            return Task.CompletedTask;
        }

        public Task HandleAsync(SelectWelcome message, CancellationToken cancellationToken) {
            WelcomeTab.IsSelected = true;
            return Task.CompletedTask;
        }

        public Task HandleAsync(SelectDevice message, CancellationToken cancellationToken) {
            DeviceTab.IsSelected = true;
            return Task.CompletedTask;
        }

        public Task HandleAsync(SelectExpired message, CancellationToken cancellationToken) {
            // The expired view is enabled before its tab is selected, so it is usable once shown;
            // nothing in this view disables it again.
            ExpiredView.IsEnabled = true;
            ExpiredTab.IsSelected = true;
            return Task.CompletedTask;
        }

        private void HandleSettingsClicked(object sender, RoutedEventArgs e) {
            SettingsTab.IsSelected = true;
        }

        private void HandleDeviceClicked(object sender, RoutedEventArgs e) {
            DeviceTab.IsSelected = true;
        }

        public Task HandleAsync(SelectLoading message, CancellationToken cancellationToken) {
            LoadingTab.IsSelected = true;
            return Task.CompletedTask;
        }
        
        public Task HandleAsync(SelectDefaultError message, CancellationToken cancellationToken) {
            DefaultErrorTab.IsSelected = true;
            return Task.CompletedTask;
        }

        public Task HandleAsync(SelectConnectionError message, CancellationToken cancellationToken) {
            ConnectionErrorTab.IsSelected = true;
            return Task.CompletedTask;
        }

        public Task HandleAsync(DisplayOverlay message, CancellationToken cancellationToken) {
            Overlay.Visibility = Visibility.Visible;
            return Task.CompletedTask;
        }

        private void HandleOverlayCloseClick(object sender, RoutedEventArgs e) {
            Overlay.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The error tabs retry as the main window does on refresh: the service starts over and
        /// refreshes at once.
        /// </summary>
        private void HandleRefreshClick(object sender, RoutedEventArgs e) {
            // Resolves MainViewModel from the container, not from this view's DataContext.
            IoC.Get<MainViewModel>().Initialize();
        }
    }
}
