using System.Windows;
using System.Windows.Controls;

// ReSharper disable once CheckNamespace
namespace Branerex.Controls
{
    /// <summary>
    /// Interaction logic for PayoutControl.xaml
    /// </summary>
    public partial class PayoutControl : UserControl
    {
        private readonly object _guard = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="PayoutControl"/> class.
        /// </summary>
        public PayoutControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dependency "<see cref="Progress"/>".
        /// </summary>
        public static readonly DependencyProperty ProgressProperty =
            DependencyProperty.Register(nameof(Progress), typeof(double), typeof(PayoutControl), new PropertyMetadata(0.00, HandleProgressChanged));

        /// <summary>
        /// Gets or sets progress towards payout; a value of 1 or more shows the payout button.
        /// </summary>
        public double Progress
        {
            get { return (double)GetValue(ProgressProperty); }
            set { SetValue(ProgressProperty, value); }
        }

        /// <summary>
        /// Adds or removes event click handler from payout button.
        /// </summary>
        public event RoutedEventHandler PayoutClick
        {
            add
            {
                lock (this._guard)
                {
                    this.Payout.Click += value;
                }
            }

            remove
            {
                lock (this._guard)
                {
                    this.Payout.Click -= value;
                }
            }
        }

        /// <summary>
        /// Runs only when the value actually changes. If Progress stays at its 0.00 default, no tab
        /// is selected here and the TabControl's own initial selection applies.
        /// </summary>
        private static void HandleProgressChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered with PayoutControl as owner.
            PayoutControl control = (PayoutControl)d;

            // The threshold is inclusive: 0.99 keeps the progress tab, while 1.0 or 1.5 selects
            // the payout tab. NaN fails the comparison and also selects the payout tab.
            if ((double)e.NewValue < 1.00)
            {
                control.ProgressTab.IsSelected = true;
            }
            else
            {
                control.PayoutTab.IsSelected = true;
            }
        }
    }
}
