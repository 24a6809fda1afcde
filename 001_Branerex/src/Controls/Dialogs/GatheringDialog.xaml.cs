/*
 * Code-behind for an informational dialog whose single Done handler closes the window; this class
 * never sets Result, so the caller should not expect a choice from it.
 */
using System.Windows;

namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for GatheringDialog.xaml
    /// </summary>
    public partial class GatheringDialog : WindowBase
    {
        public GatheringDialog()
        {
            this.InitializeComponent();
        }

        #region Private methods

        private void HandleDoneClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion
    }
}
