/*
 * Local HTTP test server. The constructor picks a free port, starts an HttpListener on it and
 * launches an accept loop that hands each request to its own Answer task. Answer counts requests
 * in flight, records the peak in MaxInFlight and signals Arrived once per request. /hold requests
 * wait until Release or Dispose opens the gate.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Example
{
    // Answers on 127.0.0.1 with "METHOD query body"; /slow waits 100 ms, /hold waits for Release, /fail gives 500.
    public sealed class LoopbackServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// RunContinuationsAsynchronously keeps held answers from continuing inside the caller of
        /// Release.
        /// </summary>
        private readonly TaskCompletionSource<bool> _gate = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        private int _inFlight;

        public LoopbackServer()
        {
            // Port 0 makes the OS choose a free port, and the probe is stopped so that
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _ = Loop();
        }

        public string Url { get; }
        public int MaxInFlight { get; private set; }
        public SemaphoreSlim Arrived { get; } = new SemaphoreSlim(0);

        public void Release() => _gate.TrySetResult(true);

        private async Task Loop()
        {
            while (_listener.IsListening)
            {
                try
                {
                    // The answer is not awaited, so the loop accepts the next request while this
                    // one runs. Close makes GetContextAsync throw, which ends the loop.
                    _ = Answer(await _listener.GetContextAsync());
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        private async Task Answer(HttpListenerContext context)
        {
            var count = Interlocked.Increment(ref _inFlight);
            // The lock keeps the read, compare and write of the peak together when answers run on
            // several threads.
            lock (this) MaxInFlight = Math.Max(MaxInFlight, count);
            Arrived.Release();
            try
            {
                var request = context.Request;
                var body = await new StreamReader(request.InputStream).ReadToEndAsync();
                var path = request.Url.AbsolutePath;
                if (path == "/slow") await Task.Delay(100);
                if (path == "/hold") await _gate.Task;
                context.Response.StatusCode = path == "/fail" ? 500 : 200;
                // Trim removes only the outer spaces: a GET with query "?a=1" and no body echoes
                // "GET ?a=1".
                var bytes = Encoding.UTF8.GetBytes($"{request.HttpMethod} {request.Url.Query} {body}".Trim());
                // The count drops before the write, so it is already lower when the client sees
                // the reply.
                Interlocked.Decrement(ref _inFlight);
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            Release();
            _listener.Close();
        }
    }
}
