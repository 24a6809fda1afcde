using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Branerex.Common.Analytics;
using Branerex.Common.Loggers;
using Branerex.Core.FeatureFlags;
using Branerex.Enums;
using Branerex.Events.UI;
using Branerex.Utilities.ExternalLinks;
using Branerex.Validators;
using Branerex.ViewModels;
using Caliburn.Micro;
using Xunit;

namespace Branerex.Tests
{
    /// <summary>Each job of the WPF client, from the view-model the view calls to the stand-in and back.</summary>
    public class JobTests
    {
        private static readonly CancellationToken None = CancellationToken.None;

        [Fact]
        public async Task Log_in_completes_and_shows_the_account()
        {
            using (var c = new Client())
            {
                // Starts from a known account on a signed-out device, so the login below is the
                // only one in the test.
                var email = await c.SignedOutAsync();

                c.Login.Login(email, Client.Password, None);

                Assert.True(c.Messages.Wait<DisplayLoginCompleted>().Succeeded);
                Client.Until(() => c.DeviceStatus.Authorized && c.SettingsPage.Email == email && c.Login.Active);
                // A successful login leaves the error text empty, not null.
                Assert.Equal(string.Empty, c.Login.Error);
            }
        }

        [Fact]
        public async Task Log_in_with_a_wrong_password_shows_the_server_error()
        {
            using (var c = new Client())
            {
                var email = await c.SignedOutAsync();

                c.Login.Login(email, "wrong-password", None);

                // The form shows the server's error code as it is, and Active turns true again so
                // the user can retry.
                Client.Until(() => c.Login.Error == "not_valid_login_credentials" && c.Login.Active);
                // A failed login publishes no completion message at all.
                Assert.Empty(c.Messages.All.OfType<DisplayLoginCompleted>());
            }
        }

        /// <summary>Analytics that cannot reach its server.</summary>
        private class OfflineAnalytic : IAnalytic
        {
            public void Close() { }
            public void Init() { }
            /// <summary>
            /// These throw at the call itself, not in a returned task, so the view-model must
            /// survive a synchronous throw from analytics.
            /// </summary>
            public Task<bool> ReportEvent(string name) => throw new HttpRequestException("offline");
            public Task<bool> ReportEvent(string name, IDictionary<string, string> data) => throw new HttpRequestException("offline");
            public Task<bool> ReportEvent(string name, object data) => throw new HttpRequestException("offline");
            public Task<bool> ReportException(Exception exception, object data = null) => throw new HttpRequestException("offline");
        }

        [Fact]
        public async Task Log_in_that_fails_while_analytics_is_offline_enables_the_form_again()
        {
            using (var c = new Client())
            {
                var email = await c.SignedOutAsync();
                var features = IoC.Get<FeatureRepository>();
                // Built by hand so the offline analytic is injected; the feature repository fills
                // both feature parameters.
                var login = new LoginViewModel(IoC.Get<IEventAggregator>(), c.Service, new EmailValidator(), new PasswordValidator(),
                    new OfflineAnalytic(), IoC.Get<ILogger>(), features, features);
                // The server goes down after sign-up, so the login request below fails.
                c.Server.Dispose();

                login.Login(email, Client.Password, None);

                // With both the request and the analytics failing, the form must still show its
                // generic error and come back enabled.
                Client.Until(() => login.Error == "whoops" && login.Active);
            }
        }

        [Fact]
        public void Sign_up_with_a_coupon_credits_the_bonus()
        {
            using (var c = new Client())
            {
                c.Start();

                c.Signup.Signup("new@example.com", Client.Password, "WELCOME5", None);

                Assert.True(c.Messages.Wait<DisplaySignupCompleted>().Succeeded);
                // At least rather than exactly 5000, so other credits arriving in the same window
                // do not fail the test.
                Client.Until(() => c.WalletBranerex.Balance >= 5000m);
                // The stand-in's minimum payout, in credits as the balance.
                Assert.Equal(5000m, c.WalletBranerex.Limit);
                Assert.Equal("new@example.com", c.SettingsPage.Email);
            }
        }

        [Fact]
        public async Task Forgot_password_asks_for_a_reset_of_a_known_email_only()
        {
            using (var c = new Client())
            {
                var email = await c.SignUpAsync();

                c.Forgot.Reset("nobody@example.com", None);
                // An unknown address gives the server's resource_not_found, and the form is
                // enabled again before the known address is tried.
                Client.Until(() => c.Forgot.Error == "resource_not_found" && c.Forgot.Active);
                c.Forgot.Reset(email, None);

                Assert.True(c.Messages.Wait<DisplayForgotCompleted>().Succeeded);
            }
        }

