/*
 * Carries a single Generated flag, false by default.
 */
namespace Branerex.Core.Messages
{
    public class IdentifierMessage
    {
        public bool Generated { get; set; }
    }
}
