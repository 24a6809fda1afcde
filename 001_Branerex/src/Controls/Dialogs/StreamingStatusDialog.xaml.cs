/*
 * Code-behind for a two-tab dialog that ends in a choice: the paginator and Next handlers switch
 * between the info and status tabs, while Enable and Disable record true or false in Result for
 * the caller.
 */
using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for StreamingStatusDialog.xaml
    /// </summary>
    public partial class StreamingStatusDialog : WindowBase
    {
        public StreamingStatusDialog()
        {
            this.InitializeComponent();
        }

        #region Private methods

        private void HandlePaginatorInfoClick(object sender, RoutedEventArgs e)
        {
            this.InfoTab.IsSelected = true;
        }

        private void HandlePaginatorStatusClick(object sender, RoutedEventArgs e)
        {
            this.StatusTab.IsSelected = true;
        }

        private void HandleNextClick(object sender, RoutedEventArgs e)
        {
            this.StatusTab.IsSelected = true;
        }

        /// <summary>
        /// Enable and Disable only set Result; this class has no closing handler, so if the window
        /// is shut without pressing either button, Result is not set here.
        /// </summary>
        private void HandleEnableClick(object sender, RoutedEventArgs e)
        {
            this.Result = true;
        }

        private void HandleDisableClick(object sender, RoutedEventArgs e)
        {
            this.Result = false;
        }

        #endregion
    }
}
