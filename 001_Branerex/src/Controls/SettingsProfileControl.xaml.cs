/*
 * Shows a profile's email, which reads "Loading..." until a value is set. It re-exposes the
 * ChangePassword and Logout buttons' clicks as the control's own events.
 */
using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls
{
    public partial class SettingsProfileControl : UserControl
    {
        public static readonly DependencyProperty EmailProperty = DependencyProperty.Register(nameof(Email), typeof(string), typeof(SettingsProfileControl), new PropertyMetadata("Loading..."));

        public string Email
        {
            get => (string)GetValue(EmailProperty);
            set => SetValue(EmailProperty, value);
        }

        public SettingsProfileControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One lock guards both events' accessors. Each accessor forwards the handler directly to
        /// its button, so handlers see that button as sender.
        /// </summary>
        private readonly object _guard = new object();

        public event RoutedEventHandler ChangePasswordClick
        {
            add
            {
                lock (_guard)
                {
                    ChangePassword.Click += value;
                }
            }

            remove
            {
                lock (_guard)
                {
                    ChangePassword.Click -= value;
                }
            }
        }

        public event RoutedEventHandler LogoutClick
        {
            add
            {
                lock (_guard)
                {
                    Logout.Click += value;
                }
            }

            remove
            {
                lock (_guard)
                {
                    Logout.Click -= value;
                }
            }
        }
    }
}