        [Fact]
        public async Task Change_password_replaces_the_password()
        {
            using (var c = new Client())
            {
                await c.SignUpAsync();

                c.SettingsPage.ChangePassword(None);
                c.Messages.Wait<DisplayChangePassword>();
                c.ChangePassword.ChangePassword(Client.Password, "another-password", None);
                c.Messages.Wait<DisplayChangePasswordCompleted>();
                // Still gives the first password, which the change above has replaced, so the
                // server answers not_valid_current_password.
                c.ChangePassword.ChangePassword(Client.Password, "third-password", None);

                Client.Until(() => c.ChangePassword.Error == "not_valid_current_password" && c.ChangePassword.Active);
            }
        }

        [Fact]
        public async Task Log_out_signs_out_every_view()
        {
            using (var c = new Client())
            {
                await c.SignUpAsync();
                Client.Until(() => c.DeviceStatus.Authorized);
                // Clears the sign-up's messages, so the waits below match only what the logout
                // publishes, such as DisplaySettings with Authorized false.
                c.Messages.Clear();

                await c.SettingsPage.Logout(None);

                c.Messages.Wait<DisplaySettings>(m => !m.Authorized);
                c.Messages.Wait<DisplayAccount>(m => !m.Authorized);
                c.Messages.Wait<ConcealChangePassword>();
                c.Messages.Wait<SelectLoading>();
                Assert.False(c.DeviceStatus.Authorized);
                Assert.True(string.IsNullOrEmpty(c.Settings.Token));
                // The page comes back once the new device's terms arrive.
                Client.Until(() => c.SettingsPage.Enabled);
            }
        }

        [Fact]
        public void Accepting_the_terms_starts_sharing()
        {
            using (var c = new Client())
            {
                c.Start();

                c.Terms.Accept(None);

                c.Messages.Wait<SelectWelcome>();
                // The stub Proxy only records Start, so Started shows that the client asked the
                // engine to share.
                Client.Until(() => c.Shell.Sharing && c.Proxy.Started);
            }
        }

        [Fact]
        public async Task Accepting_an_updated_version_reports_that_version()
        {
            using (var c = new Client())
            {
                var email = await c.SignedOutAsync();
                // New terms are published while signed out, so the login below fetches version 4.
                c.Server.PublishTerms("4", "Terms of Service, version 4.");
                await c.Service.LogInAsync(email, Client.Password, None);
                Client.Until(() => c.Dashboard.Text.Contains("version 4") && c.Terms.CanAccept);
                // Cleared so the wait below sees only the SelectWelcome that follows this accept.
                c.Messages.Clear();

                c.Terms.Accept(None);

                // The server refuses any other version; the accepted update leads on from the terms.
                c.Messages.Wait<SelectWelcome>();
            }
        }

        [Fact]
        public async Task An_expired_session_keeps_the_expired_screen()
        {
            using (var c = new Client())
            {
                await c.SignUpAsync();
                Client.Until(() => c.DeviceStatus.Authorized);
                c.Settings.Token = "expired";

                c.Streaming.Toggle(None);

                c.Messages.Wait<SelectExpired>();
                Thread.Sleep(3000);
                // Three seconds later, the last screen message, counted as any type whose name
                // starts with Select, must still be SelectExpired.
                Assert.IsType<SelectExpired>(c.Messages.All.Last(m => m.GetType().Name.StartsWith("Select")));
            }
        }

        [Fact]
        public void Try_again_after_a_connection_error_refreshes_at_once()
        {
            using (var c = new Client())
            {
                c.Server.Dispose();
                c.Shell.Initialize();
                // Each of the start's attempts to register the device fails, 10 s apart.
                c.Messages.Wait<SelectConnectionError>(timeout: 60);

                // A new server on the same port without bad IPs; the second Initialize must reach
                // the terms within 10 s, sooner than the retry gap.
                using (var server = new ApiServer.Server(c.Port, 0, null))
                {
                    server.Start();
                    c.Shell.Initialize();

                    c.Messages.Wait<SelectTerms>(timeout: 10);
                }
            }
        }

        [Fact]
        public void A_network_the_service_refuses_shows_its_error_and_stops_sharing()
        {
            using (var c = new Client("127.0.0.1"))
            {
                c.Start();

                c.Terms.Accept(None);

                // Sharing is refused as unusable and the header notifies, while the proxy stays
                // stopped.
                Client.Until(() => c.Header.ErrorType == ErrorType.Unusable && c.Header.Notify);
                Assert.False(c.Proxy.Started);
            }
        }

        [Fact]
        public async Task Coupon_check_describes_a_valid_and_an_expired_coupon()
        {
            using (var c = new Client())
            {
                // CheckAsync is awaited, so Status and Description are set by the time it returns
                // and no wait is needed.
                await c.Coupon.CheckAsync("WELCOME5", None);
                Assert.Equal(CouponStatus.Success, c.Coupon.Status);
                Assert.Equal("$5", c.Coupon.Description);

                await c.Coupon.CheckAsync("OLD5", None);
                Assert.Equal(CouponStatus.Error, c.Coupon.Status);
                Assert.Equal("Coupon code is expired!", c.Coupon.Description);
            }
        }

