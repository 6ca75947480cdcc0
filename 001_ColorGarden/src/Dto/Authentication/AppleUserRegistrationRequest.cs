/*
 * Plain data holder with four public string fields that describe an Apple client.
 */
using Newtonsoft.Json;

namespace ColorGarden.Dto.Authentication
{
    public class AppleUserRegistrationRequest
    {
        public string clientTypeName;
        public string guid;
        public string idForVendor;
        public string idForAdvertiser;
    }
}
