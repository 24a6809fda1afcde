using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls;

public partial class SettingsLoginControl : UserControl
{
    private readonly object _guard = new();

    public event RoutedEventHandler SignupClick
    {
        add
        {
            lock (_guard)
            {
                Signup.Click += value;
            }
        }
        remove
        {
            lock (_guard)
            {
                Signup.Click -= value;
            }
        }
    }

    public event RoutedEventHandler LoginClick
    {
        add
        {
            lock (_guard)
            {
                Login.Click += value;
            }
        }
        remove
        {
            lock (_guard)
            {
                Login.Click -= value;
            }
        }
    }

    public SettingsLoginControl()
    {
        InitializeComponent();
    }
}
