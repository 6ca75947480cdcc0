/*
 * Tests for HttpService and HttpThrottler against a local loopback server. They cover where each
 * method places its payload, the byte and stream readers, status and failure reporting, timeouts,
 * disposal, and limits on requests in flight. Failures come back in the response's Exception, with
 * a null StatusCode, instead of being thrown, so the tests await each call and inspect the result.
 * Service builds a service from a factory that makes a plain HttpClient, with a default throttler
 * unless one is passed in.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Core.Http;
using Xunit;
using HttpMethod = Core.Http.HttpMethod;
using Core.Example;

namespace CoreTests
{
    public class HttpServiceTests
    {
        private static HttpService Service(HttpThrottler throttler = null) => new HttpService(() => new HttpClient(), throttler ?? new HttpThrottler());

        /// <summary>
        /// The expected echo is the method, the query string and the body, separated by spaces,
        /// with the space in Ann B encoded as %20. A WebForms payload goes in the body and leaves
        /// the query empty, hence the two spaces.
        /// </summary>
        [Theory]
        [InlineData(HttpMethod.Get, RequestPlacement.QueryString, "GET ?id=7&name=Ann%20B")]
        [InlineData(HttpMethod.Post, RequestPlacement.WebForms, "POST  id=7&name=Ann%20B")]
        [InlineData(HttpMethod.Put, RequestPlacement.QueryString, "PUT ?id=7&name=Ann%20B")]
        public async Task SendsEachMethodWithItsPayloadPlaced(HttpMethod method, RequestPlacement placement, string echo)
        {
            using var server = new LoopbackServer();
            var response = await Service().GetStringResponse(method, server.Url + "echo", new { id = 7, name = "Ann B" }, placement);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(echo, response.Result);
            Assert.Null(response.Exception);
        }

        [Fact]
        public async Task ByteAndStreamReadersReturnTheWholeBody()
        {
            using var server = new LoopbackServer();
            var http = Service();
            // A string body with the JSON media type is sent unchanged, and the bytes read back
            // are decoded as UTF-8.
            var bytes = await http.GetByteArrayResponse(new HttpRequest(HttpMethod.Put, server.Url + "echo", "{\"a\":1}", RequestPlacement.Body, MediaTypes.Json));
            Assert.Equal("PUT  {\"a\":1}", System.Text.Encoding.UTF8.GetString(bytes.Result));
            // A byte array payload is sent as the body, and the bytes 65 and 66 echo back as the
            // text AB.
            var stream = await http.GetStreamResponse(HttpMethod.Post, server.Url + "echo", new byte[] { 65, 66 });
            Assert.Equal("POST  AB", new StreamReader(stream.Result).ReadToEnd());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public async Task NonSuccessStatusIsReportedAndItsBodyKeptOnlyWhenAsked(bool ensureSuccess)
        {
            using var server = new LoopbackServer();
            // Both cases report the 500 status. With the flag on, the body is dropped and an
            // HttpRequestException is set; with it off, the body GET is kept and no
            // HttpRequestException is set.
            var request = new HttpRequest(HttpMethod.Get, server.Url + "fail") { EnsureResponseHasSuccessStatusCode = ensureSuccess };
            var response = await Service().GetStringResponse(request);
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Equal(ensureSuccess ? null : "GET", response.Result);
            Assert.Equal(ensureSuccess, response.Exception is HttpRequestException);
        }

        [Fact]
        public async Task SendFailuresAndTimeoutsComeBackWithTheirException()
        {
            string closedUrl;
            // The disposed server leaves a URL with nothing listening, so the request fails before
            // any status arrives.
            using (var closed = new LoopbackServer())
            {
                closedUrl = closed.Url;
            }
            var refused = await Service().GetStringResponse(HttpMethod.Get, closedUrl);
            Assert.IsType<HttpRequestException>(refused.Exception);
            Assert.Null(refused.StatusCode);

            using var server = new LoopbackServer();
            // The hold endpoint does not answer until it is released, so the 200 ms client timeout
            // ends the call with an OperationCanceledException. The 150 ms floor leaves slack for
            // timer precision.
            var timedOut = await Service().GetStringResponse(HttpMethod.Get, server.Url + "hold", configureClient: c => c.Timeout = TimeSpan.FromMilliseconds(200));
            Assert.IsAssignableFrom<OperationCanceledException>(timedOut.Exception);
            Assert.Null(timedOut.StatusCode);
            Assert.True(timedOut.ResponseTimeMs >= 150);
        }

        [Fact]
        public void SettingsTimeoutDefaultsToAMinuteAndIsRaisedToTenSeconds()
        {
            // The default is 60 seconds, and any value under ten seconds is raised to ten: 3 s
            // reads back as 10 s.
            Assert.Equal(TimeSpan.FromSeconds(60), new HttpSettings().HttpTimeout);
            Assert.Equal(TimeSpan.FromSeconds(10), new HttpSettings { HttpTimeout = TimeSpan.FromSeconds(3) }.HttpTimeout);
        }

        [Fact]
        public async Task DisposeEndsRequestsInFlightAndLaterOnes()
        {
            using var server = new LoopbackServer();
            var http = Service();
            // The request starts without being awaited, and waiting on Arrived makes Dispose
            // happen only after the server is holding it.
            var inFlight = http.GetStringResponse(HttpMethod.Get, server.Url + "hold");
            await server.Arrived.WaitAsync();
            http.Dispose();
            Assert.IsAssignableFrom<OperationCanceledException>((await inFlight).Exception);
            // A request made after Dispose is expected to end with no exception and no status, and
            // the server is never expected to see more than one request at a time.
            var later = await http.GetStringResponse(HttpMethod.Get, server.Url + "echo");
            Assert.Null(later.Exception);
            Assert.Null(later.StatusCode);
            Assert.Equal(1, server.MaxInFlight);
        }

        [Theory]
        [InlineData(true, 2)]
        [InlineData(false, 4)]
        public async Task ThrottlerLimitsRequestsInFlightOnlyWhenEnabled(bool enabled, int expectedAtOnce)
        {
            using var server = new LoopbackServer();
            // Enabled with a limit of two, only two of the four held requests may reach the server
            // at once; disabled, all four do. The loop waits for that many arrivals before
            // RequestsOnAir is checked. Release then lets every held request finish, and the count
            // drops back to zero.
            var throttler = new HttpThrottler(enabled, 2);
            var http = Service(throttler);
            var all = Enumerable.Range(0, 4).Select(_ => http.GetStringResponse(HttpMethod.Get, server.Url + "hold")).ToArray();
            for (var i = 0; i < expectedAtOnce; i++)
                await server.Arrived.WaitAsync();
            Assert.Equal(expectedAtOnce, throttler.RequestsOnAir);
            server.Release();
            await Task.WhenAll(all);
            Assert.Equal(expectedAtOnce, server.MaxInFlight);
            Assert.Equal(0, throttler.RequestsOnAir);
            Assert.All(all, t => Assert.Equal(HttpStatusCode.OK, t.Result.StatusCode));
        }

        [Fact]
        public async Task CancelledWaitForAFullThrottlerTakesNoSlot()
        {
            var throttler = new HttpThrottler(true, 1);
            // The only slot is taken and kept, so the next acquire has to wait.
            var held = await throttler.AcquireRequestLock();
            using var cts = new CancellationTokenSource();
            var waiting = throttler.AcquireRequestLock(cts.Token);
            cts.Cancel();
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => waiting);
            // The cancelled wait throws and takes no slot, so the count stays at one. After the
            // held lock is disposed, a fresh acquire gets a slot and gives it back, leaving zero.
            Assert.Equal(1, throttler.RequestsOnAir);
            held.Dispose();
            (await throttler.AcquireRequestLock()).Dispose();
            Assert.Equal(0, throttler.RequestsOnAir);
        }
    }
}
