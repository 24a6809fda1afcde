/*
 * ResponseException subtype that only passes the numeric code through to its base.
 */
namespace Branerex.Core.Exceptions
{
    public class RateLimitException : ResponseException
    {
        public RateLimitException(int code) : base(code)
        {
        }
    }
}
