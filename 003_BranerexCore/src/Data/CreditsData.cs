/*
 * Mutable value type pairing a decimal Amount with a long Worth.
 */
namespace Branerex.Core.Data
{
    public struct CreditsData
    {
        public decimal Amount;
        public long Worth;
    }
}
