/*
 * Plain data holder with five public string fields that identify an Android device and client.
 */
using Newtonsoft.Json;

namespace ColorGarden.Dto.Authentication
{
    public class AndroidRegistrationRequest
    {
        public string androidId;
        public string clientTypeName;
        public string guid;
        public string idForAdvertiser;
        public string serialNumber;
    }
}
