using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Branerex.Controls;

public partial class WelcomePanelsControl : UserControl
{
    private readonly Dictionary<string, TabItem> _tabs;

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
}
