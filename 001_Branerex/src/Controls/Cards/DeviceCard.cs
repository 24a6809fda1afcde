/*
 * Declares a memberless ContentControl subtype that inherits all behavior unchanged.
 */
using System.Windows.Controls;

namespace Branerex.Controls.Cards
{
    public class DeviceCard : ContentControl
    {
    }
}
