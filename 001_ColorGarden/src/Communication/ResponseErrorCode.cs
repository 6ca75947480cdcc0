/*
 * Server error codes treated as authentication failures. LoginService and the relogin conveyor
 * step check AuthErrors to decide whether to re-authenticate.
 */
using System.Collections.Generic;

namespace ColorGarden.Communication
{
    public class ResponseErrorCode
    {
        public const long RefreshTokenExpired = -1102;
        public const long SessionNotValid = -1104;

        public static List<long>
            AuthErrors = new List<long>()
            {
                RefreshTokenExpired,
                SessionNotValid
            };
    }
}
