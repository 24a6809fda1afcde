/*
 * Wraps one BalanceDTO, created up front; returned by both vid balance calls.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class RealtimeBalanceDTO
	{
		public BalanceDTO balance = new BalanceDTO();
	}
}
