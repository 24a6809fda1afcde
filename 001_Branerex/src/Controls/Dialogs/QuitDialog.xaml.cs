using System.Windows;

namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Asks to confirm; Result is true for Quit, false for Cancel.
    /// </summary>
    public partial class QuitDialog : WindowBase
    {
        public QuitDialog()
        {
            this.InitializeComponent();
        }

        #region Private methods

        private void HandleQuitClick(object sender, RoutedEventArgs e)
        {
            this.Result = true;
        }

        private void HandleCancelClick(object sender, RoutedEventArgs e)
        {
            this.Result = false;
        }

        #endregion
    }
}
