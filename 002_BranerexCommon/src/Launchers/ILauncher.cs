/*
 * Contract for a component that can be switched on or off through the Enabled property or the
 * Enable and Disable methods.
 */
namespace Branerex.Common.Launchers
{
    public interface ILauncher
    {
        bool Enabled { get; set; }
        void Disable();
        void Enable();
    }
}
