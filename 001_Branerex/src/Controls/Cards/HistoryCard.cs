/*
 * Subclasses ContentControl without adding members, giving a separate type name.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class HistoryCard : ContentControl
    {
    }
}
