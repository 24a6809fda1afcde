/*
 * One balance, given as decimal credits and as a long count of usd_cents.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class BalanceDTO
	{
		public decimal credits;
		public long usd_cents;
	}
}
