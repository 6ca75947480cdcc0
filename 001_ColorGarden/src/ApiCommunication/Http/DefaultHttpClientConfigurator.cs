namespace ApiCommunication.Http
{
    public interface IHttpClientConfigurator
    {
    }

    public class DefaultHttpClientConfigurator : IHttpClientConfigurator
    {
    }
}
