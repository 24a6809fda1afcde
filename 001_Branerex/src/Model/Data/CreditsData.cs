/*
 * Pairs a decimal credit amount for today with a running total.
 */
namespace Branerex.Model.Data
{
	internal class CreditsData
	{
		public decimal Today { get; set; }
		public decimal Total { get; set; }
	}
}
