using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GameHostTests
{
    // Jobs A1–A6 and B1: the game from its start, driven through the host against the server stand-in.
    public class StartAndLobbyTests : PrefsFolderTests
    {
        [Fact]
        public async Task AFirstRunSignsInShowsTheTermsAndAgreeLoadsTheGameScene_ASecondRunKeepsTheSessionAndShowsTheLobby()
        {
            await using var server = await GameServer.Start();
            await using (var first = GameHost.Start(server.Url, Prefs))
            {
                var loader = await first.ShowWhen("LoaderCanvas", "TermsPopup/_agreeButton [button]");
                Assert.DoesNotContain(loader, l => l.Contains("LoadingPanel"));
                Assert.Equal(new[] { "/auth/register/android", "/auth/login" }, Api(server.Requests()));
                await FirstRun(first);
                Assert.Contains(await first.Show("Grass"), l => l.EndsWith("Grass/_nameLabel \"Grass\""));
                Assert.DoesNotContain(await first.Show("LoaderCanvas"), l => l.StartsWith("LoaderCanvas"));
                await first.Quit();
            }
            var requests = server.Requests();
            Assert.Contains("event:GDPR", requests);
            Assert.Contains("/user/get-user-data", requests);

            await using var second = GameHost.Start(server.Url, Prefs);
            await second.ShowWhen("Tiles", "WorldTile[3,2]");
            second.Send("wait 1");
            var lobby = await second.Show();
            Assert.Equal(12, lobby.Count(l => Regex.IsMatch(l, @"/Tiles/WorldTile\[[0-3],[0-2]\] \[tap\]$")));
            Assert.DoesNotContain(lobby, l => l.Contains("TermsPopup") || l.Contains("Block:"));
            Assert.Contains(lobby, l => l.EndsWith("_titleLabel \"Outdoor\""));
            foreach (var label in new[] { "BlockBox/_energyLabel \"10\"", "Coins/_coinsLabel \"1\\d\\d\"", "_starsView/_starsAmount \"0\"", "BlockBox/_timerLabel \"00:00:\\d\\d\"" })
            {
                Assert.Contains(lobby, l => Regex.IsMatch(l, "TopPanel/" + label + "$"));
            }
            Assert.Contains(await second.Show("WorldTile[0,2]"), l => l.EndsWith("WorldTile[0,2]/_vipLock"));
            Assert.Equal(new[] { "/auth/refresh", "/user/get-user-data" }, Api(server.Requests()));
        }

        [Fact]
        public async Task ServerDataWithAHigherCachedIdWins_ALowerOneIsIgnored()
        {
            await using var server = await GameServer.Start();
            await using (var first = GameHost.Start(server.Url, Prefs))
            {
                await first.ShowWhen("LoaderCanvas", "_agreeButton");
                await FirstRun(first);
                await first.Quit();
            }
            var stored = JObject.Parse(File.ReadAllText(Prefs));
            var session = (string)JObject.Parse((string)stored["UserSession"])["SessionToken"];
            var progress = JObject.Parse((string)stored["Player_Progress_2"]);
            progress["StarsCollected"] = 7;
            progress["CachedId"] = (double)progress["CachedId"] + 100;
            await Upload(server, session, progress);
            await using (var second = GameHost.Start(server.Url, Prefs))
            {
                await second.ShowWhen("_starsAmount", "_starsAmount \"7\"");
                await second.Quit();
            }

            progress["StarsCollected"] = 3;
            progress["CachedId"] = 1;
            await Upload(server, session, progress);
            await using var third = GameHost.Start(server.Url, Prefs);
            await third.ShowWhen("Tiles", "WorldTile[3,2]");
            Assert.Contains(await third.Show("_starsAmount"), l => l.EndsWith("_starsAmount \"7\""));
        }

        [Fact]
        public async Task AnUnreachableServerStillReachesTheGameScene()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            await using var game = GameHost.Start($"http://127.0.0.1:{port}/", Prefs);
            await game.ShowWhen("LoaderCanvas", "_agreeButton");
            await FirstRun(game);
            Assert.Contains(await game.Show("_energyLabel"), l => l.EndsWith("_energyLabel \"10\""));
        }

        [Fact]
        public async Task LeavingAColouredTileSavesToTheServer_AnExpiredSessionIsRenewedOnTheWay()
        {
            await using var server = await GameServer.Start("--session-seconds", "3");
            await using (var first = GameHost.Start(server.Url, Prefs))
            {
                await first.ShowWhen("LoaderCanvas", "_agreeButton");
                await FirstRun(first);
                await first.Quit();
            }
            await using var game = GameHost.Start(server.Url, Prefs);
            await game.ShowWhen("Tiles", "WorldTile[3,1]");
            game.Send("tap WorldTile[3,1]");
            await game.ShowWhen("Popups", "SpentEnergyForColorTilePopup/_submitButton");
            game.Send("tap SpentEnergyForColorTilePopup/_submitButton");
            await game.ShowWhen("BlockSelector", "Grass/_button");
            game.Send("tap Grass/_button", "tap Block:[0,0,0]", "wait 3.5");
            server.Requests();
            game.Send("tap _backButton");
            await game.ShowWhen("Tiles", "WorldTile[3,1]");
            Assert.Equal(new[] { "/user/set-user-data", "/auth/refresh", "/user/set-user-data" }, Api(await server.WaitFor("/user/set-user-data", 2)));
        }

        // Agree on the terms; the game scene loads and, on a first run, the tutorial opens tile (3,2).
        private static async Task FirstRun(GameHost game)
        {
            game.Send("tap _agreeButton");
            await game.WaitFor("LoadSceneController: Loading takes");
            await game.ShowWhen("Blocks", "Block:[7,0,1] [tap]");
        }

        private static string[] Api(string[] requests)
        {
            return requests.Where(r => r.StartsWith("/auth/") || r.StartsWith("/user/")).ToArray();
        }

        private static async Task Upload(GameServer server, string session, JObject progress)
        {
            using var client = new HttpClient();
            var body = new StringContent(new JObject { ["userData"] = progress }.ToString(), Encoding.UTF8, "application/json");
            var response = await client.PostAsync(server.Url + "user/set-user-data?sessionToken=" + session, body);
            response.EnsureSuccessStatusCode();
        }
    }
}
