/*
 * Prepares an HttpClient before a request; the default implementation only copies the timeout from
 * the core HTTP settings.
 */
using System.Net.Http;

namespace ApiCommunication.Http
{
    public interface IHttpClientConfigurator
    {
        void Configure(HttpClient client);
    }

    public class DefaultHttpClientConfigurator : IHttpClientConfigurator
    {
        private readonly IClientHttpSettings _settings;

        public DefaultHttpClientConfigurator(IClientHttpSettings settings)
        {
            _settings = settings;
        }

        public void Configure(HttpClient client)
        {
            // ApiRequestManager passes Configure as the configureClient callback for each request
            // it sends.
            client.Timeout = _settings.CoreHttpSettings.HttpTimeout;
        }
    }
}
