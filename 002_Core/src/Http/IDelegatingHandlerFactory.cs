/*
 * Builds a DelegatingHandler around the given inner handler, so handlers can be chained.
 */
using System.Net.Http;

namespace Core.Http
{
    public interface IDelegatingHandlerFactory
    {
        DelegatingHandler Create(HttpMessageHandler innerHandler);
    }
}
