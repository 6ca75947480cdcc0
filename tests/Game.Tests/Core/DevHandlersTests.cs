/*
 * Tests for the development HTTP handlers: what the tracing handler logs for a request that
 * succeeds and for one that fails, and the extra wait of the delaying handler factory. Traced
 * swaps Console.Out and the default log level for one call. The Console collection therefore turns
 * off parallel runs for this class, so output from other tests stays out of the captured log.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Core.Http;
using Core.Http.Dev;
using XLog;
using Xunit;
using HttpMethod = Core.Http.HttpMethod;
using Core.Example;

namespace CoreTests
{
    [CollectionDefinition("Console", DisableParallelization = true)]
    public class ConsoleCollection
    {
    }

    [Collection("Console")]
    public class DevHandlersTests
    {
        /// <summary>
        /// Sends a POST with a form payload through a tracing handler over a real
        /// HttpClientHandler. It returns the response together with everything written to the
        /// console meanwhile. The finally block puts the console writer back and resets the level
        /// to Debug, even when the call throws.
        /// </summary>
        private static async Task<(HttpResponse<string> response, string log)> Traced(string url)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            LogManager.Default.Config.Level = LogLevel.Trace;
            try
            {
                var http = new HttpService(() => new HttpClient(new TracingHttpClientHandler { InnerHandler = new HttpClientHandler() }), new HttpThrottler());
                return (await http.GetStringResponse(HttpMethod.Post, url, new { q = "trace me" }), log.ToString());
            }
            finally
            {
                Console.SetOut(console);
                LogManager.Default.Config.Level = LogLevel.Debug;
            }
        }

        [Fact]
        public async Task TracingHandlerLogsRequestResponseAndTime()
        {
            using var server = new LoopbackServer();
            var (response, log) = await Traced(server.Url + "echo");
            // The expected echo is the method, an empty query and the URL-encoded form body, which
            // is why there are two spaces.
            Assert.Equal("POST  q=trace%20me", response.Result);
            Assert.Contains($"Trace request {server.Url}echo. Response time: ", log);
            Assert.Contains($"POST {server.Url}echo HTTP/1.1", log);
            Assert.Contains("q=trace%20me", log);
            Assert.Contains("RESPONSE TIME: ", log);
            Assert.Contains("HTTP/1.1 200 OK", log);
        }

        [Fact]
        public async Task TracingHandlerTracesAFailedSendAndRethrows()
        {
            // The server is disposed at once, so its URL has nothing listening and the send is
            // expected to fail.
            string closedUrl;
            using (var closed = new LoopbackServer())
            {
                closedUrl = closed.Url;
            }
            var (response, log) = await Traced(closedUrl);
            // The handler traces the failure and rethrows it, but HttpService puts the exception
            // in the response instead of throwing.
            Assert.IsType<HttpRequestException>(response.Exception);
            Assert.Contains("Unable to send request", log);
            Assert.Contains("RESPONSE:" + Environment.NewLine + "System.Net.Http.HttpRequestException", log);
        }

        [Fact]
        public async Task DelayingFactoryWaitsFiveTimesTheCallOnlyWhenDelayIsSet()
        {
            using var server = new LoopbackServer();
            var factory = new DelayingDelegatingHandlerFactory();
            // The same factory and service make both calls, so only the Delay flag differs between
            // them.
            var http = new HttpService(() => new HttpClient(factory.Create(new HttpClientHandler())), new HttpThrottler());
            var plain = await http.GetStringResponse(HttpMethod.Get, server.Url + "slow");
            factory.Delay = true;
            var delayed = await http.GetStringResponse(HttpMethod.Get, server.Url + "slow");
            Assert.Equal("GET", plain.Result);
            Assert.Equal("GET", delayed.Result);
            Assert.True(plain.ResponseTimeMs < delayed.ResponseTimeMs);
            // The delayed call must be slower than the plain one and take at least 550 ms.
            Assert.True(delayed.ResponseTimeMs >= 550, delayed.ResponseTimeMs + " ms");
        }
    }
}
