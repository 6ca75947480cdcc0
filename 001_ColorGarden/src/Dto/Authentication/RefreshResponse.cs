/*
 * The refresh reply reuses the LoginResponse fields and adds capitalized read-only accessors.
 */
namespace ColorGarden.Dto.Authentication
{
    public class RefreshResponse : LoginResponse
    {
        public string SessionToken => sessionToken;

        public string RefreshToken => refreshToken;
    }
}
