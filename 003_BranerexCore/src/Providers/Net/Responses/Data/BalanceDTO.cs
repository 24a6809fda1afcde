/*
 * Balance as decimal credits plus a whole number of US cents stored as a long.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class BalanceDTO
    {
        public decimal credits;
        public long usd_cents;
    }
}
