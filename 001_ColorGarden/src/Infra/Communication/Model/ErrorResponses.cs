/*
 * Three error reply shapes that differ only in the name and width of their code field.
 */
namespace Infra.Communication.Model
{
    public class JsonErrorResponse
    {
        public long errorCode;
    }

    public class AuthErrorResponse
    {
        public int code;
    }

    public class UserDataErrorResponse
    {
        public int resultCode;
    }
}
