/*
 * An empty ContentControl subclass that adds no members or overrides.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class WelcomeSideCard : ContentControl
    {
    }
}
