/*
 * Page counters for a collection: totals, page size and current page.
 */
namespace Branerex.Model.Net.Responses.Meta
{
	internal class PaginationDTO
	{
		public int total_items;
		public int total_pages;
		public int items_per_page;
		public int current_page;
	}
}
