/*
 * Collection metadata with pagination and ordering blocks, both created up front.
 */
namespace Branerex.Core.Providers.Net.Responses.Meta
{
    public class CollectionDTO
    {
        public PaginationDTO pagination = new();
        public OrderingDTO ordering = new();
    }
}
