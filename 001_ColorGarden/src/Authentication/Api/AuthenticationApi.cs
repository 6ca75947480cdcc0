/*
 * Builds the login, token-refresh and registration calls to the authentication servers.
 * Registration is handed to a platform-specific IStandaloneRegistrationServiceApi, whose response
 * supplies the login token. Login and refresh both send the same client description (type, app
 * version, time zone) next to their token, and the conveyor serializes that field set to JSON.
 * Their RPC addresses are static because nothing in them changes from call to call.
 */
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Communication.Communicators;
using ColorGarden.Dto.Authentication;
using Core.Http;
using Infra.Communication;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace ColorGarden.Authentication.Api
{
    public interface IAuthenticationApi
    {
        Task<RegistrationResponse> StandaloneRegister();
        Task<LoginResponse> StandaloneLogin(string loginToken);
        Task<RefreshResponse> Refresh(string refreshToken);
    }

    public class AuthenticationApi : IAuthenticationApi
    {
        private static readonly RpcAddress LoginRpc =
            new RpcAddress(ServerCommunicator.Login, "login",
                    RequestPlacement.Body, HttpMethod.Post)
                .WithExpectNonSuccessStatusCode();

        private static readonly RpcAddress RefreshRpc =
            new RpcAddress(ServerCommunicator.Login, "refresh",
                    RequestPlacement.Body, HttpMethod.Post)
                .WithExpectNonSuccessStatusCode();

        private const string LoginMethod = "login";
        private const string RefreshMethod = "refresh";
        /// <summary>
        /// Both login and refresh send this as clientType, and the Android registration request
        /// uses the same string.
        /// </summary>
        private const string ClientType = "android-google";

        private readonly IStandaloneRegistrationServiceApi _registrationServiceApi;
        private readonly IRequestConveyor _conveyor;

        public AuthenticationApi(
            IStandaloneRegistrationServiceApi registrationServiceApi,
            IRequestConveyor conveyor)
        {
            _registrationServiceApi = registrationServiceApi;
            _conveyor = conveyor;
        }

        /// <summary>
        /// Registration runs entirely in the platform service, and this method adds nothing to its
        /// request or response.
        /// </summary>
        public Task<RegistrationResponse>
            StandaloneRegister()
        {
            return _registrationServiceApi.Register();
        }

        public Task<LoginResponse> StandaloneLogin(string loginToken)
        {
            // The version is read when the method is called, and the body lambda only captures the
            // resulting string.
            var appVersion = Application.version;
            Func<object> func = () => new UniformRequest()
                .WithField("loginToken", loginToken)
                .WithField("clientType", ClientType)
                .WithField("clientVersion", appVersion)
                .WithField("timeZone", FormatTimeZone(TimeZoneInfo.Local))
                .Fields;

            return _conveyor.MakeRequest<LoginResponse>(LoginRpc, func, new RequestExecutionParams(),
                JsonConvert.SerializeObject);
        }

        public Task<RefreshResponse> Refresh(string refreshToken)
        {
            var appVersion = Application.version;
            Func<object> func = () => new UniformRequest()
                .WithField("refreshToken", refreshToken)
                .WithField("clientType", ClientType)
                .WithField("clientVersion", appVersion)
                .WithField("timeZone", FormatTimeZone(TimeZoneInfo.Local))
                .Fields;

            return _conveyor.MakeRequest<RefreshResponse>(RefreshRpc, func, new RequestExecutionParams(),
                JsonConvert.SerializeObject);
        }

        /// <summary>
        /// Builds a "UTC±hh:mm" label from the zone's standard offset, so daylight saving does not
        /// show in it. For example, an offset of -05:30 has Hours -5 and gets the sign "UTC-", and
        /// the format prints only the magnitude "05:30", giving "UTC-05:30". An offset of +03:00
        /// gives "UTC+03:00".
        /// </summary>
        private string FormatTimeZone(TimeZoneInfo timeZone)
        {
            TimeSpan period = timeZone.BaseUtcOffset;
            string sign;
            if (period.Hours < 0)
                sign = "UTC-";
            else
                sign = "UTC+";
            return sign + period.ToString(@"hh\:mm");
        }
    }
}
