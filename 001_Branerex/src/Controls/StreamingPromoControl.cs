using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Branerex.Controls;

public class StreamingPromoControl : UserControl, IComponentConnector
{
    private readonly object _guard = new();

    internal Button Details;

    internal Button Close;

    private bool _contentLoaded;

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

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
        if (_contentLoaded)
        {
            return;
        }
        _contentLoaded = true;
        Application.LoadComponent(this, new Uri("/Branerex;component/controls/streamingpromocontrol.xaml", UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        switch (connectionId)
        {
            case 1:
                Details = (Button)target;
                break;
            case 2:
                Close = (Button)target;
                break;
            default:
                _contentLoaded = true;
                break;
        }
    }
}
