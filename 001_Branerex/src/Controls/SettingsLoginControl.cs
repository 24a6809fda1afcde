using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Branerex.Controls;

public class SettingsLoginControl : UserControl, IComponentConnector
{
    private readonly object _guard = new();

    internal Button Signup;

    internal Button Login;

    private bool _contentLoaded;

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

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
        if (_contentLoaded)
        {
            return;
        }
        _contentLoaded = true;
        Application.LoadComponent(this, new Uri("/Branerex;component/controls/settingslogincontrol.xaml", UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        switch (connectionId)
        {
            case 1:
                Signup = (Button)target;
                break;
            case 2:
                Login = (Button)target;
                break;
            default:
                _contentLoaded = true;
                break;
        }
    }
}
