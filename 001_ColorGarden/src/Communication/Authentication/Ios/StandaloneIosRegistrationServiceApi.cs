/*
 * iOS variant of the registration call. It POSTs to the "register/apple" method of the
 * Registration communicator, with a body built by AppleRegisterRequestFactory that the conveyor
 * serializes to JSON. It mirrors the Android service, so AuthenticationApi can use either one
 * through IStandaloneRegistrationServiceApi.
 */
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using ColorGarden.Communication.Authentication.Standalone;
using System.Threading.Tasks;
using ColorGarden.Communication.Communicators;
using ColorGarden.Dto.Authentication;
using Core.Http;
using Newtonsoft.Json;

namespace ColorGarden.Communication.Authentication.Ios
{
    public class StandaloneIosRegistrationServiceApi : IStandaloneRegistrationServiceApi
    {
        private static readonly RpcAddress RegistrationRpc =
            new RpcAddress(ServerCommunicator.Registration, "register/apple",
                    RequestPlacement.Body, HttpMethod.Post)
                .WithExpectNonSuccessStatusCode();

        private readonly IRequestConveyor _conveyor;
        private readonly AppleRegisterRequestFactory _registerRequestFactory;

        public StandaloneIosRegistrationServiceApi(IRequestConveyor conveyor,
            AppleRegisterRequestFactory registerRequestFactory)
        {
            _conveyor = conveyor;
            _registerRequestFactory = registerRequestFactory;
        }

        public Task<RegistrationResponse>
            Register()
        {
            // The factory's Create runs only when the conveyor invokes the delegate, so the GUID
            // is generated at send time.
            return _conveyor.MakeRequest<RegistrationResponse>(RegistrationRpc, _registerRequestFactory.Create,
                new RequestExecutionParams(), JsonConvert.SerializeObject);
        }
    }
}
