/*
 * Passes every request straight to the inner handler, unchanged.
 */
using System.Net.Http;

namespace Core.Http.Dev
{
    public class NullDelegatingHandler : DelegatingHandler
    {
        public NullDelegatingHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
        }
    }
}
