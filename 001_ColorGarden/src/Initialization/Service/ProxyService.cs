/*
 * Keeps an optional proxy address in local storage and applies it to the shared proxy info
 * provider. Initialize reads the stored value and applies it, finishing synchronously with an
 * already completed task. EnableProxy sets the public state, then either activates the provider
 * and stores the address, or disables it and stores an empty string.
 */
using System.Threading.Tasks;
using Infra.Communication;
using Infra.Core;

namespace ColorGarden.Initialization.Service
{
    public class ProxyService : IService, IProxyService
    {
        private const string ProxyIp = "ProxyService_ProxyIp";

        public bool Enabled { get; private set; }
        public string Ip { get; private set; } = string.Empty;

        private readonly ILocalStorage _localStorage;
        private readonly ProxyInfoProvider _proxyInfoProvider;

        public ProxyService(ILocalStorage localStorage, ProxyInfoProvider proxyInfoProvider)
        {
            _localStorage = localStorage;
            _proxyInfoProvider = proxyInfoProvider;
        }

        public Task Initialize(System.Threading.CancellationToken stopToken)
        {
            InitProxy();
            return Task.FromResult(true);
        }

        public void EnableProxy(bool enabled, string ip)
        {
            Enabled = enabled;
            Ip = ip;
            if (enabled)
            {
                _proxyInfoProvider.ActivateProxy(ip);
                _localStorage.SetData(ProxyIp, ip);
            }
            else
            {
                _proxyInfoProvider.DisableProxy();
                _localStorage.SetData(ProxyIp, "");
            }
        }

        private void InitProxy()
        {
            var ip = _localStorage.GetData<string>(ProxyIp);
            // Only a non-empty value that parses as an IP address enables the proxy. A hostname or
            // blank value disables it, and its stored key is overwritten with an empty string.
            var enabled = !StringUtil.IsNullOrEmpty(ip) && System.Net.IPAddress.TryParse(ip, out _);
            EnableProxy(enabled, ip);
        }
    }
}
