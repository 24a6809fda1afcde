/*
 * Forwards BackClick to the inner Back button under a lock, and handles link clicks by passing the
 * clicked button's Tag string to Process.Start.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls.Panels
{
    public partial class LevelUpPanel
    {
        public LevelUpPanel()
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

        /// <summary>
        /// The Tag is used as the target only when the sender is a Button and its Tag is a string;
        /// any exception from starting it is caught and ignored, so a failed launch changes
        /// nothing.
        /// </summary>
        private void HandleLinkClick(object sender, RoutedEventArgs e)
        {
            try
            {
                _ = Process.Start((sender as Button)?.Tag as string);
            }
            catch (Exception)
            { }
        }

        private readonly object _guard = new();
    }
}
