/*
 * Tracks whether the OS reports an available network, updating only when Check is called.
 */
using System;
using System.Net.NetworkInformation;
using Core.Network;

namespace ApiCommunication.Network
{
    public class NetworkStatusMonitor : INetworkStatusMonitor
    {
        public event Action<NetworkStatus, NetworkStatus> Changed;

        /// <summary>
        /// Starts as Unknown, the enum's first value, so the first Check always raises Changed.
        /// </summary>
        public NetworkStatus Status { get; private set; }

        public void Check()
        {
            var previous = Status;
            Status = NetworkInterface.GetIsNetworkAvailable() ? NetworkStatus.Online : NetworkStatus.Offline;
            if (Status != previous)
            {
                // Handlers receive the previous status first, then the new one.
                Changed?.Invoke(previous, Status);
            }
        }
    }
}
