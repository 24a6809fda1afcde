/*
 * Code-behind for a two-tab dialog: the paginator handlers select the info or status tab directly,
 * Next moves to the status tab, and Done closes the window without setting Result.
 */
using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for StreamingInfoDialog.xaml
    /// </summary>
    public partial class StreamingInfoDialog : WindowBase
    {
        public StreamingInfoDialog()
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

        /// <summary>
        /// Next selects the status tab directly rather than advancing an index, so pressing it
        /// again while the status tab is shown changes nothing.
        /// </summary>
        private void HandleNextClick(object sender, RoutedEventArgs e)
        {
            this.StatusTab.IsSelected = true;
        }

        private void HandleDoneClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
