/*
 * Declares a ContentControl subclass with no members, inheriting everything unchanged.
 */
using System.Windows.Controls;
using Caliburn.Micro;

namespace Branerex.Controls.Cards
{
    public class SydevikBoostCard : ContentControl
    {
    }
}
