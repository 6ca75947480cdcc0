// Stands in for the game's auth server (register, login, refresh) and user-data server (get/set-user-data) on 127.0.0.1.
using System;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Server
{
    public static class ServerHost
    {
        private const int RefreshTokenExpired = -1102;
        private const int SessionNotValid = -1104;
        private const int BadRequest = -1;

        // Options: --urls http://127.0.0.1:PORT, --session-seconds (default 3600), --refresh-seconds (default 30 days).
        public static WebApplication Build(string[] args)
        {
            WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            IConfiguration config = builder.Configuration;
            var store = new AccountStore(TimeSpan.FromSeconds(config.GetValue("session-seconds", 3600.0)),
                TimeSpan.FromSeconds(config.GetValue("refresh-seconds", 2592000.0)));
            WebApplication app = builder.Build();

            app.MapPost("/auth/register/android", async (HttpRequest request) => Register(store, Text(await ReadJson(request), "androidId")));
            app.MapPost("/auth/register/apple", async (HttpRequest request) => Register(store, Text(await ReadJson(request), "idForVendor")));
            app.MapPost("/auth/login", async (HttpRequest request) => Exchange(store, Text(await ReadJson(request), "loginToken"), "login"));
            app.MapPost("/auth/refresh", async (HttpRequest request) => Exchange(store, Text(await ReadJson(request), "refreshToken"), "refresh"));
            app.MapGet("/user/get-user-data", (HttpRequest request) =>
            {
                int userId = store.FindSession(request.Query["sessionToken"]);
                return userId == 0
                    ? Results.Json(new { resultCode = SessionNotValid }, statusCode: 401)
                    : Results.Json(new { userData = store.GetData(userId), userId });
            });
            app.MapPost("/user/set-user-data", async (HttpRequest request) =>
            {
                int userId = store.FindSession(request.Query["sessionToken"]);
                JsonElement userData = Field(await ReadJson(request), "userData");
                if (userId == 0)
                {
                    return Results.Json(new { resultCode = SessionNotValid, isSuccess = false }, statusCode: 401);
                }
                if (userData.ValueKind == JsonValueKind.Undefined)
                {
                    return Results.Json(new { resultCode = BadRequest, isSuccess = false }, statusCode: 400);
                }
                store.SetData(userId, userData);
                return Results.Json(new { isSuccess = true });
            });
            AnalyticsReceiver.Map(app);
            return app;
        }

        internal static async Task<JsonElement> ReadJson(HttpRequest request)
        {
            try
            {
                using JsonDocument document = await JsonDocument.ParseAsync(request.Body);
                return document.RootElement.Clone();
            }
            catch (JsonException)
            {
                return default;
            }
        }

        internal static async Task<string> ReadText(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body);
            return await reader.ReadToEndAsync();
        }

        internal static JsonElement Field(JsonElement json, string name)
        {
            return json.ValueKind == JsonValueKind.Object && json.TryGetProperty(name, out JsonElement value) ? value : default;
        }

        internal static string Text(JsonElement json, string name)
        {
            JsonElement value = Field(json, name);
            return value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        private static IResult Register(AccountStore store, string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
            {
                return Results.Json(new { code = BadRequest }, statusCode: 400);
            }
            (string loginToken, bool first) = store.Register(deviceId);
            return Results.Json(new { loginToken, firstRegistration = first });
        }

        private static IResult Exchange(AccountStore store, string token, string kind)
        {
            (string Session, string Refresh)? tokens = store.Exchange(token, kind);
            return tokens == null
                ? Results.Json(new { code = RefreshTokenExpired }, statusCode: 401)
                : Results.Json(new { sessionToken = tokens.Value.Session, refreshToken = tokens.Value.Refresh });
        }
    }
}
