/*
 * Backs a tray view with six dependency properties that describe state for its bindings. It also
 * re-exposes the Open and Quit buttons' clicks as events of the control. Every bool property
 * starts false, and Amount holds a string that starts at "0". Event subscriptions pass straight
 * through to the buttons under one shared lock.
 */
using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls
{
    public partial class TrayControl : UserControl
    {
        public static readonly DependencyProperty AlertedProperty = DependencyProperty.Register(nameof(Alerted), typeof(bool), typeof(TrayControl), new PropertyMetadata(false));
        /// <summary>
        /// Amount is text rather than a number, so callers format it before assigning. Its default
        /// is the string "0", not an integer.
        /// </summary>
        public static readonly DependencyProperty AmountProperty = DependencyProperty.Register(nameof(Amount), typeof(string), typeof(TrayControl), new PropertyMetadata("0"));
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.Register(nameof(Enabled), typeof(bool), typeof(TrayControl), new PropertyMetadata(false));
        public static readonly DependencyProperty SharingProperty = DependencyProperty.Register(nameof(Sharing), typeof(bool), typeof(TrayControl), new PropertyMetadata(false));
        public static readonly DependencyProperty AllowedProperty = DependencyProperty.Register(nameof(Allowed), typeof(bool), typeof(TrayControl), new PropertyMetadata(false));
        public static readonly DependencyProperty StatusLoadedProperty =
            DependencyProperty.Register(nameof(StatusLoaded), typeof(bool), typeof(TrayControl), new PropertyMetadata(false));

        /// <summary>
        /// Each wrapper only reads or writes its dependency property. Bindings and styles use the
        /// registered property, not these getters and setters, so logic placed here would be
        /// skipped by them.
        /// </summary>
        public bool Alerted
        {
            get => (bool)GetValue(AlertedProperty);
            set => SetValue(AlertedProperty, value);
        }

        public string Amount
        {
            get => (string)GetValue(AmountProperty);
            set => SetValue(AmountProperty, value);
        }

        public bool Enabled
        {
            get => (bool)GetValue(EnabledProperty);
            set => SetValue(EnabledProperty, value);
        }

        public bool Sharing
        {
            get => (bool)GetValue(SharingProperty);
            set => SetValue(SharingProperty, value);
        }

        public bool Allowed
        {
            get => (bool)GetValue(AllowedProperty);
            set => SetValue(AllowedProperty, value);
        }

        public bool StatusLoaded
        {
             get => (bool)GetValue(StatusLoadedProperty);
             set => SetValue(StatusLoadedProperty, value);
        }

        public TrayControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shared by the OpenClick and QuitClick accessors, so add and remove calls on either event
        /// run one at a time.
        /// </summary>
        private readonly object _guard = new object();

        /// <summary>
        /// Handlers end up on the Open button itself. Removing one needs the same delegate instance
        /// that was added.
        /// </summary>
        public event RoutedEventHandler OpenClick
        {
            add
            {
                lock (_guard)
                {
                    Open.Click += value;
                }
            }

            remove
            {
                lock (_guard)
                {
                    Open.Click -= value;
                }
            }
        }

        /// <summary>
        /// Works like OpenClick but is tied to the Quit button, so a handler added here receives
        /// that button as sender.
        /// </summary>
        public event RoutedEventHandler QuitClick
        {
            add
            {
                lock (_guard)
                {
                    Quit.Click += value;
                }
            }

            remove
            {
                lock (_guard)
                {
                    Quit.Click -= value;
                }
            }
        }
    }
}
