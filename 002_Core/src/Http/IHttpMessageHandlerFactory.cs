/*
 * Creates the base HttpMessageHandler, whose kind is set by a string through SetHandlerType, next
 * to a HandlerTypeChanged event.
 */
using System;
using System.Net.Http;

namespace Core.Http
{
    public interface IHttpMessageHandlerFactory
    {
        event Action<string> HandlerTypeChanged;
        bool IsProxySupported { get; }

        HttpMessageHandler Create();

        void SetHandlerType(string handlerType);
    }
}
