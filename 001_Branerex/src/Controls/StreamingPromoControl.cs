using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls;

public partial class StreamingPromoControl : UserControl
{
    private readonly object _guard = new();

    public event RoutedEventHandler DetailsClick
    {
        add
        {
            lock (_guard)
            {
                Details.Click += value;
            }
        }
        remove
        {
            lock (_guard)
            {
                Details.Click -= value;
            }
        }
    }

    public event RoutedEventHandler CloseClick
    {
        add
        {
            lock (_guard)
            {
                Close.Click += value;
            }
        }
        remove
        {
            lock (_guard)
            {
                Close.Click -= value;
            }
        }
    }

    public StreamingPromoControl()
    {
        InitializeComponent();
    }
}
