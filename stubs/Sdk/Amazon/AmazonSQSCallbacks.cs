// Stand-in for the callback methods of the Unity build of the AWS SDK's SQS client: each hands on to the AWSSDK.SQS package, sent to the service URL the host sets.
using System;
using System.Threading;
using System.Threading.Tasks;
using Amazon.Runtime;
using Amazon.SQS.Model;

namespace Amazon.SQS
{
    public static class AmazonSQSCallbacks
    {
        // Where every SQS request goes (the host points it at this machine); while unset, calls fail without a request.
        public static string ServiceURL;

        public static void SendMessageAsync(this IAmazonSQS client, string queueUrl, string messageBody, AmazonServiceCallback<SendMessageRequest, SendMessageResponse> callback)
        {
            Call(client, new SendMessageRequest(queueUrl, messageBody), client.SendMessageAsync, callback);
        }

        public static void ReceiveMessageAsync(this IAmazonSQS client, string queueUrl, AmazonServiceCallback<ReceiveMessageRequest, ReceiveMessageResponse> callback)
        {
            Call(client, new ReceiveMessageRequest(queueUrl), client.ReceiveMessageAsync, callback);
        }

        public static void DeleteQueueAsync(this IAmazonSQS client, string queueUrl, AmazonServiceCallback<DeleteQueueRequest, DeleteQueueResponse> callback)
        {
            Call(client, new DeleteQueueRequest(queueUrl), client.DeleteQueueAsync, callback);
        }

        // The callback runs where the call was made: awaiting comes back through the caller's SynchronizationContext (the frame loop's).
        private static async void Call<TRequest, TResponse>(IAmazonSQS client, TRequest request, Func<TRequest, CancellationToken, Task<TResponse>> send, AmazonServiceCallback<TRequest, TResponse> callback)
        {
            var result = new AmazonServiceResult<TRequest, TResponse>();
            try
            {
                if (string.IsNullOrEmpty(ServiceURL))
                {
                    throw new InvalidOperationException("No SQS service URL is set.");
                }
                ((ClientConfig)client.Config).ServiceURL = ServiceURL;
                result.Response = await send(request, CancellationToken.None);
            }
            catch (Exception e)
            {
                result.Exception = e;
            }
            callback(result);
        }
    }
}
