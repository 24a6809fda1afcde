/*
 * ResponseException subtype that only passes the numeric code through to its base.
 */
namespace Branerex.Core.Exceptions
{
    public class MaintenanceException : ResponseException
    {
        public MaintenanceException(int code) : base(code)
        {
        }
    }
}
