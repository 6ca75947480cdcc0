/*
 * Maps each shared ServerCommunicator to its service URL and appends the RPC method name. For
 * example, a login address resolves to ProdUrlBase + LoginService + "login". The lambdas read
 * CommunicationSettings on every Resolve call, not at construction. Keys are compared by instance,
 * so any communicator other than Login, Registration and UserData, such as a
 * CommonServerCommunicator, makes Resolve throw NotImplementedException.
 */
using ApiCommunication.API.Infra.Communicators;
using ApiCommunication.Network;
using System;
using System.Collections.Generic;
using ColorGarden.Communication.Communicators;

namespace ColorGarden.Communication
{
    public class UriResolver : IApiUriResolver
    {
        private readonly Dictionary<IServerCommunicator, Func<string>>
            _servicePath;

        private readonly CommunicationSettings _communicationSettings;

        /// <summary>
        /// The base is always the production base; this class chooses no other.
        /// </summary>
        private string BaseUrl => _communicationSettings.ProdUrlBase;

        public UriResolver(CommunicationSettings communicationSettings)
        {
            _communicationSettings = communicationSettings;
            _servicePath = new Dictionary<IServerCommunicator, Func<string>>()
            {
                {ServerCommunicator.Login,() => BaseUrl + _communicationSettings.LoginService},
                {ServerCommunicator.Registration,() =>
                BaseUrl + _communicationSettings.RegistrationService},
                {ServerCommunicator.UserData,() => BaseUrl + _communicationSettings.UserDataService}
            };
        }

        
        public string Resolve(RpcAddress rpcAddress)
        {
            if (_servicePath.TryGetValue(rpcAddress.ServerCommunicator, out var path))
            {
                return path() + rpcAddress.RpcMethod;
            }

            throw new NotImplementedException();
        }
    }
}