        [Fact]
        public void Sharing_toggle_stops_and_restarts_the_engine()
        {
            using (var c = new Client())
            {
                c.Start();
                c.Terms.Accept(None);
                Client.Until(() => c.Proxy.Started);

                // The first toggle turns gathering off and stops the proxy; the second turns it
                // back on and restarts it.
                c.SettingsDevice.ToggleGathering(None);
                Client.Until(() => !c.SettingsDevice.GatheringAllowed && !c.Shell.Allowed && c.Header.Notify);
                Assert.False(c.Proxy.Started);

                c.SettingsDevice.ToggleGathering(None);
                Client.Until(() => c.SettingsDevice.GatheringAllowed && c.Proxy.Started);
            }
        }

        [Fact]
        public async Task Streaming_toggle_enables_content_delivery()
        {
            using (var c = new Client())
            {
                await c.SignUpAsync();
                Client.Until(() => c.Streaming.Eligible);

                c.Streaming.Toggle(None);

                Client.Until(() => c.Streaming.Enabled && c.Streaming.Idle);
                // Queued until the server counts the device as delivering, which a recent ping may already give.
                Assert.Contains(c.Streaming.Status, new[] { StreamingStatus.Queued, StreamingStatus.Active });
                // Once streaming is on, the header no longer promotes it.
                Assert.False(c.Header.Promote);
            }
        }

        [Fact]
        public void Dashboard_goes_from_loading_through_terms_and_welcome_to_the_device()
        {
            using (var c = new Client())
            {
                c.Start();
                c.Terms.Accept(None);
                c.Messages.Wait<SelectWelcome>();

                c.Welcome.Complete();

                Client.Until(() => c.Shell.Loaded && c.DeviceStatus.Loaded);
                var screens = c.Messages.All.Where(m => m.GetType().Name.StartsWith("Select")).Select(m => m.GetType()).Distinct();
                // Distinct keeps the order in which each screen type first appears, so this checks
                // that order: Loading, Terms, Welcome, Device.
                Assert.Equal(new[] { typeof(SelectLoading), typeof(SelectTerms), typeof(SelectWelcome), typeof(SelectDevice) }, screens);
                Assert.True(c.Settings.Verified);
                c.Messages.Wait<DisplayWindow>();
            }
        }

        [Fact]
        public async Task Credits_and_history_show_the_device_earnings()
        {
            using (var c = new Client())
            {
                await c.SignUpAsync();

                // A new device is credited on registration, today.
                Client.Until(() => c.DeviceCredits.Total >= 100m && c.DeviceCredits.Today >= 100m && c.Shell.Amount == c.DeviceCredits.Today);
                // All credit is earned today, so the week and month totals equal today's.
                Assert.Equal(c.DeviceCredits.Today, c.DeviceCredits.Week);
                Assert.Equal(c.DeviceCredits.Today, c.DeviceCredits.Month);
                // The history holds 30 entries.
                Assert.Equal(30, c.DeviceCredits.Data.Count);
            }
        }

        [Fact]
        public async Task Wallet_follows_the_account_earning()
        {
            using (var c = new Client())
            {
                await c.SignUpAsync();

                Client.Until(() => c.Wallets.Wallet == WalletStatus.Branerex);
            }
            using (var c = new Client())
            {
                await c.SignUpAsync(email: Client.SydevikEmail);

                Client.Until(() => c.Wallets.Wallet == WalletStatus.Sydevik);
            }
        }

        [Fact]
        public async Task Settings_links_give_the_page_of_each_slug()
        {
            using (var c = new Client())
            {
                // The first fetch can end before the link manager subscribes; the next one, as the timer
                // runs it, reaches it.
                await IoC.Get<IFeatureRepository>().UpdateAsync(None);

                // The served address, not the built-in one.
                Assert.Equal("https://www.vendor.example/legal/privacy-policy/", c.SettingsPage.GetUrl(ExternalLinkSlug.PrivacyPolicy));
                // An unknown slug gives an empty string.
                Assert.Equal(string.Empty, c.SettingsPage.GetUrl("no_such_link"));
            }
        }

        [Fact]
        public void Theme_toggle_is_kept_and_reaches_every_view()
        {
            using (var c = new Client())
            {
                c.SettingsDevice.ToggleTheme();

                // One toggle from the default theme gives Dark, which is then both saved in the
                // settings and published to every view.
                Assert.Equal(ThemeType.Dark, c.Settings.Theme);
                Assert.Equal(ThemeType.Dark, c.Messages.Wait<ApplyTheme>(m => m.Theme == ThemeType.Dark).Theme);
                Assert.Equal(ThemeType.Dark, c.Header.Theme);
                Assert.Equal(ThemeType.Dark, c.SettingsPage.Theme);
                Assert.Equal(ThemeType.Dark, c.DeviceCredits.Theme);
                Assert.True(c.Terms.DarkMode);
            }
        }
    }
}
