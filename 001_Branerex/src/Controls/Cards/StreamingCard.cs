/*
 * An empty ContentControl subtype that adds no properties or methods.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class StreamingCard : ContentControl
    {
    }
}
