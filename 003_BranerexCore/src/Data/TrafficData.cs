/*
 * Gathering and Streaming counters held as 64-bit longs.
 */
namespace Branerex.Core.Data
{
    public class TrafficData
    {
        public long Gathering { get; set; }
        public long Streaming { get; set; }
    }
}
