/*
 * Tests sign-in and user-data calls by building a fresh Zenject container for each simulated game
 * launch, pointing its CommunicationSettings at a locally started server, initializing every
 * resolved IService and then signing in through the execution strategies. Middleware on each
 * server records every request path into a shared queue and aborts the connection when the path
 * equals _dropped. Requests drains that queue, so each assertion sees only the paths since the
 * previous drain. Prefs live in a temporary folder set in InitializeAsync, so launches within one
 * test share the stored session. DisposeAsync disposes every started server and then deletes that
 * folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using ApiCommunication.Exceptions;
using Assets.Core.LorleNia.Scripts.Meta;
using ColorGarden;
using ColorGarden.Api;
using ColorGarden.Communication;
using ColorGarden.Installers;
using ColorGarden.Player;
using Core;
using Infra.Communication;
using Infra.Communication.Strategy;
using Infra.Core;
using Microsoft.AspNetCore.Builder;
using Server;
using UnityEngine;
using Xunit;
using Zenject;

namespace GameNetworkTests
{
    /// <summary>
    /// Parallel runs are turned off because the prefs file is set process-wide through the static
    /// EngineHost, and tests running at the same time would overwrite each other's stored session.
    /// </summary>
    [CollectionDefinition(nameof(SignInAndUserDataTests), DisableParallelization = true)]
    public class NetworkCollection
    {
    }

    // Jobs A2, A4's fetch and A6: the game's network classes, bound as its installers bind them, against the server stand-in.
    [Collection(nameof(SignInAndUserDataTests))]
    public class SignInAndUserDataTests : IAsyncLifetime
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own temporary
        /// folder and prefs file.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("network-tests").FullName;
        private readonly List<WebApplication> _servers = new List<WebApplication>();
        /// <summary>
        /// Concurrent because the middleware enqueues on server request threads while the test
        /// thread drains the queue.
        /// </summary>
        private readonly ConcurrentQueue<string> _requests = new ConcurrentQueue<string>();
        private string _url;
        /// <summary>
        /// Request path the middleware aborts instead of serving; null lets every request through.
        /// </summary>
        private string _dropped;

        public async Task InitializeAsync()
        {
            EngineHost.SetPrefsFile(Path.Combine(_folder, "prefs.json"));
            // Default server used by most tests; the session-expiry test starts a second one with
            // a short session lifetime.
            _url = await StartServer();
        }

        public async Task DisposeAsync()
        {
            foreach (var server in _servers)
            {
                await server.DisposeAsync();
            }
            Directory.Delete(_folder, true);
        }

        [Fact]
        public async Task FirstRunRegistersAndLogsInAndStoresTheSession_ALaterRunRefreshesIt()
        {
            // First launch has no stored session, so sign-in has to register and then log in.
            var first = await Run(_url);
            Assert.True(await SignIn(first));
            Assert.Equal(new[] { "/auth/register/android", "/auth/login" }, Requests());
            var session = first.Resolve<GameSession>().UserSession;
            Assert.NotNull(session.SessionToken);
            // A new PlayerPrefsLocalStorage reads the refresh token back from the prefs file,
            // which shows it was persisted.
            Assert.Equal(session.RefreshToken, new PlayerPrefsLocalStorage().GetData<UserSession>().RefreshToken);

            // A second container stands for a later launch: after Initialize its GameSession
            // already holds the stored refresh token, before any sign-in.
            var later = await Run(_url);
            Assert.Equal(session.RefreshToken, later.Resolve<GameSession>().UserSession.RefreshToken);
            Assert.True(await SignIn(later));
            // With a stored session only a refresh is sent, and it issues a new session token.
            Assert.Equal(new[] { "/auth/refresh" }, Requests());
            Assert.NotEqual(session.SessionToken, later.Resolve<GameSession>().UserSession.SessionToken);
        }

        [Fact]
        public async Task AFailedRefreshRegistersAndLogsInAgain()
        {
            // Seeds a session the server never issued, so the refresh is rejected and sign-in
            // falls back to registering.
            new PlayerPrefsLocalStorage().SetData(new UserSession("stale-session", "stale-refresh"));
            var game = await Run(_url);
            Assert.True(await SignIn(game));
            Assert.Equal(new[] { "/auth/refresh", "/auth/register/android", "/auth/login" }, Requests());
            // The rejected refresh token is replaced in storage by the new session's token.
            Assert.NotEqual("stale-refresh", new PlayerPrefsLocalStorage().GetData<UserSession>().RefreshToken);
        }

        [Fact]
        public async Task ARefreshLostToTheNetworkKeepsTheStoredSession()
        {
            await SignIn(await Run(_url));
            var stored = new PlayerPrefsLocalStorage().GetData<UserSession>().RefreshToken;
            // Drains the register and login paths of the first launch so the next assertion sees
            // only the second launch.
            Requests();
            // Aborting the refresh connection looks like a network failure to the client, not like
            // a rejection by the server.
            _dropped = "/auth/refresh";
            // Sign-in reports false, and unlike a rejected refresh it does not re-register or
            // overwrite the stored token.
            Assert.False(await SignIn(await Run(_url)));
            Assert.DoesNotContain("/auth/register/android", Requests());
            Assert.Equal(stored, new PlayerPrefsLocalStorage().GetData<UserSession>().RefreshToken);

            // Once requests are no longer dropped, the same stored token refreshes without error,
            // which shows the failure left it valid.
            _dropped = null;
            Assert.True(await SignIn(await Run(_url)));
            Assert.Equal(new[] { "/auth/refresh" }, Requests());
        }

        [Fact]
        public async Task SavedUserDataIsFetchedBack()
        {
            var game = await Run(_url);
            await SignIn(game);
            var userData = game.Resolve<IUserDataService>();
            // A newly registered user has no saved data: the result itself is non-null but its
            // userData is null.
            Assert.Null((await userData.GetUserData(CancellationToken.None)).userData);

            var progress = new PlayerProgressData { StarsCollected = 5, CachedId = 7 };
            // The fetch looks the tile up by the key "1_OutDoor,3,2", which is the map id followed
            // by x and y.
            progress.TilesPersistency.AddTile(new TileState { MapId = "1_OutDoor", Coords = new Coords2D { x = 3, y = 2 }, EarnedStars = 2 });
            Assert.True((await userData.SaveUserData(progress, CancellationToken.None)).isSuccess);

            var fetched = await userData.GetUserData(CancellationToken.None);
            Assert.Equal(7, fetched.userData.CachedId);
            Assert.Equal(5, fetched.userData.StarsCollected);
            Assert.Equal(2, fetched.userData.TilesPersistency.GetTileState("1_OutDoor,3,2").EarnedStars);
        }

        [Fact]
        public async Task AnExpiredSessionIsRenewedAndTheCallRetried()
        {
            // Sessions on this server last two seconds, and the 2200 ms wait below makes sure the
            // token has expired.
            var game = await Run(await StartServer("--session-seconds", "2"));
            await SignIn(game);
            var expired = game.Resolve<GameSession>().UserSession.SessionToken;
            await Task.Delay(2200);
            // Drains the sign-in paths so only the save and its recovery remain.
            Requests();

            Assert.True((await game.Resolve<IUserDataService>().SaveUserData(new PlayerProgressData(), CancellationToken.None)).isSuccess);
            // The first save is rejected with the expired token, a refresh follows, and the
            // retried save succeeds.
            Assert.Equal(new[] { "/user/set-user-data", "/auth/refresh", "/user/set-user-data" }, Requests());
            Assert.NotEqual(expired, game.Resolve<GameSession>().UserSession.SessionToken);
        }

        [Fact]
        public async Task AnUnreachableServerGivesTheCallerItsDefault()
        {
            // Binding to port 0 gets a free port from the OS. Stopping the listener leaves nothing
            // on that port, so connections are refused.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var game = await Run($"http://127.0.0.1:{port}/");
            Assert.False(await SignIn(game));
            // A failed sign-in leaves no session in GameSession.
            Assert.Null(game.Resolve<GameSession>().UserSession);
            var userData = game.Resolve<IUserDataService>();
            // With the server unreachable, both calls return null instead of throwing.
            Assert.Null(await userData.GetUserData(CancellationToken.None));
            Assert.Null(await userData.SaveUserData(new PlayerProgressData(), CancellationToken.None));
        }

        [Fact]
        public async Task AServerErrorUnderTheReconnectPopupReachesTheCaller()
        {
            var game = await Run(_url);
            // The call is made without signing in. The server's error reply must come out of
            // RetryIfNoInternetWithReconnectPopup as ApiResponseException rather than being
            // retried or swallowed.
            await Assert.ThrowsAsync<ApiResponseException>(() => game.Resolve<IExecutionStrategies>()
                .RetryIfNoInternetWithReconnectPopup(() => game.Resolve<IPlayerDataApi>().GetData(), null, CancellationToken.None));
        }

        [Fact]
        public async Task ASilentServerEndsEachTryAtTheGamesTimeout()
        {
            // A started listener that never accepts still completes TCP connects through the OS
            // backlog, but nothing reads or answers, so each request waits until the client times
            // out.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var game = await Run($"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/");
                var watch = Stopwatch.StartNew();
                Assert.Null(await game.Resolve<IUserDataService>().GetUserData(CancellationToken.None));
                // The 25 to 60 second window bounds how long the game's timeout allows all tries
                // to take.
                Assert.InRange(watch.Elapsed, TimeSpan.FromSeconds(25), TimeSpan.FromSeconds(60));
            }
            finally
            {
                // Stopped in finally so the port is released even when an assertion throws.
                listener.Stop();
            }
        }

        // The project context's network bindings, then its services initialized in order, as a start of the game does.
        private static async Task<DiContainer> Run(string serverUrl)
        {
            var container = new DiContainer();
            // The service prefixes are joined to ProdUrlBase, which gives the /auth/... and
            // /user/... paths the tests expect, so the base has to end with a slash.
            container.BindInstance(new CommunicationSettings { ProdUrlBase = serverUrl, RegistrationService = "auth/", LoginService = "auth/", UserDataService = "user/" });
            container.Bind<ILocalStorage>().To<PlayerPrefsLocalStorage>().AsSingle();
            NetworkEntitiesInstaller.Install(container);
            AuthServiceInstaller.Install(container);
            // Each service is initialized in the order the list resolves, and one at a time. This
            // is where a stored session is loaded into GameSession before any sign-in.
            foreach (var service in container.Resolve<IList<IService>>())
            {
                await service.Initialize(CancellationToken.None);
            }
            return container;
        }

        // As AuthController signs in.
        private static Task<bool> SignIn(DiContainer game)
        {
            // Authenticate runs under IgnoreException with false as the fallback result. The tests
            // read false as a failed sign-in.
            return game.Resolve<IExecutionStrategies>().IgnoreException<AppException, bool>(() => game.Resolve<ILoginService>().Authenticate(), false, null);
        }

        private async Task<string> StartServer(params string[] options)
        {
            // Port 0 lets the OS choose a free port, and the caller's options follow the --urls
            // pair.
            var server = ServerHost.Build(new[] { "--urls", "http://127.0.0.1:0" }.Concat(options).ToArray());
            server.Use(async (context, next) =>
            {
                _requests.Enqueue(context.Request.Path);
                if (context.Request.Path == _dropped)
                {
                    // Closes the connection without sending a response, so the client sees a
                    // network failure.
                    context.Abort();
                    return;
                }
                await next();
            });
            await server.StartAsync();
            _servers.Add(server);
            // The trailing slash lets the relative service prefixes join onto the base.
            return server.Urls.First() + "/";
        }

        /// <summary>
        /// Empties the queue and returns the paths in arrival order, so a second call right away
        /// returns an empty array.
        /// </summary>
        private string[] Requests()
        {
            var requests = new List<string>();
            while (_requests.TryDequeue(out var request))
            {
                requests.Add(request);
            }
            return requests.ToArray();
        }
    }
}
