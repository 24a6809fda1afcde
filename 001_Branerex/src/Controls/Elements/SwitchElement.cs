using System.Windows.Controls;

namespace Branerex.Controls.Elements
{
    /// <summary>
    /// An on/off switch.
    /// </summary>
    public class SwitchElement : CheckBox
    {
    }
}
