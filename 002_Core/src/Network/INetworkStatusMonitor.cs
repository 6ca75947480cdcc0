/*
 * Exposes the network status, a Changed event carrying two NetworkStatus values, and Check.
 */
using System;

namespace Core.Network
{
    public interface INetworkStatusMonitor
    {
        event Action<NetworkStatus, NetworkStatus> Changed;

        NetworkStatus Status { get; }

        void Check();
    }
}
