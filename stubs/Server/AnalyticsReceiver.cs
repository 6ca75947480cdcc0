// Stands in for the analytics collectors: the HTTP events URLs and the SQS SendMessage call (AWS JSON protocol); prints each event decoded.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace Server
{
    public static class AnalyticsReceiver
    {
        private const string AwsJson = "application/x-amz-json-1.0";
        private static readonly JsonSerializerOptions _awsOptions = new JsonSerializerOptions();

        public static void Map(WebApplication app)
        {
            app.MapPost("/events", async (HttpRequest request) => Print("event", await ServerHost.ReadText(request)) ? Results.Ok() : Results.BadRequest());
            app.MapPost("/debug-events", async (HttpRequest request) => Print("event debug", await ServerHost.ReadText(request)) ? Results.Ok() : Results.BadRequest());
            app.MapPost("/{**queuePath}", SendMessage);
        }

        /// <summary>
        /// Unlike Amazon SQS, which queues the message for consumers and rejects requests it cannot
        /// authenticate, this only prints the message and never checks the request's signature.
        /// </summary>
        private static async Task<IResult> SendMessage(HttpRequest request)
        {
            JsonElement body = await ServerHost.ReadJson(request);
            string message = ServerHost.Text(body, "MessageBody");
            if (request.Headers["X-Amz-Target"] != "AmazonSQS.SendMessage" || message == null)
            {
                return Results.Json(new { __type = "com.amazonaws.sqs#InvalidAction", message = "Only SendMessage with a MessageBody is served here" }, _awsOptions, AwsJson, 400);
            }
            Print("event sqs " + ServerHost.Text(body, "QueueUrl")?.TrimEnd('/').Split('/')[^1], message);
            string md5 = Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(message)));
            return Results.Json(new { MD5OfMessageBody = md5, MessageId = Guid.NewGuid().ToString() }, _awsOptions, AwsJson);
        }

        // One line per event: [label] EventName {properties}
        private static bool Print(string label, string base64)
        {
            try
            {
                using JsonDocument document = JsonDocument.Parse(Convert.FromBase64String(base64.Trim()));
                JsonElement root = document.RootElement;
                Console.WriteLine($"[{label}] {ServerHost.Text(root, "event")} {ServerHost.Field(root, "properties").GetRawText()}");
                return true;
            }
            catch (Exception)
            {
                Console.WriteLine($"[{label}] not a base64 JSON event: {base64}");
                return false;
            }
        }
    }
}
