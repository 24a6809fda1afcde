/*
 * Credits earned together with a time value stored as a long.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class ContentDeliveryEarningsDTO
    {
        public decimal credits;
        public long time;
    }
}
