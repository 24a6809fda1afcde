using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls;

public partial class WelcomeStartControl : UserControl
{
    private readonly object _guard = new();

    public event RoutedEventHandler StartClick
    {
        add
        {
            lock (_guard)
            {
                Start.Click += value;
            }
        }
        remove
        {
            lock (_guard)
            {
                Start.Click -= value;
            }
        }
    }

    public event RoutedEventHandler TabChangeClick
    {
        add
        {
            lock (_guard)
            {
                Earn.Click += value;
                Employ.Click += value;
                Make.Click += value;
                Refer.Click += value;
                Find.Click += value;
            }
        }
        remove
        {
            lock (_guard)
            {
                Earn.Click -= value;
                Employ.Click -= value;
                Make.Click -= value;
                Refer.Click -= value;
                Find.Click -= value;
            }
        }
    }

    public WelcomeStartControl()
    {
        InitializeComponent();
    }

    private void HandleButtonClick(object sender, RoutedEventArgs e)
    {
        Earn.IsEnabled = true;
        Employ.IsEnabled = true;
        Make.IsEnabled = true;
        Refer.IsEnabled = true;
        Find.IsEnabled = true;
        ((Button)sender).IsEnabled = false;
    }
}
