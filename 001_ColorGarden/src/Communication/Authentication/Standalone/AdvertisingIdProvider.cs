/*
 * Turns Unity's callback-based request for the advertising identifier into an awaitable task.
 * GetAdvertisingId starts the request and throws NotSupportedException at once when Unity reports
 * that the platform cannot supply an id. Otherwise it waits for the callback to complete the
 * instance's TaskCompletionSource.
 */
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace ColorGarden.Communication.Authentication.Standalone
{
    public interface IAdvertisingIdProvider
    {
        Task<string> GetAdvertisingId();
    }

    public class AdvertisingIdProvider : IAdvertisingIdProvider
    {
        private readonly TaskCompletionSource<string> _taskCompletionSource = new TaskCompletionSource<string>();

        public async Task<string> GetAdvertisingId()
        {
            var canReturn = Application.RequestAdvertisingIdentifierAsync(
                (id, enabled, error) =>
                {
                    // An error text fails the task. Disabled tracking, checked second, also fails
                    // it, and only after both checks does the id become the result.
                    if (!string.IsNullOrEmpty(error))
                    {
                        _taskCompletionSource
                            .SetException(new InvalidOperationException(error));
                        return;
                    }

                    if (!enabled)
                    {
                        _taskCompletionSource
                            .SetException(new InvalidOperationException(
                                "User has disabled advertising tracking"));
                        return;
                    }
                    _taskCompletionSource.SetResult(id);
                });

            if (!canReturn)
            {
                throw new NotSupportedException("Advertising is not supported on current platform");
            }
            
            return await _taskCompletionSource.Task;
        }
    }
}
