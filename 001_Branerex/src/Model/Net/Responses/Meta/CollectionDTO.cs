/*
 * Metadata for list responses: pagination and ordering, both created up front.
 */
namespace Branerex.Model.Net.Responses.Meta
{
	internal class CollectionDTO
	{
		public PaginationDTO pagination = new PaginationDTO();
		public OrderingDTO ordering = new OrderingDTO();
	}
}
