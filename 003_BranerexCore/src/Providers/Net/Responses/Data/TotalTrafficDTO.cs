/*
 * Totals for traffic and streaming seconds, both held as longs.
 */
namespace Branerex.Core.Providers.Net.Responses.Data
{
    public class TotalTrafficDTO
    {
        public long total_traffic;
        public long total_streaming_seconds;
    }
}
