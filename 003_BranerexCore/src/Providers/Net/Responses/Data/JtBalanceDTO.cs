/*
 * Total and bonus amounts, each given both in credits and in US cents.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class JtBalanceDTO
    {
        public decimal total_credits;
        public decimal bonus_credits;
        public long total_usd_cents;
        public long bonus_usd_cents;
    }
}
