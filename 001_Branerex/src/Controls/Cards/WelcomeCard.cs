/*
 * Subclasses ContentControl with no additions; it is a distinct type only.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class WelcomeCard : ContentControl
    {
    }
}
