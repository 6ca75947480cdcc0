/*
 * Field set for a token refresh, with the same names AuthenticationApi.Refresh sends.
 */
namespace ColorGarden.Dto.Authentication
{
    public class RefreshRequest
    {
        public string refreshToken;
        public string clientType;
        public string clientVersion;
        public string timeZone;
    }
}
