using System.Windows;
using System.Windows.Controls;

// ReSharper disable once CheckNamespace
namespace Branerex.Controls
{
    /// <summary>
    /// Interaction logic for LoginControl.xaml
    /// </summary>
    public partial class LoginControl : UserControl
    {
        /// <summary>
        /// One lock is shared by both events, so login and sign-up subscriptions never run their
        /// add or remove bodies at the same time.
        /// </summary>
        private readonly object _guard = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginControl"/> class.
        /// </summary>
        public LoginControl()
        {
            // Must run before any subscription, because it assigns the Login and Signup fields
            // that the accessors use.
            InitializeComponent();
        }

        /// <summary>
        /// Adds or removes event click handler from login button.
        /// </summary>
        public event RoutedEventHandler LoginClick
        {
            add
            {
                lock (this._guard)
                {
                    // Forwarded straight to the button, so a handler sees the Login button as
                    // sender.
                    this.Login.Click += value;
                }
            }

            remove
            {
                lock (this._guard)
                {
                    this.Login.Click -= value;
                }
            }
        }

        /// <summary>
        /// Adds or removes event click handler from signup button.
        /// </summary>
        public event RoutedEventHandler SignupClick
        {
            add
            {
                lock (this._guard)
                {
                    this.Signup.Click += value;
                }
            }

            remove
            {
                lock (this._guard)
                {
                    this.Signup.Click -= value;
                }
            }
        }
    }
}
