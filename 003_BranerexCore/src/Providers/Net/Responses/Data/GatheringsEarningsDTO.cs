/*
 * Gathering earnings: decimal credits and a traffic count held as a long.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class GatheringsEarningsDTO
    {
        public decimal credits;
        public long traffic;
    }
}
