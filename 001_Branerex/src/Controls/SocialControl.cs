using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Branerex.Enums;

namespace Branerex.Controls;

public class SocialControl : UserControl, IComponentConnector
{
    public static readonly DependencyProperty AuthenticationMethodProperty = DependencyProperty.Register("AuthenticationMethod", typeof(AuthenticationMethod), typeof(SocialControl), new PropertyMetadata(AuthenticationMethod.None));

    private readonly object _guard = new();

    internal SocialControl SocialControlRoot;

    internal Button Facebook;

    internal Button Google;

    private bool _contentLoaded;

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

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
        if (_contentLoaded)
        {
            return;
        }
        _contentLoaded = true;
        Application.LoadComponent(this, new Uri("/Branerex;component/controls/socialcontrol.xaml", UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        switch (connectionId)
        {
            case 1:
                SocialControlRoot = (SocialControl)target;
                break;
            case 2:
                Facebook = (Button)target;
                break;
            case 3:
                Google = (Button)target;
                break;
            default:
                _contentLoaded = true;
                break;
        }
    }
}
