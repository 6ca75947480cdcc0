/*
 * Runs an RPC request through a pipeline and returns its payload; the body factory lets each send
 * build its own body.
 */
using System;
using System.Threading.Tasks;
using ApiCommunication.Network;

namespace ApiCommunication.API.Infra.Conveyor
{
    public interface IRequestConveyor
    {
        Task<T> MakeRequest<T>(RpcAddress rpcAddress, Func<object> bodyFactory, RequestExecutionParams executionParams, Func<object, string> serializer);
    }
}
