/*
 * Plain data holder that pairs a session token with a refresh token.
 */
using Newtonsoft.Json;

namespace ColorGarden.Dto.Authentication
{
    public class LoginResponse
    {
        public string sessionToken;
        public string refreshToken;
    }
}
