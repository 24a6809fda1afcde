/*
 * Ordering metadata: the ordered_by field and the order_direction.
 */
namespace Branerex.Core.Providers.Net.Responses.Meta
{
    public class OrderingDTO
    {
        public string ordered_by;
        public string order_direction;
    }
}
