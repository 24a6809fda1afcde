using System.ComponentModel;
using System.Windows;

namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for SharingDisabledDialog.xaml
    /// </summary>
    public partial class SharingDisabledDialog : WindowBase
    {
        public SharingDisabledDialog()
        {
            this.InitializeComponent();
        }

        #region Private methods

        /// <summary>
        /// Records the choice only; closing is left to the window.
        /// </summary>
        private void HandleAllowClick(object sender, RoutedEventArgs e)
        {
            this.Result = true;
        }

        private void HandleLeaveClick(object sender, RoutedEventArgs e)
        {
            this.Result = false;
        }

        /// <summary>
        /// Closing the window without picking counts as leaving, so Result is false; a choice
        /// already made stays.
        /// </summary>
        private void HandleClosing(object sender, CancelEventArgs e)
        {
            this.Result ??= false;
        }

        #endregion
    }
}
