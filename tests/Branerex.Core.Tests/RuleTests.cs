/*
 * Checks rules of the core that the client jobs rest on. One theory feeds NetClient a canned reply
 * through a handler that answers every request the same way, and checks which exception type comes
 * out. Other tests check that Analytic accepts an event whose only value is null, that UriEnricher
 * hashes ids differing only in non-ASCII letters differently, and that RandomTimer's ticks keep
 * its minimum spacing and stop after StopAsync. The static constructor runs before the first test,
 * so NetClient always finds an entry assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Branerex.Common.Analytics;
using Branerex.Common.Host;
using Branerex.Common.Loggers;
using Branerex.Common.Serializers;
using Branerex.Common.Timers;
using Branerex.Core.Exceptions;
using Branerex.Core.Providers.Net;
using Branerex.Proxies;
using Xunit;

namespace Branerex.Core.Tests
{
    /// <summary>
    /// The rules the jobs rest on: how NetClient maps replies to exceptions, the refresh timer, the analytics
    /// reports and the hashed user id of the links.
    /// </summary>
    public class RuleTests
    {
        static RuleTests()
        {
            // NetClient reads the program's version from the entry assembly, which xunit's domain has not got:
            // running this assembly's empty Main sets it, as starting the program does.
            if (Assembly.GetEntryAssembly() == null)
                AppDomain.CurrentDomain.ExecuteAssembly(typeof(RuleTests).Assembly.Location);
        }

        static void Main() { }

        /// <summary>Answers every request with one reply, or fails to send when status is 0.</summary>
        private class Reply : HttpMessageHandler
        {
            private readonly int _status;
            private readonly string _body;

            public Reply(int status, string body)
            {
                _status = status;
                _body = body;
            }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // Status 0 stands for a failed send: the call throws HttpRequestException instead
                // of giving a response, and the theory expects NetClient to turn that into
                // RequestException.
                if (_status == 0)
                    throw new HttpRequestException("refused");
                // The body is passed as it is, so NetClient's parsing sees JSON or HTML exactly as
                // listed in the theory's data.
                return Task.FromResult(new HttpResponseMessage((HttpStatusCode)_status) { Content = new StringContent(_body) });
            }
        }

        /// <summary>
        /// Each row pairs a reply with the exception it must give. A 403 whose title is
        /// network_overused gives OverusedException, and a 422 with another title gives the general
        /// ApiException. An HTML body gives ResponseException on a 404, but DeserializeException on
        /// a 200, where the success body cannot be read.
        /// </summary>
        [Theory]
        [InlineData(0, "", typeof(RequestException))]
        [InlineData(429, "", typeof(RateLimitException))]
        [InlineData(503, "", typeof(MaintenanceException))]
        [InlineData(500, "", typeof(ResponseException))]
        [InlineData(403, "{\"type\":403,\"title\":\"network_overused\",\"details\":\"d\"}", typeof(OverusedException))]
        [InlineData(422, "{\"type\":422,\"title\":\"coupon_expired\",\"details\":\"d\"}", typeof(ApiException))]
        [InlineData(404, "<html>not found</html>", typeof(ResponseException))]
        [InlineData(200, "<html>ok</html>", typeof(DeserializeException))]
        public async Task NetClient_maps_each_reply_to_its_exception(int status, string body, Type expected)
        {
            var client = new NetClient(new HttpClient(new Reply(status, body)), new ProcessEnvironment(), new JsonSerializer());

            var e = await Assert.ThrowsAnyAsync<Exception>(() => client.SendCouponsCodeAsync("WELCOME5", CancellationToken.None));

            // ThrowsAnyAsync accepts any exception; this exact type check is what fails if, say,
            // ApiException comes where OverusedException is expected.
            Assert.IsType(expected, e);
        }

        [Fact]
        public async Task Analytic_reports_an_event_with_a_null_value()
        {
            using (var analytic = new Analytic(new Logger(new ProcessEnvironment()), new Proxy()))
            {
                // The anonymous object's only property is null; the report must still succeed
                // (true) rather than throw.
                Assert.True(await analytic.ReportEvent("Coupon", new { Code = (string)null }));
            }
        }

        [Fact]
        public void UriEnricher_gives_ids_that_differ_outside_ASCII_different_hashes()
        {
            // Both dependencies are null, so only the hashing is exercised.
            var enricher = new UriEnricher(null, null);

            // U+00E9 and U+00E8 differ only outside ASCII; hashing that reduced both to the same
            // byte would make these two addresses equal.
            Assert.NotEqual(enricher.EnrichUriWithHashedId("https://kit.example/", "Jos\u00e9"),
                enricher.EnrichUriWithHashedId("https://kit.example/", "Jos\u00e8"));
        }

        [Fact]
        public async Task RandomTimer_repeats_no_sooner_than_its_minimum_until_stopped()
        {
            var ticks = new List<long>();
            var clock = Stopwatch.StartNew();
            // The callback may run on the timer's thread, so the list is only touched under its
            // lock.
            var timer = new RandomTimer(TimeSpan.FromMilliseconds(150), TimeSpan.FromMilliseconds(250), ct =>
            {
                lock (ticks)
                    ticks.Add(clock.ElapsedMilliseconds);
                return Task.CompletedTask;
            });

            timer.Start();
            // Polls every 50 ms, up to 200 times (about 10 s), until three ticks are in.
            for (var i = 0; i < 200 && ticks.Count < 3; i++)
                await Task.Delay(50);
            await timer.StopAsync(CancellationToken.None);
            // The count is taken after StopAsync; the 400 ms wait below is longer than the 250 ms
            // maximum, so a tick still due would show up in it.
            var count = ticks.Count;
            await Task.Delay(400);

            Assert.Equal(count, ticks.Count);
            Assert.True(count >= 3, $"{count} ticks in 10 s");
            // Each gap between neighbouring ticks must be at least 140 ms, 10 ms under the minimum
            // as slack; ticks at 160, 330 and 490 ms give gaps of 170 and 160.
            Assert.All(ticks.Zip(ticks.Skip(1), (a, b) => b - a), gap => Assert.True(gap >= 140, $"gap of {gap} ms"));
        }
    }
}
