using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Branerex.Controls
{
    /// <summary>
    /// The PasswordBox twin of InputControl. WPF cannot bind PasswordBox.Password, so the password
    /// is read through Password.
    /// </summary>
    public partial class PasswordControl : UserControl
    {
        public static readonly DependencyProperty ErrorProperty = DependencyProperty.Register(nameof(Error), typeof(string), typeof(PasswordControl), new PropertyMetadata(string.Empty));

        public string Error
        {
            get => (string)GetValue(ErrorProperty);
            set => SetValue(ErrorProperty, value);
        }

        public string Password => Input.Password;

        public PasswordControl()
        {
            InitializeComponent();
        }

        public void ClearError() => SetCurrentValue(ErrorProperty, string.Empty);
        public void ClearText() => Input.Clear();

        private readonly object _guard = new object();

        /// <summary>
        /// Forwards the inner PasswordBox's LostKeyboardFocus, so the sender is that PasswordBox.
        /// </summary>
        public event KeyboardFocusChangedEventHandler LostInputFocus
        {
            add
            {
                lock (_guard)
                {
                    Input.LostKeyboardFocus += value;
                }
            }

            remove
            {
                lock (_guard)
                {
                    Input.LostKeyboardFocus -= value;
                }
            }
        }
    }
}
