using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Branerex.Controls;

public class WelcomePanelsControl : UserControl, IComponentConnector
{
    private readonly Dictionary<string, TabItem> _tabs;

    internal TabControl IntroductionPanel;

    internal TabItem FindTab;

    internal TabItem EarnTab;

    internal TabItem EmployTab;

    internal TabItem MakeTab;

    internal TabItem ReferTab;

    internal Button Find;

    internal Button Earn;

    internal Button Employ;

    internal Button Make;

    internal Button Refer;

    private bool _contentLoaded;

    public WelcomePanelsControl()
    {
        InitializeComponent();

        this._tabs = new Dictionary<string, TabItem>
        {
            { "Earn", this.EarnTab },
            { "Employ", this.EmployTab },
            { "Make", this.MakeTab },
            { "Refer", this.ReferTab },
            { "Find", this.FindTab }
        };
    }

    /// <summary>
    /// Handle tab click
    /// </summary>
    public void HandleTabChange(object sender, System.Windows.RoutedEventArgs e)
    {
        try
        {
            string name = ((Button)sender).Name;
            _tabs[name].IsSelected = true;
        }
        catch { }
    }

    /// <summary>
    /// Handles previous click
    /// </summary>
    private void HandlePreviousClick(object sender, System.Windows.RoutedEventArgs e)
    {
        this.IntroductionPanel.SelectedIndex = this.IntroductionPanel.SelectedIndex == 0 ?
            this.IntroductionPanel.Items.Count - 1 :
            this.IntroductionPanel.SelectedIndex - 1;
    }

    /// <summary>
    /// Handles next click
    /// </summary>
    private void HandleNextClick(object sender, System.Windows.RoutedEventArgs e)
    {
        this.IntroductionPanel.SelectedIndex = this.IntroductionPanel.SelectedIndex == this.IntroductionPanel.Items.Count - 1 ?
            0 :
            this.IntroductionPanel.SelectedIndex + 1;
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
        Application.LoadComponent(this, new Uri("/Branerex;component/controls/welcomepanelscontrol.xaml", UriKind.Relative));
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IComponentConnector.Connect(int connectionId, object target)
    {
        switch (connectionId)
        {
            case 1:
                IntroductionPanel = (TabControl)target;
                break;
            case 2:
                FindTab = (TabItem)target;
                break;
            case 3:
                EarnTab = (TabItem)target;
                break;
            case 4:
                EmployTab = (TabItem)target;
                break;
            case 5:
                MakeTab = (TabItem)target;
                break;
            case 6:
                ReferTab = (TabItem)target;
                break;
            case 7:
                ((Button)target).Click += HandlePreviousClick;
                break;
            case 8:
                Find = (Button)target;
                Find.Click += HandleTabChange;
                break;
            case 9:
                Earn = (Button)target;
                Earn.Click += HandleTabChange;
                break;
            case 10:
                Employ = (Button)target;
                Employ.Click += HandleTabChange;
                break;
            case 11:
                Make = (Button)target;
                Make.Click += HandleTabChange;
                break;
            case 12:
                Refer = (Button)target;
                Refer.Click += HandleTabChange;
                break;
            case 13:
                ((Button)target).Click += HandleNextClick;
                break;
            default:
                _contentLoaded = true;
                break;
        }
    }
}
