/*
 * Fixed HTTP settings reached through the single Default instance. The private constructor and
 * private setters stop other code from creating the settings or changing them.
 */
using System;
using ApiCommunication.Http;
using Core.Http;

namespace ColorGarden.Communication
{
    public class ClientHttpSettings : IClientHttpSettings
    {
        public static readonly ClientHttpSettings Default = new ClientHttpSettings();
        public HttpSettings CoreHttpSettings { get; private set; }
        
        public int[] MinimalResponseTimesInMs { get; private set; }

        public int NetworkCheckIntervalMs { get; private set; }

        private ClientHttpSettings()
        {
            // Requests time out after 10 seconds.
            CoreHttpSettings = new HttpSettings
            {
                HttpTimeout = TimeSpan.FromSeconds(10)
            };

            MinimalResponseTimesInMs = new[]
            {
                2000,
                3000,
                5000
            };

            // This is half a second, expressed in milliseconds.
            NetworkCheckIntervalMs = 500;
        }
    }
}
