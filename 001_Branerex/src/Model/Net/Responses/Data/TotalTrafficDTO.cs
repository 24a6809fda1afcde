/*
 * Traffic totals as two longs: total traffic and total streaming seconds.
 */
namespace Branerex.Model.Net.Responses.Data
{
	internal class TotalTrafficDTO
	{
        public long total_traffic;
        public long total_streaming_seconds;
	}
}
