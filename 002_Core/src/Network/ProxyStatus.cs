/*
 * Proxy on or off; Disabled is first, so it is the default value.
 */
namespace Core.Network
{
    public enum ProxyStatus
    {
        Disabled,
        Enabled
    }
}
