/*
 * Declares the IDtoFormatter interface and a JsonFormatter class implementing it, both without
 * members.
 */
namespace ApiCommunication.API.Infra
{
    public interface IDtoFormatter
    {
    }

    public class JsonFormatter : IDtoFormatter
    {
    }
}
