namespace Branerex.Controls.Dialogs
{
    /// <summary>
    /// Interaction logic for WelcomeDialog.xaml
    /// </summary>
    public partial class WelcomeDialog : WindowBase
    {
        /// <summary>
        /// Only builds the window; no handler here assigns Result.
        /// </summary>
        public WelcomeDialog()
        {
            this.InitializeComponent();
        }
    }
}
