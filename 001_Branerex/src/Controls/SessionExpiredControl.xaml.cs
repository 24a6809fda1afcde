using System.Windows;
using System.Windows.Controls;

// ReSharper disable once CheckNamespace
namespace Branerex.Controls
{
    /// <summary>
    /// Interaction logic for SessionExpiredControl.xaml
    /// </summary>
    public partial class SessionExpiredControl : UserControl
    {
        private readonly object _guard = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionExpiredControl"/> class.
        /// </summary>
        public SessionExpiredControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds or removes event click handler from open button.
        /// </summary>
        public event RoutedEventHandler OpenClick
        {
            add
            {
                lock (this._guard)
                {
                    this.Open.Click += value;
                }
            }

            remove
            {
                lock (this._guard)
                {
                    this.Open.Click -= value;
                }
            }
        }

        /// <summary>
        /// Attached from XAML during InitializeComponent, so it runs before any OpenClick
        /// subscriber and disables the prompt against repeated clicks. Nothing in this control
        /// enables it again.
        /// </summary>
        private void HandleOpenClick(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;
        }
    }
}
