/*
 * Fetches the advertising id once during service initialization and keeps it for synchronous reads
 * by the registration request factories. Any failure from the provider, including an unsupported
 * platform or disabled tracking, is swallowed and leaves an empty string. The value is also
 * written to local storage under "AdvertisingIdProviderService_StorageKey", although this class
 * never reads it back.
 */
using Infra.Core;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ColorGarden.Communication.Authentication.Standalone
{
    public interface IAdvertisingIdProviderService
    {
        string GetAdvertisingId();
    }

    public class AdvertisingIdProviderService : IService, IAdvertisingIdProviderService
    {
        private const string AdvertisingIdKey = nameof(AdvertisingIdProviderService) + "_StorageKey";

        private readonly IAdvertisingIdProvider _advertisingIdProvider;
        private readonly ILocalStorage _localStorage;
        private string _advertisingId;

        public AdvertisingIdProviderService(IAdvertisingIdProvider advertisingIdProvider, ILocalStorage localStorage)
        {
            _advertisingIdProvider = advertisingIdProvider;
            _localStorage = localStorage;
        }

        public async Task Initialize(CancellationToken stopToken)
        {
            var advertisingId = string.Empty;
            try
            {
                advertisingId = await _advertisingIdProvider.GetAdvertisingId().ConfigureAwait(true);
            }
            catch (Exception)
            {
            }

            _localStorage.SetData(AdvertisingIdKey, advertisingId);
            _advertisingId = advertisingId;
        }

        /// <summary>
        /// This is null until Initialize has finished.
        /// </summary>
        public string GetAdvertisingId()
        {
            return _advertisingId;
        }
    }
}
