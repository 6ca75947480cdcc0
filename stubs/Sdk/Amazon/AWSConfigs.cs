// Stands in for the HTTP client choice of the engine-flavoured AWS SDK's AWSConfigs (the package's Amazon.AWSConfigs has none); the package always uses its own client.
public static class AWSConfigs
{
    public enum HttpClientOption
    {
        UnityWebRequest
    }

    public static HttpClientOption HttpClient { get; set; }
}
