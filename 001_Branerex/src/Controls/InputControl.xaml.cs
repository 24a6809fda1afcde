/*
 * Wraps a text input as a user control with two string properties, Text and Error, both defaulting
 * to empty. Text binds two-way by default, so a binding on it writes changes back to its source
 * without an explicit Mode. Callers reset either value with the Clear methods. Focus leaving the
 * inner Input element is observed through LostInputFocus, which hands subscriptions straight to
 * that element.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Branerex.Controls
{
    public partial class InputControl : UserControl
    {
        public static readonly DependencyProperty ErrorProperty = DependencyProperty.Register(nameof(Error), typeof(string), typeof(InputControl), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(InputControl), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public string Error
        {
            get => (string)GetValue(ErrorProperty);
            set => SetValue(ErrorProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public InputControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// SetCurrentValue changes the value without replacing a binding set on the property,
        /// unlike assigning through the Error or Text setter.
        /// </summary>
        public void ClearError() => SetCurrentValue(ErrorProperty, string.Empty);
        public void ClearText() => SetCurrentValue(TextProperty, string.Empty);

        private readonly object _guard = new object();

        /// <summary>
        /// Handlers are attached to the inner Input element itself, so the sender they receive is
        /// that element rather than this control.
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
