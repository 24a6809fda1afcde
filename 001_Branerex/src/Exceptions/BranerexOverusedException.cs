/*
 * Adds nothing to BranerexApiException; its distinct type lets catch blocks single it out.
 */
namespace Branerex.Exceptions
{
    internal class BranerexOverusedException : BranerexApiException
    {
        public BranerexOverusedException(int type, string title, string details) 
            : base(type, title, details)
        {

        }
    }
}
