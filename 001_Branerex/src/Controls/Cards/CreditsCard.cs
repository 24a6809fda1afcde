/*
 * Subclasses ContentControl with no members, so only its type name differs.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class CreditsCard : ContentControl
    {
    }
}
