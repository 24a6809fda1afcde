/*
 * Forwards the panel's BackClick event to the inner Back button, so subscribers receive its
 * clicks; adding and removing handlers happen under a private lock so they never run at the same
 * time.
 */
using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls.Panels
{
    public partial class ResetPasswordPanel : UserControl
    {
        public ResetPasswordPanel()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler BackClick
        {
            add
            {
                lock (_guard)
                {
                    Back.Click += value;
                }
            }
            remove
            {
                lock (_guard)
                {
                    Back.Click -= value;
                }
            }
        }

        private readonly object _guard = new();
    }
}
