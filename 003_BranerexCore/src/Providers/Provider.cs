using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Branerex.Common.Host;
using Branerex.Core.Data;
using Branerex.Core.Providers.Net;
using Branerex.Core.Providers.Net.Requests;

namespace Branerex.Core.Providers
{
    /// <summary>
    /// Maps the service's web API responses onto Core's data types. Every method lets API and
    /// network exceptions from the net client propagate, so callers must handle them.
    /// </summary>
    public class Provider : IProvider
    {
        /// <summary>
        /// This string is sent as the accept action and compared with the status read back, so both
        /// directions must use it.
        /// </summary>
        private const string TosAccepted = "accepted";

        private readonly INetClient _client;
        private readonly IPlatform _platform;

        public Provider(INetClient client, IPlatform platform)
        {
            _client = client;
            _platform = platform;
        }

        public async Task<CouponData> CheckCouponAsync(CouponData coupon, CancellationToken cancellationToken)
        {
            // Every await in this class uses ConfigureAwait(false), so code after an await may run
            // on a pool thread and must not touch UI objects.
            var response = await _client.SendCouponsCodeAsync(coupon.Code, cancellationToken).ConfigureAwait(false);

            // Code is copied from the response, not from the coupon that was sent.
            return new CouponData
            {
                Code = response.data.coupon_code,
                Expired = response.data.expired,
                Type = response.data.type
            };
        }

        public async Task<IdData> LogInAsync(IdData id, LoginData credentials, CancellationToken cancellationToken)
        {
            var data = new LoginUserDTO
            {
                email = credentials.Email,
                password = credentials.Password,
                vid = id.Vid
            };

            // Every token request carries the platform id and a freshly built description of the
            // device alongside the credentials.
            var response = await _client.SendUsersTokensAsync(_platform.Id, GetPlatformDTO(), data, cancellationToken).ConfigureAwait(false);

            // The vid is carried over from the input; only the token comes from the response.
            return new IdData { Vid = id.Vid, Token = response.data.access_token };
        }

        public async Task<IdData> LogInFacebookAsync(IdData id, OauthData credentials, CancellationToken cancellationToken)
        {
            var response = await _client.SendUsersTokensFacebookAsync(_platform.Id, GetPlatformDTO(), GetOauthDTO(id, credentials), cancellationToken).ConfigureAwait(false);

            return new IdData { Vid = id.Vid, Token = response.data.access_token };
        }

        public async Task<IdData> LogInGoogleAsync(IdData id, OauthData credentials, CancellationToken cancellationToken)
        {
            var response = await _client.SendUsersTokensGoogleAsync(_platform.Id, GetPlatformDTO(), GetOauthDTO(id, credentials), cancellationToken).ConfigureAwait(false);

            return new IdData { Vid = id.Vid, Token = response.data.access_token };
        }

        public async Task<PermissionData> PingAsync(IdData id, CancellationToken cancellationToken)
        {
            var response = await _client.SendPingAsync(id.Token, new PingRequestDTO { vid = id.Vid }, cancellationToken).ConfigureAwait(false);

            // Only streaming_eligible is read; the rest of the ping response is dropped.
            return new PermissionData { Eligible = response.streaming_eligible };
        }

        public async Task ReportStreamingStatusAsync(IdData id, StatusData value, CancellationToken cancellationToken)
        {
            var data = new PatchVidSettingsDTO { streaming_enabled = value.Enabled };

            // Only streaming_enabled is sent, and nothing from the response is used.
            await _client.SendVidsSettingsAsync(id.Vid, id.Token, data, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Current carries the user's choice: accepting sends the accept action, anything else
        /// keeps the DTO's default "skipped".
        /// </summary>
        public async Task ReportTosStatusAsync(IdData id, TosData tos, CancellationToken cancellationToken)
        {
            var data = new CreateTosActionDTO { tos_version = tos.Version };

            if (tos.Current)
            {
                data.action = TosAccepted;
            }

            await _client.SendVidsTosActionsAsync(id.Vid, id.Token, data, cancellationToken).ConfigureAwait(false);
        }

        public async Task<CreditsDeviceData> RequestDeviceCreditsAsync(IdData id, CancellationToken cancellationToken)
        {
            // The two balances are fetched one after the other, and if either call throws, no
            // partial result is returned.
            var today = await _client.SendVidsBalancesRealtimeAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);
            var total = await _client.SendVidsBalancesTotalAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);

            return new CreditsDeviceData
            {
                Today = new CreditsData { Amount = today.data.balance.credits, Worth = today.data.balance.usd_cents },
                Total = new CreditsData { Amount = total.data.balance.credits, Worth = total.data.balance.usd_cents }
            };
        }

