/*
 * Calls Core's HTTP, URI, task, task-graph, crash and pool helpers against real local resources,
 * either a LoopbackServer or a temporary folder, and prints console lines of the results. Each job
 * is awaited before the next begins, so every server is disposed and every printout is finished
 * first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Core.Crashes;
using Core.Http;
using Core.Http.Dev;
using Core.Utils;
using Core.Utils.TasksGraph;
using XLog;
using HttpMethod = Core.Http.HttpMethod;

namespace Core.Example
{
    // Runs jobs F1-F7 of the Core library once each and prints what came back.
    public static class Program
    {
        public static async Task Main()
        {
            await F1Http();
            await F2DevHandlers();
            F3UriAndBody();
            await F4TaskUtils();
            await F5TaskGraph();
            await F6Crashes();
            F7PoolAndUsing();
        }

        private static void Print<T>(string job, HttpResponse<T> r)
        {
            Console.WriteLine($"{job}: status={(int?)r.StatusCode} result='{r.Result}' error={r.Exception?.GetType().Name} ({r.ResponseTimeMs} ms)");
        }

        private static async Task F1Http()
        {
            // All calls in this block share one server. The earlier calls are awaited one at a
            // time, so they raise MaxInFlight only to 1 before the throttled burst.
            using (var server = new LoopbackServer())
            {
                var http = new HttpService(() => new HttpClient(), HttpThrottler.NullThrottler);
                // The server echoes the method, query and body, so each printed result shows where
                // and how the service placed the parameters.
                Print("F1 GET query", await http.GetStringResponse(HttpMethod.Get, server.Url + "echo", new { id = 7, name = "Ann B" }, RequestPlacement.QueryString));
                Print("F1 POST form body", await http.GetStringResponse(HttpMethod.Post, server.Url + "echo", new Dictionary<string, string> { { "coins", "25" } }));
                Print("F1 PUT json body", await http.GetStringResponse(new HttpRequest(HttpMethod.Put, server.Url + "echo", "{\"stars\":3}", RequestPlacement.Body, MediaTypes.Json)));
                // /fail always answers 500, and the next request differs only by
                // EnsureResponseHasSuccessStatusCode = false, so comparing the two lines shows
                // what that flag changes.
                Print("F1 GET 500", await http.GetStringResponse(HttpMethod.Get, server.Url + "fail"));
                Print("F1 GET 500 kept", await http.GetStringResponse(new HttpRequest(HttpMethod.Get, server.Url + "fail") { EnsureResponseHasSuccessStatusCode = false }));
                // The echo puts the method and an empty query before the bytes, so the printed
                // length counts that prefix as well as the two bytes.
                var bytes = await http.GetByteArrayResponse(HttpMethod.Post, server.Url + "echo", new byte[] { 65, 66 });
                Console.WriteLine($"F1 POST bytes: {bytes.Result.Length} bytes '{Encoding.ASCII.GetString(bytes.Result)}'");
                var throttler = new HttpThrottler(true, 2);
                var throttled = new HttpService(() => new HttpClient(), throttler);
                // Each /slow answer takes at least 100 ms, so all five calls would overlap without
                // a limit. MaxInFlight reports how many the throttler let through at once.
                await Task.WhenAll(Enumerable.Range(0, 5).Select(i => throttled.GetStringResponse(HttpMethod.Get, server.Url + "slow")));
                Console.WriteLine($"F1 throttler(max 2): 5 requests, at most {server.MaxInFlight} at the server at once, {throttler.RequestsOnAir} on air after");
                // /hold answers only after Release, which only Dispose calls here, so this request
                // can end only through the 300 ms client timeout. The held answer is freed when
                // the using block disposes the server.
                Print("F1 timeout 300 ms", await http.GetStringResponse(HttpMethod.Get, server.Url + "hold", configureClient: c => c.Timeout = TimeSpan.FromMilliseconds(300)));
            }
            string closedUrl;
            // Disposing at once closes the listener, so the request below goes to a port that
            // nothing listens on and prints the connection failure.
            using (var closed = new LoopbackServer())
            {
                closedUrl = closed.Url;
            }
            Print("F1 no server", await new HttpService(() => new HttpClient(), HttpThrottler.NullThrottler).GetStringResponse(HttpMethod.Get, closedUrl));
        }

        private static async Task F2DevHandlers()
        {
            using (var server = new LoopbackServer())
            {
                LogManager.Default.Config.Level = LogLevel.Trace;
                var traced = new HttpService(() => new HttpClient(new TracingHttpClientHandler { InnerHandler = new HttpClientHandler() }), HttpThrottler.NullThrottler);
                Print("F2 traced POST", await traced.GetStringResponse(HttpMethod.Post, server.Url + "echo", new { q = "trace me" }));
                LogManager.Default.Config.Level = LogLevel.Debug;
                // The server already waits 100 ms on /slow, so the printed time can be compared
                // against that floor to see what the delaying handler adds.
                var factory = new DelayingDelegatingHandlerFactory { Delay = true };
                var delayed = new HttpService(() => new HttpClient(factory.Create(new HttpClientHandler())), HttpThrottler.NullThrottler);
                Print("F2 delayed GET of a 100 ms answer", await delayed.GetStringResponse(HttpMethod.Get, server.Url + "slow"));
            }
        }

        private static void F3UriAndBody()
        {
            var encoded = UriUtil.Encode("a b&c=ü", true);
            Console.WriteLine($"F3 Encode: {encoded} -> Decode: {UriUtil.Decode(encoded, true)}");
            // The query mixes a percent-encoded space, an empty value, and keys n and N that
            // differ only in case, so the printed pairs show how each case is handled.
            var query = UriUtil.ParseQueryString("http://127.0.0.1/p?Name=Ann%20B&empty=&n=1&N=2");
            Console.WriteLine("F3 ParseQueryString: " + string.Join(", ", query.Select(kv => kv.Key + "=" + kv.Value)));
            Console.WriteLine($"F3 IsValidUrl: {UriUtil.IsValidUrl("http://127.0.0.1/")} / {UriUtil.IsValidUrl("not a url")}");
            Console.WriteLine($"F3 GetRequestBytes(object): '{Encoding.ASCII.GetString(HttpUtil.GetRequestBytes(new { id = 7, name = "é" }))}'");
            Console.WriteLine($"F3 GetRequestBytes(\"é€\") in Latin-1: {BitConverter.ToString(HttpUtil.GetRequestBytes("é€"))}");
        }

        private static async Task F4TaskUtils()
        {
            var faulted = TaskUtils.FromException(new InvalidOperationException("boom"));
            Console.WriteLine($"F4 completed={TaskUtils.CompletedTask.IsCompletedSuccessfully} cancelled={TaskUtils.CancelledTask<int>().IsCanceled} faulted='{faulted.Exception.InnerException.Message}'");
            Action<int> scored = null;
            // FromEvent must add its handler before it returns, because scored(42) on the next
            // line would throw NullReferenceException on a delegate that is still null.
            var fromEvent = TaskUtils.FromEvent<int>(h => scored += h, h => scored -= h);
            scored(42);
            Console.WriteLine($"F4 FromEvent: {await fromEvent}, unsubscribed: {scored == null}");
            using (var cts = new CancellationTokenSource())
            {
                Action<string> named = null;
                var pending = TaskUtils.OperationResultFromEvent<string>(h => named += h, h => named -= h, cts.Token);
                // The token is cancelled before the event can fire, so the awaited result comes
                // from cancellation and not from a value.
                cts.Cancel();
                var result = await pending;
                Console.WriteLine($"F4 OperationResultFromEvent cancelled: IsCancelled={result.IsCancelled} IsCompleted={result.IsCompleted}");
                try
                {
                    await TaskUtils.InterruptIfCanceled(cts.Token);
                }
                catch (OperationCanceledException)
                {
                    Console.WriteLine("F4 InterruptIfCanceled: interrupted");
                }
            }
            await TaskUtils.FromCallback(done => ThreadPool.QueueUserWorkItem(_ => done()));
            Console.WriteLine($"F4 FromCallback done; Run: {await TaskUtils.Run(() => 6 * 7)}");
        }

        private static async Task F5TaskGraph()
        {
            // Async bodies can resume on other threads after Task.Yield, so every append to order
            // happens under a lock on the list.
            var order = new List<string>();
            var graph = new TasksGraphBuilder();
            // summary is declared first although it needs every other node, so the printed order
            // shows the graph's run order and not the declaration order. It takes an int, a string
            // and a double: level is the only int node, name the only string, and score the only
            // double, which is 4 * 1.5 = 6.
            graph.Node("summary").Identity("summary").DependsOn("log").DependsOn<int, string, double>()
                .Result((level, name, score) => { lock (order) order.Add("summary"); return $"{name} level {level} score {score}"; });
            graph.Node("score").DependsOn<int>().Result(async level => { await Task.Yield(); lock (order) order.Add("score"); return level * 1.5; });
            graph.Node("level").Result(() => { lock (order) order.Add("level"); return 4; });
            graph.Node("name").Result(async () => { await Task.Yield(); lock (order) order.Add("name"); return "garden"; });
            graph.Node("log").Identity("log").Result(() => { lock (order) order.Add("log"); });
            var nodes = await graph.Run();
            Console.WriteLine($"F5 order: {string.Join(" ", order)}; summary: '{nodes["summary"].Result}'");
        }

        private static async Task F6Crashes()
        {
            var folder = Directory.CreateTempSubdirectory("core-example-crashes").FullName;
            // Wires the folder storage, platform writer and list sender from CrashParts into the
            // collector, along with contact info and a fixed description.
            var collector = CrashCollector.Init(new FolderStorage(folder), new PlatformInfoWriter(), new ListCrashSender())
                .SetContactInfo("user-1", "ann@example.org").SetDescriptionLoader(e => "while running F6");
            try
            {
                try
                {
                    throw new IOException("disk full");
                }
                catch (IOException e)
                {
                    throw new AppException("save failed", e);
                }
            }
            catch (AppException e)
            {
                collector.Collect(e);
            }
            var reporter = new ExceptionReporter();
            // After subscribing, the reporter's exception can also reach the collector, so the
            // next count may include it alongside the collected one.
            collector.SubscribeOnReporter(reporter);
            reporter.ReportException(new InvalidOperationException("reported"));
            var ids = collector.GetCrashIds();
            Console.WriteLine($"F6 collected {ids.Length} crashes, {Directory.GetFiles(folder).Length} files in {folder}");
            var crash = collector.GetCrash(ids[0]);
            Console.WriteLine($"F6 read: '{crash.StackTrace.Split('\n')[0].Trim()}' user={crash.UserId} contact={crash.Contact} description='{crash.Description}' platform='{crash.PlatformInfo}'");
            collector.DeleteCrash(ids[0]);
            // The interpolation runs left to right: first the count after deleting one crash, then
            // Send, which through ListCrashSender deletes every id it sends, then the count Send
            // left behind.
            Console.WriteLine($"F6 deleted one, {collector.GetCrashIds().Length} left; sent {await collector.Sender.Send()}, {collector.GetCrashIds().Length} left");
            Directory.Delete(folder, true);
        }

        private static void F7PoolAndUsing()
        {
            var created = 0;
            using (var pool = new ThreadSafeObjectPool<StringBuilder>(() => { created++; return new StringBuilder(); }, 1))
            {
                // first is returned and the second take never is, so the third take is compared by
                // reference with first to show whether the pool reused it.
                var first = pool.TakeOne();
                pool.TakeOne();
                pool.Return(first);
                Console.WriteLine($"F7 pool: created {created} for 3 takes, returned one reused: {ReferenceEquals(first, pool.TakeOne())}");
            }
            var disposed = 0;
            // disposed rises only when a created Disposable is disposed, so the final count shows
            // which of the true and false calls built one.
            using (Using.Conditional(true, () => new Disposable(() => disposed++)))
            {
            }
            using (Using.Conditional(false, () => new Disposable(() => disposed++)))
            {
            }
            Console.WriteLine($"F7 Using.Conditional(true) and (false): disposed {disposed}");
        }
    }
}
