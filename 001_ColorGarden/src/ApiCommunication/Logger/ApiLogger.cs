/*
 * Declares IApiLogger and an ApiLogger class implementing it, both without members.
 */
namespace ApiCommunication.Logger
{
    public interface IApiLogger
    {
    }

    public class ApiLogger : IApiLogger
    {
    }
}
