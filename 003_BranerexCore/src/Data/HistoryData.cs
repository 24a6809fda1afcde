using System;

namespace Branerex.Core.Data
{
    /// <summary>
    /// One history entry: a credits amount, a date, and two traffic counters held as longs.
    /// </summary>
    public class HistoryData
    {
        public decimal Credits { get; set; }
        public DateTime Date { get; set; }
        public long Gathering { get; set; }
        public long Streaming { get; set; }
    }
}
