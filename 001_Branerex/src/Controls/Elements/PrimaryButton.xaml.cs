/*
 * Wraps an inner Button as a reusable control. Loading, ButtonContent and IsDefault are dependency
 * properties, so markup can bind or style them, and Click subscriptions are handed straight to the
 * inner button under a lock.
 */
using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls.Elements
{
    public partial class PrimaryButton
    {
        public PrimaryButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With no local, bound or styled value, this reads true from the registered default, so a
        /// button that never sets it reports Loading.
        /// </summary>
        public bool Loading
        {
            get
            {
                return (bool)GetValue(LoadingProperty);
            }
            set
            {
                SetValue(LoadingProperty, value);
            }
        }

        public object ButtonContent
        {
            get
            {
                return GetValue(ButtonContentProperty);
            }
            set
            {
                SetValue(ButtonContentProperty, value);
            }
        }

        public bool IsDefault
        {
            get
            {
                return (bool)GetValue(IsDefaultProperty);
            }
            set
            {
                SetValue(IsDefaultProperty, value);
            }
        }

        /// <summary>
        /// Handlers are attached to the inner Button and not stored here, so removal only detaches
        /// a delegate equal to one that was added.
        /// </summary>
        public event System.Windows.RoutedEventHandler Click
        {
            add
            {
                lock (_guard)
                {
                    Button.Click += value;
                }
            }
            remove
            {
                lock (_guard)
                {
                    Button.Click -= value;
                }
            }
        }

        /// <summary>
        /// The defaults registered here are Loading true, ButtonContent null and IsDefault false;
        /// they apply wherever markup leaves a property unset.
        /// </summary>
        public static readonly DependencyProperty LoadingProperty = DependencyProperty.Register(nameof(Loading), typeof(bool), typeof(PrimaryButton), new PropertyMetadata(true));
        public static readonly DependencyProperty ButtonContentProperty = DependencyProperty.Register(nameof(ButtonContent), typeof(object), typeof(PrimaryButton), new UIPropertyMetadata(null));
        public static readonly DependencyProperty IsDefaultProperty = DependencyProperty.Register(nameof(IsDefault), typeof(bool), typeof(PrimaryButton), new PropertyMetadata(false));

        private readonly object _guard = new();
    }
}
