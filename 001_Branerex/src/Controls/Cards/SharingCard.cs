/*
 * Subclasses ContentControl without changes; only the type name is new.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class SharingCard : ContentControl
    {
    }
}
