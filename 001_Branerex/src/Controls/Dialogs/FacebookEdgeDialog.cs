using System;
using System.Threading;
using System.Windows;
using Branerex.Common.WebView2;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Facebook sign-in in the WebView2 (Edge) runtime. Every address the page moves to is
    /// checked for the OAuth callback.
    /// </summary>
    public class FacebookEdgeDialog : FacebookDialog
    {
        private readonly IRuntime _runtime;
        private readonly CancellationToken _cancellationToken;
        private readonly WebView2 _browser = new WebView2();

        public FacebookEdgeDialog(IRuntime runtime, CancellationToken cancellationToken)
        {
            _runtime = runtime;
            _cancellationToken = cancellationToken;
            Title = "Facebook";
            Width = 500;
            Height = 650;
            Content = _browser;
            _browser.NavigationStarting += HandleNavigationStarting;
            Loaded += HandleLoaded;
        }

        /// <summary>
        /// This is async void, so an exception leaving it would go to the dispatcher; every failure
        /// goes to Fail instead.
        /// </summary>
        private async void HandleLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                await _browser.EnsureCoreWebView2Async(await _runtime.CreateEnvironmentAsync());
                // Source is set only after the core exists, because setting it earlier would start
                // the core in a default environment instead of the runtime's.
                _browser.Source = LoginUri;
            }
            catch (Exception exception)
            {
                Fail(exception.Message, _cancellationToken);
            }
        }

        private async void HandleNavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            try
            {
                // This runs for every navigation, the login page included, and whatever
                // ProcessAsync throws goes to Fail.
                await ProcessAsync(new Uri(e.Uri), _cancellationToken);
                Finish();
            }
            catch (Exception exception)
            {
                Fail(exception.Message, _cancellationToken);
            }
        }
    }
}
