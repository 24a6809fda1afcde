/*
 * Credits snapshot built from nested tuples: Device always holds a value, while User is a nullable
 * tuple that can be absent entirely, and within it Earned may also be null.
 */
using Branerex.Core.Data;

namespace Branerex.Core.Messages
{
    public class CreditsMessage
    {
        public (
            (
                long Gathering,
                long Streaming,
                CreditsData Today),
            CreditsData Total)
            Device
        { get; set; }
        public (
            CreditsData? Earned,
            CreditsData Payout,
            CreditsData Total)?
            User
        { get; set; }
    }
}
