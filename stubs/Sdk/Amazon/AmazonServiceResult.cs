// Stand-in for the callback types of the Unity build of the AWS SDK (the AWSSDK package has only Task methods).
using System;

namespace Amazon.Runtime
{
    public delegate void AmazonServiceCallback<TRequest, TResponse>(AmazonServiceResult<TRequest, TResponse> result);

    public class AmazonServiceResult<TRequest, TResponse>
    {
        public TResponse Response { get; internal set; }
        public Exception Exception { get; internal set; }
    }
}
