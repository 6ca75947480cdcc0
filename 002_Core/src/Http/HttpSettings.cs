/*
 * Holds HTTP client settings: a timeout clamped to at least 10 seconds, plus flags for gzip and
 * deflate compression.
 */
using System;

namespace Core.Http
{
    public class HttpSettings
    {
        private const int MinimumHttpTimeoutInSeconds = 10;
        private const int DefaultHttpTimeoutInSeconds = 60;

        private TimeSpan _httpTimeout = TimeSpan.FromSeconds(DefaultHttpTimeoutInSeconds);
        public TimeSpan HttpTimeout
        {
            get
            {
                return _httpTimeout;
            }
            set
            {
                // Values below the minimum, such as 3 s or a negative span, are stored as 10 s; a
                // value like 60 s is kept as given.
                if (value.TotalSeconds < MinimumHttpTimeoutInSeconds)
                {
                    _httpTimeout = TimeSpan.FromSeconds(MinimumHttpTimeoutInSeconds);
                }
                else
                {
                    _httpTimeout = value;
                }
            }
        }

        public bool IsCompressionGzipEnabled { get; set; }
        public bool IsCompressionDeflateEnabled { get; set; }
    }
}
