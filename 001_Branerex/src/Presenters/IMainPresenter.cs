/*
 * Declares what the view calls on the presenter and the events raised back to it. Operations are
 * cancellable tasks alongside the IUser ones, and none returns data, so results such as a login,
 * logout, ping or coupon check reach the view only through events. Close is the only synchronous
 * call.
 */
using Branerex.Views.Events;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Presenters
{
	internal interface IMainPresenter
	{
		event EventHandler LoggedIn;
		event EventHandler LoggedOut;
		event EventHandler PingReceived;
		event EventHandler<CouponVerifiedEventArgs> CouponVerified;
		event EventHandler NotifyingStreaming;
		event EventHandler<NotifyingCreditsEventArgs> NotifyingCredits;

		void Close();
		Task InitAsync(CancellationToken cancellationToken);
		Task LogInAsync(string email, string password, CancellationToken cancellationToken);
		Task LogOutAsync(CancellationToken cancellationToken);
		Task PingAsync(CancellationToken cancellationToken);
		Task SignUpAsync(string email, string password, string coupon, CancellationToken cancellationToken);
		Task SetStreamingStatusAsync(bool enabled, CancellationToken cancellationToken);
		Task RefreshAsync(CancellationToken cancellationToken);
		Task CheckCouponAsync(string code, CancellationToken cancellationToken);
	}
}
