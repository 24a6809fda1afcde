/*
 * Two long counters, Gathering and Streaming, returned by the traffic requests for a date range.
 */
namespace Branerex.Model.Data
{
	internal class TrafficData
	{
		public long Gathering { get; set; }
		public long Streaming { get; set; }
	}
}
