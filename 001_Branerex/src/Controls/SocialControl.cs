using System.Windows;
using System.Windows.Controls;
using Branerex.Enums;

namespace Branerex.Controls;

public partial class SocialControl : UserControl
{
    public static readonly DependencyProperty AuthenticationMethodProperty = DependencyProperty.Register(nameof(AuthenticationMethod), typeof(AuthenticationMethod), typeof(SocialControl), new PropertyMetadata(AuthenticationMethod.None));

    private readonly object _guard = new();

    public AuthenticationMethod AuthenticationMethod
    {
        get
        {
            return (AuthenticationMethod)GetValue(AuthenticationMethodProperty);
        }
        set
        {
            SetValue(AuthenticationMethodProperty, value);
        }
    }

    public event RoutedEventHandler FacebookClick
    {
        add
        {
            lock (_guard)
            {
                Facebook.Click += value;
            }
        }
        remove
        {
            lock (_guard)
            {
                Facebook.Click -= value;
            }
        }
    }

    public event RoutedEventHandler GoogleClick
    {
        add
        {
            lock (_guard)
            {
                Google.Click += value;
            }
        }
        remove
        {
            lock (_guard)
            {
                Google.Click -= value;
            }
        }
    }

    public SocialControl()
    {
        InitializeComponent();
    }
}
