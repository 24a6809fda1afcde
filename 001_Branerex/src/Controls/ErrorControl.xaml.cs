using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls
{
    /// <summary>
    /// Shows the error slug of a form as the line of text the user reads.
    /// </summary>
    public partial class ErrorControl : UserControl
    {
        public static readonly DependencyProperty ErrorProperty = DependencyProperty.Register(nameof(Error), typeof(string), typeof(ErrorControl), new PropertyMetadata(string.Empty));

        public string Error
        {
            get => (string)GetValue(ErrorProperty);
            set => SetValue(ErrorProperty, value);
        }

        public ErrorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SetCurrentValue keeps any binding on Error in place.
        /// </summary>
        public void Clear() => SetCurrentValue(ErrorProperty, string.Empty);
    }
}
