/*
 * Event data telling whether streaming is currently active.
 */
using System;

namespace Branerex.Model.Events
{
	internal class StreamingStateChangedEventArgs : EventArgs
	{
		public bool Active { get; set; }
	}
}
