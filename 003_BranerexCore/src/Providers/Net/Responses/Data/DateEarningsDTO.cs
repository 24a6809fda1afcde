/*
 * Per-date earnings split into gathering and content delivery parts, both created up front so
 * neither is null.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class DateEarningsDTO
    {
        public GatheringsEarningsDTO gathering = new();
        public ContentDeliveryEarningsDTO content_delivery = new();
    }
}
