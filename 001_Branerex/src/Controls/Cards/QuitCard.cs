/*
 * An empty ContentControl subtype; its content handling is entirely inherited.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class QuitCard : ContentControl
    {
    }
}
