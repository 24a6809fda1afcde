/*
 * Code-behind for an error dialog that can only be acknowledged: the button handler and
 * HandleClosing both set Result to true, so the caller gets the same outcome however it is
 * dismissed.
 */
using System.ComponentModel;
using System.Windows;

namespace Branerex.Controls.Dialogs.Errors
{
    /// <summary>
    /// Interaction logic for ErrorRefreshDialog.xaml
    /// </summary>
    public partial class ErrorRefreshDialog : WindowBase
    {
        public ErrorRefreshDialog()
        {
            this.InitializeComponent();
        }

        #region Private methods

        private void HandleButtonClick(object sender, RoutedEventArgs e)
        {
            this.Result = true;
        }

        /// <summary>
        /// HandleClosing leaves e.Cancel untouched, so the window still closes, and Result is true
        /// even without a button press.
        /// </summary>
        private void HandleClosing(object sender, CancelEventArgs e)
        {
            this.Result = true;
        }

        #endregion
    }
}
