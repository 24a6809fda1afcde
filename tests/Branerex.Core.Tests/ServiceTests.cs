using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Branerex.Core.Exceptions;
using Xunit;

namespace Branerex.Core.Tests
{
    /// <summary>Each job of IService, from the call to the stand-in and back to what its subscribers read.</summary>
    public class ServiceTests
    {
        private static readonly CancellationToken None = CancellationToken.None;

        [Fact]
        public async Task Start_registers_the_device_and_shows_the_terms()
        {
            using (var s = new Stack())
            {
                var terms = await s.StartAsync();

                await s.Identified.Wait(m => m.Generated);
                Assert.False((await s.Auth.Wait(m => true)).Authorized);
                Assert.Equal(s.Settings.Vid, terms.Vid);
                Assert.False(terms.Update);
                Assert.StartsWith("Terms of Service", terms.Text);
            }
        }

        [Fact]
        public async Task Accepting_the_terms_pings_and_starts_the_engine()
        {
            using (var s = new Stack())
            {
                await s.AcceptAsync();

                await s.TermsAccepted.Wait(m => m.Accepted);
                await s.Errors.Wait(m => m.Error == null);
                await s.Workers.Wait(m => m.Started);
                Assert.True(s.Proxy.Started);
                Assert.Equal(s.Settings.Vid, s.Proxy.Vid);
            }
        }

        [Fact]
        public async Task Log_in_authorizes_and_loads_the_account()
        {
            using (var s = new Stack())
            {
                var email = await s.SignUpAsync(null);
                s.TermsText.Clear();
                await s.Service.LogOutAsync(None);
                // The refresh that logging out starts ends with the terms shown to the new anonymous device; a
                // login while it runs would bind its vid to the account under its feet.
                await s.TermsText.Wait(m => m.Vid == s.Settings.Vid);
                s.Auth.Clear();
                s.UserInfo.Clear();

                await s.Service.LogInAsync(email, Stack.Password, None);

                await s.Auth.Wait(m => m.Authorized);
                await s.UserInfo.Wait(m => m.Email == email && m.Id != null);
                Assert.False(string.IsNullOrEmpty(s.Settings.Token));
            }
        }

        [Fact]
        public async Task A_wrong_password_gives_the_server_title()
        {
            using (var s = new Stack())
            {
                var email = await s.SignUpAsync(null);
                await s.Service.LogOutAsync(None);

                var e = await Assert.ThrowsAsync<ApiException>(() => s.Service.LogInAsync(email, "wrong-password", None));
                Assert.Equal("not_valid_login_credentials", e.Title);
            }
        }

        [Fact]
        public async Task Sign_up_with_a_coupon_counts_its_bonus()
        {
            using (var s = new Stack())
            {
                await s.SignUpAsync("WELCOME5");

                await s.Auth.Wait(m => m.Authorized);
                var user = (await s.Credits.Wait(m => m.User != null)).User.Value;
                Assert.True(user.Earned.Value.Amount >= 5000m);
                Assert.True(user.Total.Amount >= 5000m);
            }
        }

        [Fact]
        public async Task Log_out_stops_the_engine_and_takes_a_new_vid()
        {
            using (var s = new Stack())
            {
                await s.SignUpAsync(null);
                await s.Workers.Wait(m => m.Started);
                var vid = s.Settings.Vid;
                s.Auth.Clear();
                s.Identified.Clear();

                await s.Service.LogOutAsync(None);

                Assert.False((await s.Auth.Wait(m => true)).External);
                Assert.False(s.Proxy.Started);
                await s.Identified.Wait(m => m.Generated);
                Assert.NotEqual(vid, s.Settings.Vid);
                Assert.True(string.IsNullOrEmpty(s.Settings.Token));
            }
        }

