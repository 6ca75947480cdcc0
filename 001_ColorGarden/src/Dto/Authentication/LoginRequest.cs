/*
 * Plain data holder for a login token plus the client's type, version and time zone.
 */
using Newtonsoft.Json;

namespace ColorGarden.Dto.Authentication
{
    public class LoginRequest
    {
        public string loginToken;
        public string clientType;
        public string clientVersion;
        public string timeZone;
    }
}
