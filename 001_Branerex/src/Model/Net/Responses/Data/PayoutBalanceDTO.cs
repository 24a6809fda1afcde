/*
 * Pairs a balance with the minimum payout balance, both created up front.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class PayoutBalanceDTO
	{
		public BalanceDTO balance = new BalanceDTO();
		public BalanceDTO min_payout_balance = new BalanceDTO();
	}
}
