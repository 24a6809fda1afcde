using System.Windows;

// ReSharper disable once CheckNamespace
namespace Branerex.Controls
{
    /// <summary>
    /// Interaction logic for RefreshDataControl.xaml
    /// </summary>
    public partial class RefreshDataControl : CancelableControl
    {
        /// <summary>
        /// Serializes the add and remove bodies of DetailsClick. Handlers live on the Details
        /// button, which becomes the sender.
        /// </summary>
        private readonly object _guard = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="RefreshDataControl"/> class.
        /// </summary>
        public RefreshDataControl()
        {
            // Creates the Details field. The XAML root is CancelableControl, which must match this
            // class's base.
            InitializeComponent();
        }

        /// <summary>
        /// Adds or remove event handler on the details button.
        /// </summary>
        public event RoutedEventHandler DetailsClick
        {
            add
            {
                lock (this._guard)
                {
                    this.Details.Click += value;
                }
            }

            remove
            {
                lock (this._guard)
                {
                    this.Details.Click -= value;
                }
            }
        }
    }
}
