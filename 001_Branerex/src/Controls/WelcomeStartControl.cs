using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Branerex.Controls;

public class WelcomeStartControl : UserControl, IComponentConnector
{
    private readonly object _guard = new();

    internal Button Find;

    internal Button Earn;

    internal Button Employ;

    internal Button Make;

    internal Button Refer;

    internal Button Start;

    private bool _contentLoaded;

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
        this.Earn.IsEnabled = true;
        this.Employ.IsEnabled = true;
        this.Make.IsEnabled = true;
        this.Refer.IsEnabled = true;
        this.Find.IsEnabled = true;
        ((Button)sender).IsEnabled = false;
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
        Application.LoadComponent(this, new Uri("/Branerex;component/controls/welcomestartcontrol.xaml", UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        switch (connectionId)
        {
            case 1:
                Find = (Button)target;
                Find.Click += HandleButtonClick;
                break;
            case 2:
                Earn = (Button)target;
                Earn.Click += HandleButtonClick;
                break;
            case 3:
                Employ = (Button)target;
                Employ.Click += HandleButtonClick;
                break;
            case 4:
                Make = (Button)target;
                Make.Click += HandleButtonClick;
                break;
            case 5:
                Refer = (Button)target;
                Refer.Click += HandleButtonClick;
                break;
            case 6:
                Start = (Button)target;
                break;
            default:
                _contentLoaded = true;
                break;
        }
    }
}
