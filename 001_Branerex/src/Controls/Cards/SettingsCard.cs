/*
 * An empty ContentControl subclass that adds nothing beyond its type name.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class SettingsCard : ContentControl
    {
    }
}
