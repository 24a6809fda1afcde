using System.Windows;

namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Asks to confirm; Quit sets Result true and shuts the application down, Cancel sets it false.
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
            Application.Current.Shutdown();
        }

        private void HandleCancelClick(object sender, RoutedEventArgs e)
        {
            this.Result = false;
        }

        #endregion
    }
}