        /// <summary>
        /// Days are ordered oldest first, so the last entry is today.
        /// </summary>
        public async Task<IList<HistoryData>> RequestDeviceHistoryAsync(IdData id, CancellationToken cancellationToken)
        {
            var response = await _client.SendVidsEarningsStatsAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);

            // Credits adds both kinds of credits for the day, so 12.5 gathering and 3 content
            // delivery give 15.5; Gathering is traffic and Streaming is time.
            return response.data
                .OrderBy(day => day.Key)
                .Select(day => new HistoryData
                {
                    Date = day.Key,
                    Credits = day.Value.gathering.credits + day.Value.content_delivery.credits,
                    Gathering = day.Value.gathering.traffic,
                    Streaming = day.Value.content_delivery.time
                })
                .ToList();
        }

        public async Task<TrafficData> RequestDeviceTrafficAsync(IdData id, DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken)
        {
            // Only the date part is sent, so any time of day in dateFrom or dateTo is dropped.
            var response = await _client.SendVidsTotalTrafficAsync(id.Vid, id.Token, dateFrom.ToString("yyyy-MM-dd"), dateTo.ToString("yyyy-MM-dd"), cancellationToken).ConfigureAwait(false);

            return new TrafficData { Gathering = response.data.total_traffic, Streaming = response.data.total_streaming_seconds };
        }

        public async Task<UserData> RequestInfoAsync(IdData id, CancellationToken cancellationToken)
        {
            var response = await _client.SendUsersMeAsync(id.Token, cancellationToken).ConfigureAwait(false);

            return new UserData
            {
                Id = response.data.id,
                Email = response.data.email,
                Earning = response.data.jt_toggle
            };
        }

        /// <summary>
        /// State comes from the statuses call and Status, below, from the settings call; the names
        /// differ by one word.
        /// </summary>
        public async Task<StateData> RequestStreamingStateAsync(IdData id, CancellationToken cancellationToken)
        {
            var response = await _client.SendVidsStatusesAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);

