/*
 * An empty ContentControl subclass; everything it does comes from ContentControl.
 */
using System.Windows.Controls;
using Branerex.Enums;

namespace Branerex.Controls.Cards
{
    public class ErrorCard : ContentControl
    {
    }
}
