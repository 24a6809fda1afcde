/*
 * An empty ContentControl subclass; it adds no members and behaves like ContentControl.
 */
using System.Windows.Controls;
using Caliburn.Micro;

namespace Branerex.Controls.Cards
{
    public class CouponCard : ContentControl
    {
    }
}
