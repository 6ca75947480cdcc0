/*
 * Registration reply; LoginService passes LoginToken straight into the login call.
 */
namespace ColorGarden.Dto.Authentication
{
    public class RegistrationResponse
    {
        public string loginToken;
        public bool firstRegistration;

        public string LoginToken => loginToken;

        public bool FirstRegistration => firstRegistration;
    }
}
