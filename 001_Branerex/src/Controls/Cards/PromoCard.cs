/*
 * A memberless ContentControl subclass whose only addition is its type name.
 */
using System.Windows.Controls;
using Caliburn.Micro;

namespace Branerex.Controls.Cards
{
    public class PromoCard : ContentControl
    {
    }
}
