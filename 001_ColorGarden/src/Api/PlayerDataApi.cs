/*
 * Client calls that read and save the player's stored data on the user-data server. Each method
 * builds its RpcAddress on every call, because the address embeds the session token read from
 * GameSession at that moment. The address, a body factory and a JSON serializer then go to the
 * request conveyor. Both requests are marked as session-bound, which is the flag
 * ExpiredSessionTokenRequestConveyorStep checks before it re-authenticates on an auth error code.
 */
using ApiCommunication.API.Infra.Conveyor;
using ApiCommunication.Network;
using Assets.Core.LorleNia.Scripts.Meta;
using ColorGarden.Communication.Communicators;
using ColorGarden.Dto.PlayerData;
using ColorGarden.Player;
using Core.Http;
using Infra.Communication;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace ColorGarden.Api
{
    public class PlayerDataApi : IPlayerDataApi
    {
        private readonly GameSession _gameSession;
        private readonly IRequestConveyor _conveyor;

        public PlayerDataApi(GameSession gameSession, IRequestConveyor conveyor)
        {
            _gameSession = gameSession;
            _conveyor = conveyor;
        }

        public Task<PlayerDataResponse> GetData()
        {
            // This is null when no user session is loaded yet, and the parameter dictionary then
            // holds null for the token.
            var sessionToken = _gameSession.UserSession?.SessionToken;

            var getPlayerProgressRpc = new RpcAddress(
                    ServerCommunicator.UserData,
                    "get-user-data",
                    RequestPlacement.Uri,
                    HttpMethod.Get,
                    new()
                    {
                        { "sessionToken", sessionToken }
                    })
                .WithExpectNonSuccessStatusCode();

            // The request is a GET, and its body factory is a fresh UniformRequest with no fields
            // added, so only the address parameters carry data.
            return _conveyor.MakeRequest<PlayerDataResponse>(getPlayerProgressRpc,
                () => new UniformRequest().Fields, new RequestExecutionParams(IsSessionLess: false),
                JsonConvert.SerializeObject);
        }

        public Task<SetPlayerDataResponse> SetData(PlayerProgressData data)
        {
            var sessionToken = _gameSession.UserSession?.SessionToken;

            var setPlayerProgressRpc = new RpcAddress(
                    ServerCommunicator.UserData,
                    "set-user-data",
                    RequestPlacement.Body,
                    HttpMethod.Post,
                    new()
                    {
                        { "sessionToken", sessionToken }
                    })
                .WithExpectNonSuccessStatusCode();

            // The whole progress object is POSTed wrapped as userData, and the wrapper is built
            // only when the conveyor invokes the factory.
            return _conveyor.MakeRequest<SetPlayerDataResponse>(setPlayerProgressRpc,
                () => new PlayerDataRequest
                {
                    userData = data
                }, new RequestExecutionParams(IsSessionLess: false), JsonConvert.SerializeObject);
        }
    }

    public interface IPlayerDataApi
    {
        Task<PlayerDataResponse> GetData();
        Task<SetPlayerDataResponse> SetData(PlayerProgressData data);
    }
}
