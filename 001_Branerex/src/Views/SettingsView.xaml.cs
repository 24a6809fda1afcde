/*
 * Shows settings as one of two tabs, picked by the authorization flag in each DisplaySettings
 * message received from the event aggregator. Button handlers pass this control's cancellation
 * token to the view model, which opens any further windows itself. Logout runs only after a modal
 * confirmation dialog returns true. Link buttons carry a key in their Tag that the view model
 * turns into a URL, which is then started as a process.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Caliburn.Micro;
using Branerex.Controls;
using Branerex.Controls.Dialogs;
using Branerex.Events.UI;
using Branerex.ViewModels;

namespace Branerex.Views
{
    public partial class SettingsView : CancelableControl, IHandle<DisplaySettings>
    {
        private readonly SettingsViewModel _viewModel;
        /// <summary>
        /// Serialises adding and removing BackClick handlers on the Back button.
        /// </summary>
        private readonly object _guard = new object();

        /// <summary>
        /// Subscriptions go straight to the Back button's Click, so handlers see that button as the
        /// sender.
        /// </summary>
        public event RoutedEventHandler BackClick
        {
            add { lock (_guard) { Back.Click += value; } }
            remove { lock (_guard) { Back.Click -= value; } }
        }

        public SettingsView()
        {
            InitializeComponent();
            IoC.Get<IEventAggregator>().SubscribeOnUIThread(this);

            _viewModel = ViewModelLocator.LocateForView(this) as SettingsViewModel;
            DataContext = _viewModel;
        }

        public Task HandleAsync(DisplaySettings message, CancellationToken cancellationToken)
        {
            // True selects the registered tab and false the unregistered one; the message is the
            // only place either tab is selected.
            if (message.Authorized)
                RegisteredSettings.IsSelected = true;
            else
                UnregisteredSettings.IsSelected = true;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Login, Signup and ChangePassword open their windows through the view model's events.
        /// </summary>
        private void HandleLoginClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Login(Cancellation);
        }

        private void HandleSignupClick(object sender, RoutedEventArgs e)
        {
            _viewModel.Signup(Cancellation);
        }

        private void HandleChangePasswordClick(object sender, RoutedEventArgs e)
        {
            _viewModel.ChangePassword(Cancellation);
        }

        private async void HandleLogoutClick(object sender, RoutedEventArgs e)
        {
            LogoutDialog dialog = new LogoutDialog { Owner = Window.GetWindow(this) };

            bool? confirm = await dialog.DisplayModalAsync(Cancellation);
            // A null result, from closing the dialog without choosing, and false both stop here;
            // only true logs out.
            if (!confirm.GetValueOrDefault()) return;

            await _viewModel.Logout(Cancellation);
        }

        private void HandleNavigateClick(object sender, RoutedEventArgs e)
        {
            // A Tag that is not a string reaches GetUrl as null. Exceptions from GetUrl or
            // Process.Start are discarded, so a failed link click changes nothing.
            try { Process.Start(_viewModel.GetUrl((sender as FrameworkElement)?.Tag as string)); } catch { }
        }
    }
}
