/*
 * Obtains a fresh user session and saves it. Authenticate takes the refresh path when the current
 * session carries a refresh token, and the full register-then-login path otherwise. A successful
 * result is written both to GameSession and to local storage, where RestoreUserSessionService can
 * read it back later. A refresh that is rejected with an auth error code falls back to the full
 * path.
 */
using System;
using ApiCommunication.Exceptions;
using ColorGarden.Authentication.Api;
using ColorGarden.Player;
using Infra.Communication;
using Infra.Core;
using System.Threading.Tasks;
using ColorGarden.Communication.Authentication.Standalone;
using ColorGarden.Dto.Authentication;
using XLog;
using Infra.Logging;

namespace ColorGarden.Communication.Authentication.Login
{
    public class LoginService : ILoginService
    {
        private static readonly Logger Log = LogManager.Default.GetLogger(nameof(LoginService));

        private readonly GameSession _gameSession;
        private readonly ILocalStorage _localStorage;
        private readonly IAuthenticationApi _authenticationApi;

        public LoginService(GameSession gameSession, ILocalStorage localStorage,
            IAuthenticationApi authenticationApi)
        {
            _gameSession = gameSession;
            _localStorage = localStorage;
            _authenticationApi = authenticationApi;
        }

        public async Task<bool> Authenticate()
        {
            UserSession newSession;
            // The pattern matches any non-null token, including an empty one.
            if (_gameSession.UserSession?.RefreshToken is { } refreshToken)
            {
                newSession = await RefreshAuthentication(refreshToken);
            }
            else
            {
                newSession = await AuthenticateInternal();
            }

            // Null comes only from a refresh that failed with a non-auth error. Failures in
            // register or login throw out of Authenticate instead of returning false.
            if (newSession != null)
            {
                _gameSession.UpdateUserSession(newSession);
                _localStorage.SetData(newSession);
                return true;
            }

            return false;
        }

        private async Task<UserSession> RefreshAuthentication(string refreshToken)
        {
            try
            {
                var refreshResponse = await _authenticationApi.Refresh(refreshToken);
                return new UserSession(refreshResponse.sessionToken, refreshResponse.refreshToken);
            }
            catch (ApiResponseException e) when (ResponseErrorCode.AuthErrors.Contains(e.ErrorCode))
            {
                Log.Warn(LogGroups.Authentification,
                    "Failed to refresh login session. Start authentication flow.", e);
                // For the codes in ResponseErrorCode.AuthErrors, the refresh is abandoned and a
                // new registration and login run in its place.
                return await AuthenticateInternal();
            }
            catch (Exception e)
            {
                Log.Warn(LogGroups.Authentification, "Failed to refresh login session.", e);
                return null;
            }
        }

        private async Task<UserSession> AuthenticateInternal()
        {
            Log.Debug(LogGroups.Authentification, "Start authentication through registration flow.");
            var registerResponse = await _authenticationApi.StandaloneRegister();
            // The login token from registration is used at once and is never stored, so every full
            // authentication registers again.
            var loginResponse = await _authenticationApi.StandaloneLogin(registerResponse.LoginToken);
            return new UserSession(loginResponse.sessionToken, loginResponse.refreshToken);
            
        }
    }
}