            return new StateData { Active = response.data.streaming };
        }

        public async Task<StatusData> RequestStreamingStatusAsync(IdData id, CancellationToken cancellationToken)
        {
            var response = await _client.ReceiveVidsSettingsAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);

            return new StatusData { Enabled = response.data.streaming_enabled };
        }

        /// <summary>
        /// Accepted means some version was accepted once; Current means the status names this
        /// version accepted.
        /// </summary>
        public async Task<TosData> RequestTosStatusAsync(IdData id, CancellationToken cancellationToken)
        {
            var response = await _client.SendVidsTosAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);

            // A null and an empty first_terms_accepted_at both mean never accepted, and any status
            // other than "accepted" leaves Current false.
            return new TosData
            {
                Accepted = !string.IsNullOrEmpty(response.data.first_terms_accepted_at),
                Current = response.data.status == TosAccepted,
                Version = response.data.version
            };
        }

        public async Task<TosTextData> RequestTosTextAsync(IdData id, CancellationToken cancellationToken)
        {
            var response = await _client.SendVidsTosTextAsync(id.Vid, id.Token, cancellationToken).ConfigureAwait(false);

            return new TosTextData { Text = response.data.text, Version = response.data.tos_version };
        }

        /// <summary>
        /// Payout is the minimum payout threshold and Total the payout balance; Earned is asked
        /// for only when earning is set.
        /// </summary>
        public async Task<CreditsUserData> RequestUserCreditsAsync(IdData id, bool earning, CancellationToken cancellationToken)
        {
            var balances = await _client.SendUsersBalancesAsync(id.Token, cancellationToken).ConfigureAwait(false);
            // Earned stays null when earning is false, so a caller can tell a value that was not
            // asked for from zero.
            CreditsData? earned = null;

            if (earning)
            {
                // The second call is made only when earning is set, and only after the balances
                // call succeeded.
                var jt = await _client.SendEarningsJtAsync(id.Token, cancellationToken).ConfigureAwait(false);
                earned = new CreditsData { Amount = jt.data.total_credits, Worth = jt.data.total_usd_cents };
            }

            return new CreditsUserData
            {
                Earned = earned,
                Payout = new CreditsData { Amount = balances.data.min_payout.credits, Worth = balances.data.min_payout.usd_cents },
                Today = new CreditsData { Amount = balances.data.realtime.credits, Worth = balances.data.realtime.usd_cents },
                Total = new CreditsData { Amount = balances.data.payout.credits, Worth = balances.data.payout.usd_cents }
            };
        }

        public async Task<TrafficData> RequestUserTrafficAsync(IdData id, DateTime dateFrom, DateTime dateTo, CancellationToken cancellationToken)
        {
            var response = await _client.SendUsersTotalTrafficAsync(id.Token, dateFrom.ToString("yyyy-MM-dd"), dateTo.ToString("yyyy-MM-dd"), cancellationToken).ConfigureAwait(false);

            return new TrafficData { Gathering = response.data.total_traffic, Streaming = response.data.total_streaming_seconds };
        }

        /// <summary>
        /// Returns an IdData with no token; the caller stores it and signs up or logs in for one.
        /// </summary>
        public async Task<IdData> RequestVidAsync(CancellationToken cancellationToken)
        {
            var response = await _client.SendVidsAsync(_platform.Id, GetPlatformDTO(), cancellationToken).ConfigureAwait(false);

            return new IdData { Vid = response.data.vid };
        }

        public async Task<IdData> SignUpAsync(IdData id, SignupData credentials, CancellationToken cancellationToken)
        {
            var data = new CreateUserDTO
            {
                email = credentials.Email,
                password = credentials.Password,
                vid = id.Vid,
                // An empty coupon is left null so that the serializer drops it from the body.
                coupon = string.IsNullOrEmpty(credentials.Coupon) ? null : credentials.Coupon
            };

            // Sign-up returns an access token directly, so no log-in has to follow.
            var response = await _client.SendUsersAsync(_platform.Id, GetPlatformDTO(), data, cancellationToken).ConfigureAwait(false);

            return new IdData { Vid = id.Vid, Token = response.data.access_token };
        }

        /// <summary>
        /// The API has no separate OAuth sign-up: the token calls carry the coupon and accepted
        /// terms.
        /// </summary>
        public Task<IdData> SignUpFacebookAsync(IdData id, OauthData credentials, CancellationToken cancellationToken) =>
            LogInFacebookAsync(id, credentials, cancellationToken);

        /// <summary>
        /// A Google sign-up is the same call as a Google log-in.
        /// </summary>
        public Task<IdData> SignUpGoogleAsync(IdData id, OauthData credentials, CancellationToken cancellationToken) =>
            LogInGoogleAsync(id, credentials, cancellationToken);

        public async Task ReportPasswordResetRequestAsync(string email, CancellationToken cancellationToken)
        {
            // No IdData is taken, so a reset can be asked for while signed out.
            await _client.SendPasswordResetRequestAsync(new RequestResetPasswordDTO { email = email }, cancellationToken).ConfigureAwait(false);
        }

        public async Task ReportChangePasswordAsync(IdData id, ChangePasswordData passwords, CancellationToken cancellationToken)
        {
            var data = new ChangePasswordDTO { current_password = passwords.Current, new_password = passwords.New };

            // Only the token identifies the account; the vid is not sent.
            await _client.PutUsersPasswordsAsync(id.Token, data, cancellationToken).ConfigureAwait(false);
        }

        private OauthLoginUserDTO GetOauthDTO(IdData id, OauthData credentials)
        {
            // Code, Token and Id are all passed as given, and an empty coupon becomes null, as in
            // SignUpAsync.
            return new OauthLoginUserDTO
            {
                code = credentials.Code,
                access_token = credentials.Token,
                user_id = credentials.Id,
                vid = id.Vid,
                coupon = string.IsNullOrEmpty(credentials.Coupon) ? null : credentials.Coupon
            };
        }

        private PlatformDTO GetPlatformDTO()
        {
            // A new DTO is built for each request, reading the platform's values each time.
            return new PlatformDTO
            {
                platform = _platform.Name,
                manufacturer = _platform.Manufacturer,
                model = _platform.Model,
                os = _platform.Os,
                os_version = _platform.OsVersion
            };
        }
    }
}
