/*
 * Reports proxy status through the Status property and a Changed event that passes a ProxyStatus.
 */
using System;

namespace Core.Network
{
    public interface IProxyStatusMonitor
    {
        event Action<ProxyStatus> Changed;

        ProxyStatus Status { get; }
    }
}
