/*
 * Subclasses ContentControl with no members; behavior is identical to ContentControl.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class RefreshDataCard : ContentControl
    {
    }
}
