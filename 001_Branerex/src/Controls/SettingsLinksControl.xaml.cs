/*
 * Exposes a Theme dependency property, Light by default, and one NavigateClick event. That event
 * fans each subscription out to the six link buttons Help, Refer, Device, PrivacyPolicy, Tou and
 * Licenses.
 */
using System.Windows;
using Branerex.Enums;

namespace Branerex.Controls
{
    public partial class SettingsLinksControl : CancelableControl
    {
	    public static readonly DependencyProperty ThemeProperty = DependencyProperty.Register(nameof(Theme), typeof(ThemeType), typeof(SettingsLinksControl), new PropertyMetadata(ThemeType.Light));

	    public ThemeType Theme
	    {
		    get => (ThemeType) GetValue(ThemeProperty);
		    set => SetValue(ThemeProperty, value);
	    }

	    /// <summary>
	    /// Serialises add and remove, so a handler is attached to or detached from the whole set of
	    /// buttons as one step.
	    /// </summary>
	    private readonly object _guard = new object();

        public SettingsLinksControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// One handler serves all six buttons, so it has to tell them apart by the sender or source
        /// it receives. Removing it detaches it from every button.
        /// </summary>
        public event RoutedEventHandler NavigateClick
        {
            add
            {
                lock (_guard)
                {
                    Help.Click += value;
                    Refer.Click += value;
                    Device.Click += value;
                    PrivacyPolicy.Click += value;
                    Tou.Click += value;
                    Licenses.Click += value;
                }
            }

            remove
            {
                lock (_guard)
                {
                    Help.Click -= value;
                    Refer.Click -= value;
                    Device.Click -= value;
                    PrivacyPolicy.Click -= value;
                    Tou.Click -= value;
                    Licenses.Click -= value;
                }
            }
        }
    }
}
