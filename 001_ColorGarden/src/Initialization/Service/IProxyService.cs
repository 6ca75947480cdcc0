/*
 * Exposes the proxy's on/off state and IP, both set together by EnableProxy.
 */
namespace ColorGarden.Initialization.Service
{
    public interface IProxyService
    {
        bool Enabled { get; }
        string Ip { get; }

        void EnableProxy(bool enabled, string ip);
    }
}
