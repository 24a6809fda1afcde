/*
 * Adds nothing to ApiException; only its type tells it apart in catch clauses.
 */
namespace Branerex.Core.Exceptions
{
    public class OverusedException : ApiException
    {
        public OverusedException(int type, string title, string details) : base(type, title, details)
        {
        }
    }
}
