/*
 * Event data carrying whether the user is now authorized.
 */
using System;

namespace Branerex.Model.Events
{
	internal class AuthorizationChangedEventArgs : EventArgs
	{
		public bool Authorized { get; set; }
	}
}
