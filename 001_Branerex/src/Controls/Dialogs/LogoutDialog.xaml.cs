using System.Windows;

namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Asks to confirm; Result is true for Log out, false for Cancel.
    /// </summary>
    public partial class LogoutDialog : WindowBase
    {
        public LogoutDialog()
        {
            this.InitializeComponent();
        }

        #region Private methods

        private void HandleLogoutClick(object sender, RoutedEventArgs e)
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
