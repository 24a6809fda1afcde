/*
 * Declares the user-facing model. Its nine operations take plain strings and flags, and apart from
 * CheckCouponAsync they return no data, so state reaches callers through the six change events.
 * Finish is the only synchronous member.
 */
using Branerex.Model.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Model
{
	internal interface IUser
	{
		event EventHandler<AuthorizationChangedEventArgs> AuthorizationChanged;
		event EventHandler<CreditsChangedEventArgs> CreditsChanged;
		event EventHandler<StreamingPermissionChangedEventArgs> StreamingPermissionChanged;
		event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged;
		event EventHandler<StreamingStatusChangedEventArgs> StreamingStatusChanged;
		event EventHandler<UserInfoChangedEventArgs> UserInfoChanged;

		Task<Data.CouponData> CheckCouponAsync(string code, CancellationToken cancellationToken);
		void Finish();
		Task InitAsync(CancellationToken cancellationToken);
		Task LogInAsync(string email, string password, CancellationToken cancellationToken);
		Task LogOutAsync(CancellationToken cancellationToken);
		Task PingAsync(CancellationToken cancellationToken);
		Task RefreshAsync(CancellationToken cancellationToken);
		Task SaveStreamingStatusAsync(bool enabled, CancellationToken cancellationToken);
		Task SignUpAsync(string email, string password, string coupon, CancellationToken cancellationToken);
	}
}
