/*
 * Pagination counters held as ints: the totals, the page size and the current page.
 */
namespace Branerex.Core.Providers.Net.Responses.Meta
{
    public class PaginationDTO
    {
        public int total_items;
        public int total_pages;
        public int items_per_page;
        public int current_page;
    }
}
