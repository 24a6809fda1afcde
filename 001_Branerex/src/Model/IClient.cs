/*
 * Declares the cancellable asynchronous calls the model makes to the remote service, working on
 * the plain Data types rather than wire DTOs. Every method except RequestVidAsync and
 * CheckCouponAsync needs an IdData. RequestVidAsync takes none and returns one, while LogInAsync
 * and SignUpAsync take an IdData and return a new one, so the identity in use can change after
 * authorizing.
 */
using Branerex.Model.Data;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Branerex.Model
{
	internal interface IClient
	{
		Task<CouponData> CheckCouponAsync(CouponData coupon, CancellationToken cancellationToken);
		Task<IdData> LogInAsync(IdData id, LoginData credentials, CancellationToken cancellationToken);
		Task<PermissionData> PingAsync(IdData id, CancellationToken cancellationToken);
		Task ReportStreamingStatusAsync(IdData id, StatusData value, CancellationToken cancellationToken);
		Task<CreditsData> RequestActiveCreditsAsync(IdData id, CancellationToken cancellationToken);
		/// <summary>
		/// Credits and traffic each come in active and passive variants; only the traffic calls
		/// take a date range.
		/// </summary>
		Task<TrafficData> RequestActiveTrafficAsync(IdData id, DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken);
		Task<UserData> RequestInfoAsync(IdData id, CancellationToken cancellationToken);
		Task<CreditsData> RequestPassiveCreditsAsync(IdData id, CancellationToken cancellationToken);
		Task<TrafficData> RequestPassiveTrafficAsync(IdData id, DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken);
		Task<StateData> RequestStreamingStateAsync(IdData id, CancellationToken cancellationToken);
		Task<StatusData> RequestStreamingStatusAsync(IdData id, CancellationToken cancellationToken);
		Task<IdData> RequestVidAsync(CancellationToken cancellationToken);
		Task<IdData> SignUpAsync(IdData id, SignupData credentials, CancellationToken cancellationToken);
	}
}
