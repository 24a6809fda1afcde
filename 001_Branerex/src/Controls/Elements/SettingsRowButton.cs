using System.Windows.Controls;

namespace Branerex.Controls.Elements
{
    /// <summary>
    /// A row of the settings list; its Tag names the link it opens.
    /// </summary>
    public class SettingsRowButton : Button
    {
    }
}
