/*
 * Three balances, realtime, payout and min_payout, each created up front as an empty BalanceDTO.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class UserBalanceDTO
    {
        public BalanceDTO realtime = new();
        public BalanceDTO payout = new();
        public BalanceDTO min_payout = new();
    }
}
