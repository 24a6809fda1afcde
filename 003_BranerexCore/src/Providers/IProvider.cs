/*
 * Contract exchanging the core Data types: most calls take an IdData first, and the log-in and
 * sign-up calls also return an IdData. RequestVidAsync is the one member producing an IdData from
 * no input but the token, and ReportPasswordResetRequestAsync is the one taking a bare email
 * string. Reads are named Request and writes Report, and each is asynchronous and cancellable.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Branerex.Core.Data;

namespace Branerex.Core.Providers
{
    public interface IProvider
    {
        /// <summary>
        /// Takes and returns a CouponData rather than taking an IdData.
        /// </summary>
        Task<CouponData> CheckCouponAsync(CouponData coupon, CancellationToken cancellationToken);
        Task<IdData> LogInAsync(IdData id, LoginData credentials, CancellationToken cancellationToken);
        Task<IdData> LogInFacebookAsync(IdData id, OauthData credentials, CancellationToken cancellationToken);
        Task<IdData> LogInGoogleAsync(IdData id, OauthData credentials, CancellationToken cancellationToken);

        /// <summary>
        /// Returns a PermissionData, the type IStreaming.Permit accepts.
        /// </summary>
        Task<PermissionData> PingAsync(IdData id, CancellationToken cancellationToken);

        Task ReportStreamingStatusAsync(IdData id, StatusData value, CancellationToken cancellationToken);
        Task ReportTosStatusAsync(IdData id, TosData tos, CancellationToken cancellationToken);

        Task<CreditsDeviceData> RequestDeviceCreditsAsync(IdData id, CancellationToken cancellationToken);
        Task<IList<HistoryData>> RequestDeviceHistoryAsync(IdData id, CancellationToken cancellationToken);
        /// <summary>
        /// Device and user traffic take DateTime bounds, whereas the INetClient traffic calls take
        /// their dates as strings.
        /// </summary>
        Task<TrafficData> RequestDeviceTrafficAsync(IdData id, DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken);
        Task<UserData> RequestInfoAsync(IdData id, CancellationToken cancellationToken);
        Task<StateData> RequestStreamingStateAsync(IdData id, CancellationToken cancellationToken);
        Task<StatusData> RequestStreamingStatusAsync(IdData id, CancellationToken cancellationToken);
        Task<TosData> RequestTosStatusAsync(IdData id, CancellationToken cancellationToken);
        Task<TosTextData> RequestTosTextAsync(IdData id, CancellationToken cancellationToken);
        /// <summary>
        /// The earning flag is the only input besides the IdData for the user credits request.
        /// </summary>
        Task<CreditsUserData> RequestUserCreditsAsync(IdData id, bool earning, CancellationToken cancellationToken);
        Task<TrafficData> RequestUserTrafficAsync(IdData id, DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken);

        Task<IdData> RequestVidAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Password sign-up takes a SignupData, while both OAuth variants share OauthData with the
        /// OAuth log-in calls.
        /// </summary>
        Task<IdData> SignUpAsync(IdData id, SignupData credentials, CancellationToken cancellationToken);
        Task<IdData> SignUpFacebookAsync(IdData id, OauthData credentials, CancellationToken cancellationToken);
        Task<IdData> SignUpGoogleAsync(IdData id, OauthData credentials, CancellationToken cancellationToken);
        Task ReportPasswordResetRequestAsync(string email, CancellationToken cancellationToken);
        Task ReportChangePasswordAsync(IdData id, ChangePasswordData passwords, CancellationToken cancellationToken);
    }
}
