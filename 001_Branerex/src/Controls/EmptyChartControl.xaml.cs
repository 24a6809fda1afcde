using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls
{
    /// <summary>
    /// Interaction logic for EmptyChartControl.xaml.
    /// </summary>
    public partial class EmptyChartControl : UserControl
    {
        /// <summary>
        /// Serializes the add and remove bodies below. Subscribers are stored on the hyperlink's
        /// Click, not on this control.
        /// </summary>
        private readonly object _guard = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyChartControl"/> class.
        /// <see cref="EmptyChartControl"/> constructor.
        /// </summary>
        public EmptyChartControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds or removes event handler on hyper link of not found chart data.
        /// </summary>
        public event RoutedEventHandler InfoNavigate
        {
            add
            {
                lock (this._guard)
                {
                    // Handlers receive the hyperlink as sender, not this control, because they are
                    // attached to it.
                    this.Hyperlink.Click += value;
                }
            }

            remove
            {
                lock (this._guard)
                {
                    this.Hyperlink.Click -= value;
                }
            }
        }
    }
}
