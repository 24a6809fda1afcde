using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Facebook sign-in in the WebBrowser (Internet Explorer) control, for when WebView2 is not
    /// used. Every address the page moves to is checked for the OAuth callback.
    /// </summary>
    public class FacebookExplorerDialog : FacebookDialog
    {
        private readonly CancellationToken _cancellationToken;
        private readonly WebBrowser _browser = new WebBrowser();

        public FacebookExplorerDialog(CancellationToken cancellationToken)
        {
            _cancellationToken = cancellationToken;
            Title = "Facebook";
            Width = 500;
            Height = 650;
            Content = _browser;
            _browser.Navigating += HandleNavigating;
            Loaded += HandleLoaded;
        }

        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            _browser.Navigate(LoginUri);
        }

        private async void HandleNavigating(object sender, NavigatingCancelEventArgs e)
        {
            try
            {
                await ProcessAsync(e.Uri, _cancellationToken);
                Finish();
            }
            catch (Exception exception)
            {
                Fail(exception.Message, _cancellationToken);
            }
        }
    }
}
