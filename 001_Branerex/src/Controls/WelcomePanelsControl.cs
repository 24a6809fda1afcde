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

        _tabs = new Dictionary<string, TabItem>
        {
            { "Earn", EarnTab },
            { "Employ", EmployTab },
            { "Make", MakeTab },
            { "Refer", ReferTab },
            { "Find", FindTab }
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
        IntroductionPanel.SelectedIndex = IntroductionPanel.SelectedIndex == 0 ?
            IntroductionPanel.Items.Count - 1 :
            IntroductionPanel.SelectedIndex - 1;
    }

    /// <summary>
    /// Handles next click
    /// </summary>
    private void HandleNextClick(object sender, System.Windows.RoutedEventArgs e)
    {
        IntroductionPanel.SelectedIndex = IntroductionPanel.SelectedIndex == IntroductionPanel.Items.Count - 1 ?
            0 :
            IntroductionPanel.SelectedIndex + 1;
    }
}
