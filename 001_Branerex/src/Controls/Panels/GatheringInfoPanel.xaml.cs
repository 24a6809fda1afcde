/*
 * Forwards the panel's DoneClick event to the inner Done button, so subscribers hear that button's
 * clicks directly; adding and removing handlers happen under a private lock.
 */
using System.Windows;

namespace Branerex.Controls.Panels
{
    public partial class GatheringInfoPanel
    {
        public GatheringInfoPanel()
        {
            InitializeComponent();
        }

        public event RoutedEventHandler DoneClick
        {
            add
            {
                lock (_guard)
                {
                    Done.Click += value;
                }
            }
            remove
            {
                lock (_guard)
                {
                    Done.Click -= value;
                }
            }
        }

        private readonly object _guard = new();
    }
}
