/*
 * Names the field a collection is ordered by and its direction.
 */
namespace Branerex.Model.Net.Responses.Meta
{
	internal class OrderingDTO
	{
		public string ordered_by;
		public string order_direction;
	}
}
