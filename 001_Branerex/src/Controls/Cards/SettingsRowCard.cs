/*
 * Declares a ContentControl subtype with no members of its own.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class SettingsRowCard : ContentControl
    {
    }
}
