/*
 * Keeps a numeric response code as a read-only property, set once in the constructor.
 */
namespace Branerex.Core.Exceptions
{
    public class ResponseException : ProviderException
    {
        public int Code { get; }

        public ResponseException(int code)
        {
            Code = code;
        }
    }
}
