/*
 * Helpers that tell a lost connection apart from other failures and wait until the OS reports a
 * network again.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Infra.Communication.Connection
{
    public static class ExceptionHelper
    {
        private const int CheckIntervalMs = 500;

        public static bool IsNoInternet(Exception exception)
        {
            // Walks the inner exception chain, and the first HttpRequestException or
            // SocketException decides: the result is true only while no network interface is
            // available. Any other chain returns false.
            for (var e = exception; e != null; e = e.InnerException)
            {
                if (e is HttpRequestException || e is SocketException)
                {
                    return !NetworkInterface.GetIsNetworkAvailable();
                }
            }

            return false;
        }

        public static async Task WaitForInternet(CancellationToken token)
        {
            // Polls every 500 ms; cancelling the token makes Task.Delay throw, which ends the
            // wait.
            while (!NetworkInterface.GetIsNetworkAvailable())
            {
                await Task.Delay(CheckIntervalMs, token);
            }
        }
    }
}