        [Fact]
        public async Task An_expired_token_logs_out_and_the_device_carries_on()
        {
            using (var s = new Stack())
            {
                await s.SignUpAsync(null);
                var vid = s.Settings.Vid;
                s.Settings.Token = "expired";
                s.Identified.Clear();

                // The call, or a refresh or ping running at the same time, meets the expired token first.
                await Record.ExceptionAsync(() => s.Service.SetStreamingStatusAsync(true, None));

                await s.Auth.Wait(m => !m.Authorized && m.External);
                await s.Identified.Wait(m => m.Generated);
                Assert.NotEqual(vid, s.Settings.Vid);
            }
        }

        [Fact]
        public async Task Coupon_check_gives_its_type_and_expiry()
        {
            using (var s = new Stack())
            {
                var coupon = await s.Service.CheckCouponAsync("old5", None);

                Assert.Equal("OLD5", coupon.Code);
                Assert.Equal("bonus_amount_5", coupon.Type);
                Assert.True(coupon.Expired);
            }
        }

        [Fact]
        public async Task Password_reset_is_asked_for_a_known_email()
        {
            using (var s = new Stack())
            {
                var email = await s.SignUpAsync(null);

                await s.Service.ResetPasswordAsync(email, None);
                var e = await Assert.ThrowsAsync<ApiException>(() => s.Service.ResetPasswordAsync("nobody@example.com", None));
                Assert.Equal("resource_not_found", e.Title);
            }
        }

        [Fact]
        public async Task Password_change_replaces_the_password()
        {
            using (var s = new Stack())
            {
                await s.SignUpAsync(null);

                await s.Service.ChangePasswordAsync(Stack.Password, "another-password", None);
                var e = await Assert.ThrowsAsync<ApiException>(() => s.Service.ChangePasswordAsync(Stack.Password, "third-password", None));
                Assert.Equal("not_valid_current_password", e.Title);
            }
        }

        [Fact]
        public async Task Streaming_toggle_is_reported_and_published()
        {
            using (var s = new Stack())
            {
                await s.SignUpAsync(null);

                await s.Service.SetStreamingStatusAsync(true, None);

                await s.Streamings.Wait(m => m.Enabled && m.Reported);
                Assert.True((await s.Provider.RequestStreamingStatusAsync(s.Id, None)).Enabled);
            }
        }

        [Fact]
        public async Task Sharing_toggle_stops_and_restarts_the_engine()
        {
            using (var s = new Stack())
            {
                await s.AcceptAsync();
                await s.Workers.Wait(m => m.Started);

                await s.Service.SetWorkerStatusAsync(false, None);
                await s.Workers.Wait(m => !m.Allowed && !m.Started);
                Assert.False(s.Proxy.Started);
                Assert.False(s.Settings.Allowed);

                await s.Service.SetWorkerStatusAsync(true, None);
                await s.Workers.Wait(m => m.Allowed && m.Started);
                Assert.True(s.Proxy.Started);
            }
        }

        [Fact]
        public async Task Refresh_publishes_the_account_credits_and_history()
        {
            using (var s = new Stack())
            {
                var email = await s.SignUpAsync(null);

                var info = await s.UserInfo.Wait(m => m.Id != null);
                Assert.Equal(email, info.Email);
                Assert.True(info.Earning);
                var credits = await s.Credits.Wait(m => m.User != null);
                Assert.True(credits.Device.Item1.Realtime.Amount >= 100m);
                Assert.Equal(5000m, credits.User.Value.Payout.Amount);
                var history = (await s.History.Wait(m => m.Device != null)).Device;
                Assert.Equal(30, history.Count);
                Assert.Equal(DateTime.UtcNow.Date, history.Last().Date);
                Assert.True(history.Last().Credits >= 100m);
            }
        }

        [Fact]
        public async Task A_ping_from_an_unusable_address_keeps_the_engine_stopped()
        {
            using (var s = new Stack(0, "127.0.0.1"))
            {
                await s.AcceptAsync();

                await s.Errors.Wait(m => m.Error is UnusableException);
                Assert.False(s.Proxy.Started);
            }
        }
    }
}
