/*
 * Forwards the header's CloseClick event to the inner Close button, so subscribers receive that
 * button's own clicks; adding and removing handlers happen under a private lock so they do not
 * overlap.
 */
using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls.Elements
{
    public partial class OverlayHeaderElement : UserControl
    {
        public OverlayHeaderElement()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler CloseClick
        {
            add
            {
                lock (_guard)
                {
                    Close.Click += value;
                }
            }
            remove
            {
                lock (_guard)
                {
                    Close.Click -= value;
                }
            }
        }

        private readonly object _guard = new();
    }
}
