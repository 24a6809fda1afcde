/*
 * Drives each tray client job through MainPresenter, User, Client and NetClient against an
 * in-process API server that is started per test instance. Compose builds the chain and wires the
 * User events into the presenter. It also logs the presenter's events into _events, so each test
 * can assert on both the order of events and the view model state. The private constructor builds
 * a second fixture whose server has a network limit or a list of blocked addresses, for the
 * failure tests.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using ApiServer;
using Branerex.Exceptions;
using Branerex.Model;
using Branerex.Model.Data;
using Branerex.Model.Net;
using Branerex.Model.Platforms;
using Branerex.Model.Serialization;
using Branerex.Model.Storages;
using Branerex.Model.Workers;
using Branerex.Presenters;
using Branerex.ViewModels;
using Branerex.Views.Events;
using Xunit;

namespace Branerex.Tray.Tests
{
    // Each job through MainPresenter, User, Client and NetClient, joined as Program.Compose joins them
    // (the form aside), against the API stand-in on a free loopback port.
    public class JobTests : IDisposable
    {
        private static readonly CancellationToken None = CancellationToken.None;

        private readonly Server _server;
        private readonly MainViewModel _viewModel = new MainViewModel();
        private readonly SettingsStorage _storage = new SettingsStorage();
        private readonly Client _client;
        private readonly MainPresenter _presenter;
        /// <summary>
        /// Each presenter event appends its name and a space, so a whole run reads like "in credits
        /// ".
        /// </summary>
        private string _events = "";

        /// <summary>
        /// xUnit calls this constructor for each test, so every test gets a fresh server, view
        /// model and storage.
        /// </summary>
        public JobTests() : this(0, new string[0]) { }

        private JobTests(int networkLimit, string[] badIps)
        {
            // The server is started before Compose, which reads _server.BaseUri.
            _server = new Server(0, networkLimit, badIps);
            _server.Start();
            (_client, _presenter) = Compose();
        }

        private (Client, MainPresenter) Compose()
        {
            var httpClient = new HttpClient();
            var netClient = new NetClient(httpClient, new JsonSerializer());
            // HttpClient lets BaseAddress change only until its first request, so it is set here,
            // before anything is sent.
            httpClient.BaseAddress = new Uri(_server.BaseUri);
            var client = new Client(netClient, new Platform());
            // What logout resets: the stored id and the one-time streaming notice.
            _storage.Id = new IdData();
            _storage.NotifyStreaming = true;
            var user = new User(client, _storage, new Worker());
            var presenter = new MainPresenter(user, _viewModel);

            // Without these subscriptions the view model would never hear of User changes, and the
            // Registered, credits and streaming asserts would fail.
            user.AuthorizationChanged += presenter.AuthorizationChangedEventHandler;
            user.CreditsChanged += presenter.CreditsChangedEventHandler;
            user.StreamingPermissionChanged += presenter.StreamingPermissionChangedEventHandler;
            user.StreamingStateChanged += presenter.StreamingStateChangedEventHandler;
            user.StreamingStatusChanged += presenter.StreamingStatusChangedEventHandler;
            user.UserInfoChanged += presenter.UserInfoChangedEventHandler;

            presenter.LoggedIn += (s, e) => _events += "in ";
            presenter.LoggedOut += (s, e) => _events += "out ";
            presenter.PingReceived += (s, e) => _events += "ping ";
            presenter.NotifyingCredits += (s, e) => _events += "credits ";
            presenter.NotifyingStreaming += (s, e) => _events += "prompt ";
            return (client, presenter);
        }

        public void Dispose() => _server.Dispose();

        /// <summary>
        /// Eight hex characters of a new Guid give a distinct address on each call.
        /// </summary>
        private static string NewEmail() => Guid.NewGuid().ToString("N").Substring(0, 8) + "@mail.example";

        [Fact]
        public async Task StartRegistersTheDevice()
        {
            // With no account, start raises only LoggedOut, yet a device Vid is still stored.
            await _presenter.InitAsync(None);

            Assert.Equal("out ", _events);
            Assert.False(_viewModel.Registered);
            Assert.NotEmpty(_storage.Id.Vid);
        }

        [Fact]
        public async Task LogInChecksThePassword()
        {
            var email = NewEmail();
            await _presenter.SignUpAsync(email, "password1", "", None);
            // Logging out first makes the later log-ins go through the credential check rather
            // than reuse the session.
            await _presenter.LogOutAsync(None);

            var error = await Assert.ThrowsAsync<BranerexApiException>(() => _presenter.LogInAsync(email, "wrong-password", None));
            // The API's error code arrives in Title.
            Assert.Equal("not_valid_login_credentials", error.Title);

            await _presenter.LogInAsync(email, "password1", None);
            Assert.True(_viewModel.Registered);
            Assert.Equal(email, _viewModel.UserEmail);
            Assert.NotEmpty(_storage.Id.Token);
        }

        [Theory]
        [InlineData("", 0)]
        [InlineData("WELCOME5", 5000)]
        public async Task SignUpLogsInAndCountsTheGiftCode(string coupon, decimal total)
        {
            var email = NewEmail();
            await _presenter.SignUpAsync(email, "password1", coupon, None);
            await _presenter.RefreshAsync(None);

            // "in" comes from sign-up and "credits" from the refresh; the second case differs only
            // in the coupon.
            Assert.Equal("in credits ", _events);
            Assert.True(_viewModel.Registered);
            Assert.Equal(email, _viewModel.UserEmail);
            // Both cases show 100 credits today; only the total changes with the coupon.
            Assert.Equal(100, _viewModel.TodayCredits);
            Assert.Equal(total, _viewModel.TotalCredits);
        }

        [Theory]
        [InlineData("welcome5", false)]
        [InlineData("OLD5", true)]
        public async Task GiftCodeCheckTellsExpiry(string code, bool expired)
        {
            CouponVerifiedEventArgs verified = null;
            _presenter.CouponVerified += (s, e) => verified = e;

            await _presenter.CheckCouponAsync(code, None);

            // The code comes back upper-cased, so "welcome5" is reported as "WELCOME5".
            Assert.Equal(code.ToUpperInvariant(), verified.Code);
            Assert.Equal(expired, verified.Expired);
            Assert.Equal("bonus_amount_5", verified.Type);
        }

        [Fact]
        public async Task LogOutForgetsTheAccount()
        {
            await _presenter.SignUpAsync(NewEmail(), "password1", "WELCOME5", None);
            await _presenter.SetStreamingStatusAsync(true, None);
            await _presenter.RefreshAsync(None);

            await _presenter.LogOutAsync(None);

            Assert.False(_viewModel.Registered);
            Assert.Equal("", _viewModel.UserEmail);
            Assert.Equal(0, _viewModel.TotalCredits);
            Assert.False(_viewModel.StreamingEnabled);
            // Log-out clears the stored token, not just the view model.
            Assert.Null(_storage.Id.Token);
        }

        [Fact]
        public async Task ContentDeliveryToggles()
        {
            await _presenter.SignUpAsync(NewEmail(), "password1", "", None);

            await _presenter.SetStreamingStatusAsync(true, None);
            Assert.True(_viewModel.StreamingEnabled);
            // Reading the status through _client confirms the server's state, not only the view
            // model's copy.
            Assert.True((await _client.RequestStreamingStatusAsync(_storage.Id, None)).Enabled);

            await _presenter.SetStreamingStatusAsync(false, None);
            Assert.False(_viewModel.StreamingEnabled);
            Assert.False((await _client.RequestStreamingStatusAsync(_storage.Id, None)).Enabled);
        }

        [Fact]
        public async Task RefreshShowsCreditsTrafficAndStreaming()
        {
            await _presenter.SignUpAsync(NewEmail(), "password1", "", None);
            await _presenter.SetStreamingStatusAsync(true, None);
            await _presenter.PingAsync(None);
            // Sleeping past a second between pings lets at least a second of streaming count
            // (TodayStreaming >= 1).
            Thread.Sleep(1100);
            await _presenter.PingAsync(None);

            await _presenter.RefreshAsync(None);

            // Two pings gather 1 MiB and 1 credit each; streaming between them earns a credit a minute.
            var streamed = Math.Round(_viewModel.TodayStreaming / 60m, 2);
            // "prompt" fires when streaming is first enabled, because Compose set NotifyStreaming
            // to true.
            Assert.Equal("in prompt ping ping credits ", _events);
            // For example, if TodayStreaming is 1, then 1/60 rounds to 0.02, giving 102.02 today
            // and 2.02 in total.
            Assert.Equal(102 + streamed, _viewModel.TodayCredits);
            Assert.Equal(2 + streamed, _viewModel.TotalCredits);
            Assert.Equal(2 * 1048576, _viewModel.TodayGathering);
            Assert.True(_viewModel.TodayStreaming >= 1);
            Assert.True(_viewModel.StreamingEligible);
            Assert.True(_viewModel.StreamingActive);
        }

        [Fact]
        public async Task PingOnAnOverusedNetworkFails()
        {
            // This server has a network limit of 1 and blocks no addresses.
            using (var test = new JobTests(1, new string[0]))
            {
                await test._presenter.PingAsync(None);
                // The second chain's event handlers also capture test, so any event it raised
                // would land in test._events.
                var (_, second) = test.Compose();

                await Assert.ThrowsAsync<BranerexOverusedException>(() => second.PingAsync(None));
                // Only the first ping is logged, so the refused ping raised no event.
                Assert.Equal("ping ", test._events);
            }
        }

        /// <summary>Answers every request as a gateway that failed, with the body given.</summary>
        private class Gateway : HttpMessageHandler
        {
            /// <summary>
            /// This is the body returned on every 502 response.
            /// </summary>
            private readonly string _body;

            public Gateway(string body) => _body = body;

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken) =>
                Task.FromResult(new HttpResponseMessage(System.Net.HttpStatusCode.BadGateway) { Content = new StringContent(_body) });
        }

        [Theory]
        [InlineData("")]
        [InlineData("<html>502 Bad Gateway</html>")]
        public async Task AnErrorWithoutAJsonBodyIsAnApiError(string body)
        {
            // The handler replaces the network, so the NetClient is tested alone, with no server.
            var netClient = new NetClient(new HttpClient(new Gateway(body)), new JsonSerializer());

            var error = await Assert.ThrowsAsync<BranerexApiException>(() => netClient.SendCouponsCodeAsync("WELCOME5", None));

            // A body that cannot be read as JSON still becomes an API exception, and Type carries
            // the 502 status code.
            Assert.Equal(502, error.Type);
        }

        [Fact]
        public async Task PingOnAnUnusableNetworkFails()
        {
            // The blocked list holds the loopback address that the client connects from.
            using (var test = new JobTests(0, new[] { "127.0.0.1" }))
            {
                await Assert.ThrowsAsync<BranerexUnusableException>(() => test._presenter.PingAsync(None));
                // A ping on a blocked network raises no event at all.
                Assert.Equal("", test._events);
            }
        }
    }
}
