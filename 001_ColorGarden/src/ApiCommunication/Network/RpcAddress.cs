/*
 * Describes one RPC endpoint: the communicator that decodes replies, the method name, where the
 * body goes, the HTTP method and optional query parameters.
 */
using System.Collections.Generic;
using ApiCommunication.API.Infra.Communicators;
using Core.Http;

namespace ApiCommunication.Network
{
    public class RpcAddress
    {
        public RpcAddress(IServerCommunicator serverCommunicator, string rpcMethod, RequestPlacement requestPlacement, HttpMethod method, Dictionary<string, string> uriParams = null)
        {
            ServerCommunicator = serverCommunicator;
            RpcMethod = rpcMethod;
            RequestPlacement = requestPlacement;
            Method = method;
            UriParams = uriParams;
        }

        public IServerCommunicator ServerCommunicator { get; }

        public string RpcMethod { get; }

        public RequestPlacement RequestPlacement { get; }

        public HttpMethod Method { get; }

        /// <summary>
        /// When null, ApiRequestManager adds no query string.
        /// </summary>
        public Dictionary<string, string> UriParams { get; }

        public bool ExpectNonSuccessStatusCode { get; private set; }

        /// <summary>
        /// Changes this instance and returns it, so every holder of a shared RpcAddress sees the
        /// flag; ApiRequestManager then disables the success status check.
        /// </summary>
        public RpcAddress WithExpectNonSuccessStatusCode()
        {
            ExpectNonSuccessStatusCode = true;
            return this;
        }
    }
}
