/*
 * Sends one RPC call over HTTP and turns the raw text reply into a typed ApiResponse. Send
 * resolves the address to a URI and adds any query parameters. It then places the body either on
 * the URI or as UTF-8 JSON bytes, and hands the request to the HTTP service with the client
 * configurator as the setup callback. A missing reply raises InvalidResponseException; otherwise
 * the address's server communicator interprets the text through a JSON deserialization callback.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using ApiCommunication.Http;
using ApiCommunication.Network;
using Core.Http;
using Core.Utils;
using Newtonsoft.Json;

namespace ApiCommunication.API.Infra
{
    public class ApiRequestManager
    {
        private readonly IHttpService _httpService;
        private readonly IApiUriResolver _uriResolver;
        private readonly IHttpClientConfigurator _clientConfigurator;

        public ApiRequestManager(IHttpService httpService, IApiUriResolver uriResolver, IHttpClientConfigurator clientConfigurator)
        {
            _httpService = httpService;
            _uriResolver = uriResolver;
            _clientConfigurator = clientConfigurator;
        }

        public async Task<ApiResponse<T>> Send<T>(RpcAddress rpcAddress, object body, Func<object, string> serializer)
        {
            var uri = _uriResolver.Resolve(rpcAddress);
            if (rpcAddress.UriParams != null)
            {
                uri += "?" + UriQueryBuilder.Build(rpcAddress.UriParams, false);
            }

            var request = rpcAddress.RequestPlacement == RequestPlacement.Uri
                ? new HttpRequest(rpcAddress.Method, uri, body, RequestPlacement.Uri, null)
                : new HttpRequest(rpcAddress.Method, uri, Encoding.UTF8.GetBytes(serializer(body)), RequestPlacement.Body, MediaTypes.Json);
            // Addresses marked with WithExpectNonSuccessStatusCode switch off the HTTP service's
            // success status check for this request.
            request.EnsureResponseHasSuccessStatusCode = !rpcAddress.ExpectNonSuccessStatusCode;

            var response = await _httpService.GetStringResponse(request, configureClient: _clientConfigurator.Configure);
            // A transport exception and a null body both count as no response, and the
            // InvalidResponseException raised here is what RepeatRequestConveyorStep retries.
            if (response.Exception != null || response.Result == null)
            {
                throw new InvalidResponseException($"No response from {request.Uri}", response.Exception);
            }

            // The communicator picks the target type, gets back the reply text deserialized into
            // it, and returns the UniformResponse that ApiResponse wraps.
            return new ApiResponse<T>(rpcAddress.ServerCommunicator.ProcessResponse<T>(type => JsonConvert.DeserializeObject(response.Result, type)));
        }
    }
}
