/*
 * Startup service that loads a previously saved UserSession from local storage and installs it in
 * GameSession, which lets LoginService.Authenticate take the refresh path. When nothing is stored
 * it leaves the session untouched. The work is synchronous, and the returned task is already
 * completed.
 */
using System.Threading;
using System.Threading.Tasks;
using ColorGarden.Player;
using Infra.Core;

namespace ColorGarden.Communication.Authentication.Login
{
    public class RestoreUserSessionService : IService
    {
        private readonly ILocalStorage _localStorage;
        private readonly GameSession _gameSession;

        public RestoreUserSessionService(ILocalStorage localStorage, GameSession gameSession)
        {
            _localStorage = localStorage;
            _gameSession = gameSession;
        }

        public Task Initialize(CancellationToken stopToken)
        {
            var userSession = _localStorage.GetData<UserSession>();
            if (userSession != null)
            {
                _gameSession.UpdateUserSession(userSession);
            }

            return Task.FromResult(true);
        }
    }
}
