/*
 * Adds nothing to ApiException; only its type tells it apart in catch clauses.
 */
namespace Branerex.Core.Exceptions
{
    public class DeviceLimitException : ApiException
    {
        public DeviceLimitException(int type, string title, string details) : base(type, title, details)
        {
        }
    }
}
