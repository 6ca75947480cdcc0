/*
 * Holds proxy state for other code to read.
 */
namespace Infra.Communication
{
    public class ProxyInfoProvider
    {
        private const int ProxyPort = 8888;

        public string ProxyUri { get; private set; }

        public bool IsProxyActive { get; private set; }

        public void ActivateProxy(string ip)
        {
            ProxyUri = $"http://{ip}:{ProxyPort}";
            IsProxyActive = true;
        }

        public void DisableProxy()
        {
            // ProxyUri is kept; only the flag is cleared.
            IsProxyActive = false;
        }
    }
}
