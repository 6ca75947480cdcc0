/*
 * Tests run the game as a separate process through GameHost, with the game prefs seeded by Prepare
 * through WritePrefs. They send tap and lifecycle commands and wait on the text lines the game
 * prints and on the request paths and event names GameServer records. Most tests start a fresh
 * GameServer and point the host at its URL. Tests that need a clean first launch give the host its
 * own prefs file in _folder. Scheduling, audio, URL and notification lines are read as text, and
 * When parses the time out of a scheduled line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GameHostTests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GameServicesTests
{
    // Jobs E1–E5: analytics, notifications, localization, sounds and config, driven through the host against the server stand-in.
    public class ServicesTests : PrefsFolderTests
    {
        [Fact]
        public async Task EventsReachTheServerBySqs_ByHttpPostWithSqsOff_AStorePurchaseSendsInAppEvents_PauseAndQuitEndTheSession()
        {
            // Ten energy with terms and tutorial done, so the game opens straight on the map.
            Prepare(10, DateTime.Now);
            await using var server = await GameServer.Start();
            await using (var game = GameHost.Start(server.Url, Prefs))
            {
                var start = await server.WaitFor("event:Session_Start");
                // With SQS on, events reach the server root rather than /events.
                Assert.Contains("/", start);
                Assert.DoesNotContain("/events", start);
                await game.ShowWhen("BlockBox", "_addEnergyButton");
                game.Send("tap _addEnergyButton");
                var store = await game.ShowWhen("PurchaseStore", "coins.small/_buyButton");
                // The first space-separated token of the matching line is the element path that
                // the tap command takes.
                game.Send("tap " + store.First(l => l.Contains("coins.small/_buyButton")).Split(' ')[0]);
                await server.WaitFor("event:InApp_Purchase", 2);
                game.Send("pause", "resume");
                await server.WaitFor("event:Session_End");
                await game.Quit();
            }
            Assert.DoesNotContain("event:Session_Start", await server.WaitFor("event:Session_End"));

            // Second launch with SQS off: events are posted to /events instead.
            await using var http = GameHost.Start(server.Url, Prefs, "--no-sqs");
            var requests = await server.WaitFor("event:Session_Start");
            Assert.Contains("/events", requests);
            Assert.DoesNotContain("/", requests);
        }

        [Fact]
        public async Task OnPauseTheDailyRemindersAreScheduled_OpeningOneSendsNotificationClicked()
        {
            await using var server = await GameServer.Start();
            await using var game = GameHost.Start(server.Url, Prefs);
            await game.WaitFor("auth result");
            game.Send("pause");
            // Pausing schedules daily reminder id 1, and its text ends the scheduled line.
            Assert.EndsWith("text \"☝️ Your garden misses you! Come back and colour a tile ☝️\"", await game.WaitFor("scheduled id=1"));
            await game.WaitFor("scheduled id=2");
            await game.WaitFor("scheduled id=7");
            // Resumes, then opens reminder 2 as though the player had tapped it.
            game.Send("resume", "notify 2");
            await game.WaitFor("[host] notification opened");
            await server.WaitFor("event:Notification_Clicked");
        }

        [Fact]
        public async Task RemindersFallOneTwoAndSevenDaysOn_ThePacksOneAtTheEnergyUpdateOnlyWhileNotifyMeIsOn_NoneOffThePhones()
        {
            // Zero energy with the update 50 seconds ahead, so colouring a tile leads to
            // OutOfEnergyPopup.
            var update = DateTime.Now.AddSeconds(50);
            Prepare(0, update);
            await using var server = await GameServer.Start();
            await using (var game = GameHost.Start(server.Url, Prefs, "--platform", "IPhonePlayer"))
            {
                await game.ShowWhen("Tiles", "WorldTile[3,1]");
                game.Send("tap WorldTile[3,1]");
                await game.ShowWhen("Popups", "SpentEnergyForColorTilePopup/_submitButton");
                game.Send("tap SpentEnergyForColorTilePopup/_submitButton");
                await game.ShowWhen("OutOfEnergyPopup", "_switchButton");
                game.Send("tap _switchButton");
                // Switching notify-me on schedules pack reminder id 3 at the energy update time,
                // to within a second.
                Assert.Equal(update, When(await game.WaitFor("scheduled id=3")), TimeSpan.FromSeconds(1));
                game.Send("pause");
                foreach (var (id, days) in new[] { (1, 1), (2, 2), (7, 7) })
                {
                    // Reminders 1, 2 and 7 fall that many days from now, to within a minute.
                    Assert.Equal(DateTime.Now.AddDays(days), When(await game.WaitFor("scheduled id=" + id)), TimeSpan.FromMinutes(1));
                }
                Assert.Equal(update, When(await game.WaitFor("scheduled id=3")), TimeSpan.FromSeconds(1));
                // Turns notify-me off, then pauses again, so the second pause should schedule the
                // daily reminders but not the pack reminder.
                game.Send("resume", "tap _switchButton", "pause", "resume");
                await game.Show("_switchButton");
                // Text after the last "> pause" echo, which covers only the second pause.
                var afterOff = game.Output.Split("> pause")[^1];
                Assert.Contains("scheduled id=7", afterOff);
                Assert.DoesNotContain("scheduled id=3", afterOff);
            }

            // Linux platform with its own prefs file: pausing schedules nothing and prints no
            // notification line.
            await using var linux = GameHost.Start(server.Url, Path.Combine(_folder, "linux.json"), "--platform", "LinuxPlayer");
            await linux.WaitFor("auth result");
            linux.Send("pause", "resume");
            Assert.DoesNotContain("[notification]", await linux.Quit());
        }

        [Fact]
        public async Task TheTermsPopupShowsTheSystemLanguagesTextAndLinks_ChineseGetsTheCnFile()
        {
            await using var server = await GameServer.Start();
            foreach (var (language, text, shown, hidden) in new[] { ("English", "To play, please read", "_termsOfService", "_termsOfServiceCN"), ("Chinese", "开始游戏前", "_termsOfServiceCN", "_termsOfService") })
            {
                // A separate prefs file per language means terms are not yet agreed, so the terms
                // popup appears on each run.
                await using var game = GameHost.Start(server.Url, Path.Combine(_folder, language + ".json"), "--language", language);
                var popup = await game.ShowWhen("TermsPopup", "_agreeButton");
                Assert.Contains(popup, l => l.Contains("/_termsText \"" + text));
                Assert.Contains(popup, l => l.EndsWith("/" + shown + " [button]"));
                Assert.DoesNotContain(popup, l => l.EndsWith("/" + hidden + " [button]"));
                game.Send("tap TermsPopup/" + shown);
                // The tapped link opens the server's terms URL.
                await game.WaitFor("[url] " + server.Url + "terms");
            }
        }

        [Fact]
        public async Task AButtonPressAndAStarArrivalPlayTheirSounds()
        {
            Prepare(10, DateTime.Now);
            await using var server = await GameServer.Start();
            await using var game = GameHost.Start(server.Url, Prefs);
            await game.ShowWhen("Tiles", "WorldTile[3,1]");
            game.Send("tap _galleryButton");
            // Waiting for the tap's echo makes the next audio line belong to this tap.
            await game.WaitFor("> tap _galleryButton");
            Assert.Equal("[audio] ButtonClick", await game.WaitFor("[audio]"));
            game.Send("tap Gallery/_panel/_closeButton", "tap WorldTile[3,1]");
            await game.ShowWhen("Popups", "SpentEnergyForColorTilePopup/_submitButton");
            game.Send("tap SpentEnergyForColorTilePopup/_submitButton");
            await game.ShowWhen("BlockSelector", "Grass/_button");
            // Fills blocks so that colouring the tile earns a star.
            game.Send("tap Grass/_button", "tap Block:[0,0,0]", "tap Block:[1,0,1]");
            await game.ShowWhen("BlockSelector", "Soil/_button");
            game.Send("tap Soil/_button", "tap Block:[0,1,0]");
            Assert.Equal("[audio] StarGained", await game.WaitFor("[audio]"));
        }

        [Fact]
        public async Task TheConfigLoadsAtStart_DebugModeFollowsTheDebugOption()
        {
            await using var server = await GameServer.Start();
            // --debug sends events to /debug-events, and --no-sqs makes them HTTP posts, so the
            // paths can be checked.
            await using var game = GameHost.Start(server.Url, Prefs, "--debug", "--no-sqs");
            var requests = await server.WaitFor("event:Session_Start");
            Assert.Contains("/debug-events", requests);
            Assert.DoesNotContain("/events", requests);
            Assert.DoesNotContain("[LorleNia]", await game.Quit());
        }

        // Terms agreed and the tutorial done, with this energy and its next update.
        private void Prepare(int energy, DateTime update)
        {
            // Progress JSON in the shape WritePrefs stores: last map, energy with its next update,
            // and paid coins with their accumulation rate.
            var progress = new JObject
            {
                ["LastMapPlayed"] = "1_OutDoor",
                ["GameWealth"] = new JObject
                {
                    ["BlockEnergy"] = new JObject { ["Amount"] = energy, ["UpdateDate"] = update },
                    ["PaidCoins"] = new JObject { ["Amount"] = 100.0, ["CoinsPerMin"] = 1.0, ["LastAccumulationCoinsDate"] = DateTime.Now }
                }
            };
            WritePrefs(progress);
        }

        private static DateTime When(string scheduled)
        {
            // Reads the text after " at " as date and time in yyyy-MM-dd HH:mm:ss form with
            // invariant culture. A line without it yields an empty string, and ParseExact then
            // throws.
            return DateTime.ParseExact(Regex.Match(scheduled, @" at (\S+ \S+) ").Groups[1].Value, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }
}
