/*
 * Holds the same data as BranerexApiException, as a separate type for catch blocks.
 */
namespace Branerex.Exceptions
{
    internal class BranerexUnusableException : BranerexApiException
    {
        public BranerexUnusableException(int type, string title, string details) 
            : base(type, title, details)
        {

        }
    }
}
