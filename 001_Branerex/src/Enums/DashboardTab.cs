/*
 * Names the dashboard tabs; Terms is zero and thus the default.
 */
namespace Branerex.Enums
{
    public enum DashboardTab
    {
        Terms,
        Welcome,
        Device,
        Settings
    }
}
