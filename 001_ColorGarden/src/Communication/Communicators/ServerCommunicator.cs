/*
 * Base for the response readers, and the registry of the three shared instances that RpcAddress
 * values and UriResolver use as keys. Login and Registration are separate AuthServerCommunicator
 * objects, so they map to different URLs. Both still report "AuthServerCommunicator" as Name,
 * which is the runtime type name cached on first read.
 */
using ApiCommunication.API.Infra.Communicators;
using ApiCommunication.Network;
using System;

namespace ColorGarden.Communication.Communicators
{
    public abstract class ServerCommunicator : IServerCommunicator
    {
        public static readonly ServerCommunicator Login = new AuthServerCommunicator();
        public static readonly ServerCommunicator Registration = new AuthServerCommunicator();
        public static readonly ServerCommunicator UserData = new UserDataServerCommunicator();

        private string _name;

        public string Name => _name ?? (_name = GetType().Name);

        public abstract UniformResponse<T> ProcessResponse<T>(
            Func<Type, object> responseDataDelegate);

        public abstract UniformResponse<T> ProcessErrorResponse<T>(
            Func<Type, object> responseDataDelegate);

        public bool SupportsErrorResponse => false;
    }
}
