// Stand-in for UnityEngine.WWW: a real HTTP GET, or POST when bytes are given, polled by coroutines (own code).
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient _client = new HttpClient();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private volatile bool _done;
        private string _error;

        public WWW(string url, byte[] postData)
        {
            _ = Send(url, postData);
        }

        public bool isDone => _done;
        // Set together with isDone, as the engine's is: a coroutine never sees an error on a request still running.
        public string error => _done ? _error : null;

        private async Task Send(string url, byte[] postData)
        {
            try
            {
                using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url))
                {
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    }
                    using (var response = await _client.SendAsync(request, _cancel.Token).ConfigureAwait(false))
                    {
                        if (!response.IsSuccessStatusCode)
                        {
                            _error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            finally
            {
                _done = true;
            }
        }

        public void Dispose()
        {
            _cancel.Cancel();
        }
    }
}
