/*
 * Adds nothing to ApiException; only its type tells it apart in catch clauses.
 */
namespace Branerex.Core.Exceptions
{
    public class UnusableException : ApiException
    {
        public UnusableException(int type, string title, string details) : base(type, title, details)
        {
        }
    }
}
