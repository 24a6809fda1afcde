/*
 * Event data telling whether streaming is enabled.
 */
using System;

namespace Branerex.Model.Events
{
	internal class StreamingStatusChangedEventArgs : EventArgs
	{
		public bool Enabled { get; set; }
	}
}
