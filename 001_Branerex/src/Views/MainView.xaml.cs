/*
 * Hosts the app's tray icon in a window that starts hidden and is shown or hidden only through
 * messages from the event aggregator. The constructor subscribes to those messages, so they can
 * arrive before Initialize runs. Initialize then shows a toast, attaches the located view model to
 * the tray, and opens the window unless the start is silent. Tray clicks route to the view model's
 * Open. Theme messages restyle the tray popup, this window and the quit dialog together.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Branerex.Common;
using Branerex.Controls;
using Branerex.Controls.Dialogs;
using Branerex.Events.UI;
using Branerex.ViewModels;

namespace Branerex.Views
{
    public partial class MainView : CancelableWindow,
        IHandle<DisplayWindow>, IHandle<ConcealWindow>,
        IHandle<ApplyTheme>
    {
        /// <summary>
        /// Stays null until Initialize runs, so the tray handlers' `?.` calls do nothing before
        /// then.
        /// </summary>
        private MainViewModel _viewModel;
        /// <summary>
        /// Built once, owned by this window, and reused by every quit click and theme change.
        /// </summary>
        private readonly QuitDialog _quitDialog;

        public MainView(IEventAggregator aggregator)
        {
            InitializeComponent();
            Tray.Icon = Properties.Resources.ToastIcon;
            aggregator.SubscribeOnUIThread(this);

            _quitDialog = new QuitDialog { Owner = this };
        }

        public void Initialize(bool silent)
        {
            // The window starts hidden; it becomes visible again only through Open or a
            // DisplayWindow message.
            Hide();
            DisplayToast();

            // The `as` cast yields null if the located view model is not a MainViewModel, and the
            // `?.` calls below then skip Initialize and Open.
            _viewModel = ViewModelLocator.LocateForView(this) as MainViewModel;
            // The tray content binds to the same view model instance as the window.
            TrayControl.DataContext = _viewModel;
            _viewModel?.Initialize();

            // A silent start leaves only the tray icon and the toast.
            if (!silent)
                _viewModel?.Open();
        }

        private void DisplayToast()
        {
            System.Drawing.Icon icon = Properties.Resources.ToastIcon;
            string title = "Branerex is active in the background";
            string message = "Check if the app is in sharing mode in your menu bar.";

            // The resource icon's native handle is passed as the toast's custom icon, at large
            // size.
            Tray.ShowNotification(title, message, customIconHandle: icon.Handle, largeIcon: true);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            // Fixes infinite call to handle message 0x83.
            new System.Windows.Interop.WindowInteropHelper(this).EnsureHandle();
        }

        private void HandleTrayDoubleClick(object sender, RoutedEventArgs e)
        {
            _viewModel?.Open();
        }

        private void HandleLeftMouseClick(object sender, RoutedEventArgs e)
        {
            _viewModel?.Open();
        }

        private void HandleTrayOpenClick(object sender, RoutedEventArgs e)
        {
            // Closes the tray popup before opening, so it is not left open over the window.
            Tray.TrayPopupResolved.IsOpen = false;
            _viewModel?.Open();
        }

        /// <summary>
        /// The expired session leads to log in, as the account panel's login does.
        /// </summary>
        private void HandleSessionExpiredClick(object sender, RoutedEventArgs e)
        {
            // Resolves the account view model from the IoC container on each click and passes this
            // window's cancellation token.
            IoC.Get<DeviceAccountViewModel>().Login(Cancellation);
        }

        private void HandleQuitClick(object sender, RoutedEventArgs e)
        {
            Tray.TrayPopupResolved.IsOpen = false;
            _quitDialog.Display();
        }

        public Task HandleAsync(DisplayWindow message, CancellationToken cancellationToken)
        {
            Display();

            return Task.CompletedTask;
        }

        public Task HandleAsync(ConcealWindow message, CancellationToken cancellationToken)
        {
            Conceal();

            return Task.CompletedTask;
        }

        public Task HandleAsync(ApplyTheme message, CancellationToken cancellationToken)
        {
            // The popup refreshes its default style, and the window and quit dialog take the theme
            // directly.
            Tray.TrayPopupResolved.UpdateDefaultStyle();
            Theme = message.Theme;
            _quitDialog.Theme = message.Theme;

            return Task.CompletedTask;
        }

        private void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            bool oldValue = (bool)e.OldValue;
            // Only a change from visible to hidden while the expired tab is selected reloads data,
            // for example old true and new false; hidden to visible does nothing.
            bool newValue = (bool)e.NewValue;

            // Refreshes data on screen if tab is expired when tray icon selected.
            if (DashboardView.ExpiredTab.IsSelected && oldValue && !newValue)
                _viewModel.Initialize();
        }
    }
}
