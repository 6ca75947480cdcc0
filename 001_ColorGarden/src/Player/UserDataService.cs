/*
 * Saves and loads player progress through the player data API. Each call is wrapped with the same
 * two execution strategies, in the same order: RetryOnAuthException for ApiResponseException, then
 * IgnoreException for AppException. Both methods build the wrapped call with Exec, await it and
 * return the API's response type.
 */
using System.Threading;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using Assets.Core.LorleNia.Scripts.Meta;
using Core;
using Core.Utils;
using ColorGarden.Api;
using ColorGarden.Dto.PlayerData;
using Infra.Communication;
using Infra.Communication.Strategy;

namespace ColorGarden.Player
{
    public class UserDataService : IUserDataService
    {
        private readonly ILoginService _loginService;
        private readonly IExecutionStrategies _executionStrategies;
        private readonly IPlayerDataApi _api;

        public UserDataService(ILoginService loginService, IExecutionStrategies executionStrategies, IPlayerDataApi api)
        {
            _loginService = loginService;
            _executionStrategies = executionStrategies;
            _api = api;
        }

        public async Task<SetPlayerDataResponse> SaveUserData(PlayerProgressData data, CancellationToken stopToken)
        {
            // With is applied twice in this order, so the auth retry and the ignore strategy are
            // layered on one call, and Build produces the awaited task.
            return await Exec
                .AsyncBlock(() => _api.SetData(data))
                .With(func => _executionStrategies.RetryOnAuthException<SetPlayerDataResponse, ApiResponseException>(func))
                .With(func => _executionStrategies.IgnoreException<AppException, SetPlayerDataResponse>(func))
                .Build();
        }

        public async Task<PlayerDataResponse> GetUserData(CancellationToken stopToken)
        {
            // Same pipeline as SaveUserData, wrapped around _api.GetData, which takes no
            // arguments.
            return await Exec
                .AsyncBlock(() => _api.GetData())
                .With(func => _executionStrategies.RetryOnAuthException<PlayerDataResponse, ApiResponseException>(func))
                .With(func => _executionStrategies.IgnoreException<AppException, PlayerDataResponse>(func))
                .Build();
        }
    }
}
