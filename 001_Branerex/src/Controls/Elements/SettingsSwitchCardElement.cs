using System.Windows.Controls;

namespace Branerex.Controls.Elements
{
    /// <summary>
    /// An on/off setting; Click reports each switch.
    /// </summary>
    public class SettingsSwitchCardElement : CheckBox
    {
    }
}
