/*
 * Error body fields type, title and details, visible only inside this assembly.
 */
namespace Branerex.Core.Providers.Net.Responses
{
    internal class ErrorDTO
    {
        public int type;
        public string title;
        public string details;
    }
}
