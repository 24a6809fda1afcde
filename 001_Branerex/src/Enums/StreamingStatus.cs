/*
 * Streaming states from Unavailable, which is zero and the default, through Active.
 */
namespace Branerex.Enums
{
    public enum StreamingStatus
    {
        Unavailable,
        Disabled,
        Queued,
        Active
    }
}
