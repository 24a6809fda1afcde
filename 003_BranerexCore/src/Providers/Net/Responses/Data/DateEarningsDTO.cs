namespace Branerex.Core.Providers.Net.Responses.Data
{
    /// <summary>
    /// The file name differs from the type name; look the type up by DateEarningsDTO.
    /// </summary>
    public class DateEarningsDTO
    {
        public GatheringsEarningsDTO gathering = new();
        public ContentDeliveryEarningsDTO content_delivery = new();
    }
}
