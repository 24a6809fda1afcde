/*
 * Event data with total and today's credits, today's gathering and streaming counts, and a Notify
 * flag.
 */
using System;

namespace Branerex.Model.Events
{
	internal class CreditsChangedEventArgs : EventArgs
	{
		public decimal Total { get; set; }
		public decimal Today { get; set; }
		public long TodayGathering { get; set; }
		public long TodayStreaming { get; set; }
		public bool Notify { get; set; }
	}
}
