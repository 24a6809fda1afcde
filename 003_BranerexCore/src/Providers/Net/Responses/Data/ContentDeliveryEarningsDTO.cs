namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class ContentDeliveryEarningsDTO
    {
        public decimal credits;
        /// <summary>
        /// A long with no unit stated here; the shown code does not say whether it is seconds or a
        /// timestamp.
        /// </summary>
        public long time;
    }
}
