/*
 * Event data carrying the user's email when user info changes.
 */
using System;

namespace Branerex.Model.Events
{
	internal class UserInfoChangedEventArgs : EventArgs
	{
		public string Email { get; set; }
	}
}
