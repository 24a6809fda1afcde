/*
 * A memberless ContentControl subclass, so all its behavior is inherited.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class ShadowCard : ContentControl
    {
    }
}
