/*
 * Carries a single Accepted flag, false unless set.
 */
namespace Branerex.Core.Messages
{
    public class TermsMessage
    {
        public bool Accepted { get; set; }
    }
}
