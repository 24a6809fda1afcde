/*
 * Error categories, with Default as zero so an unset value is Default.
 */
namespace Branerex.Enums
{
    public enum ErrorType
    {
        Default,
        Connection,
        DeviceLimit,
        Maintenance,
        Overused,
        RateLimit,
        Unusable,
        RefreshData
    }
}
