/*
 * Realtime, payout and minimum payout balances, each initialized to a new BalanceDTO.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class UserBalanceDTO
	{
		public BalanceDTO realtime = new BalanceDTO();
		public BalanceDTO payout = new BalanceDTO();
		public BalanceDTO min_payout = new BalanceDTO();
	}
}
