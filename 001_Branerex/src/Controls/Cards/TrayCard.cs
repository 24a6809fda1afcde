/*
 * A memberless ContentControl subtype whose behavior comes entirely from ContentControl.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class TrayCard : ContentControl
    {
    }
}
