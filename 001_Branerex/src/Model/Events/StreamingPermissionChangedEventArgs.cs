/*
 * Event data with the streaming eligibility flag and whether to notify about it.
 */
using System;

namespace Branerex.Model.Events
{
	internal class StreamingPermissionChangedEventArgs : EventArgs
	{
		public bool Eligible { get; set; }
		public bool Notify { get; set; }
	}
}
