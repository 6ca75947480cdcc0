/*
 * Drives a game process through GameHost, which takes text commands such as tap, type, wait, pause
 * and resume and reports scene lines through Show and ShowWhen, while a GameServer runs alongside.
 * Each test first starts the server, then writes a prepared progress object through the inherited
 * WritePrefs and launches the game through Lobby, which returns only once bought tile (3,2) is on
 * the map. Until polls the scene and Stored polls the prefs file, each until a condition holds or
 * a timeout passes. Buttons and Stars split gallery lines into per-button groups and star states.
 * Because of the await using order, the game is disposed before the server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GameHostTests
{
    // Jobs B2–B9: the lobby of a player past the tutorial (progress prepared in the prefs), driven through the host against the server stand-in.
    public class LobbyTests : PrefsFolderTests
    {
        [Fact]
        public async Task TheWorldArrowsWrapInTheMapAndInTheGallery_AWorldShortOfStarsShowsItsLock()
        {
            await using var server = await GameServer.Start();
            await using var game = await Lobby(server, Progress(2, 10));
            // Without the "--debug" option passed to Lobby, the debug button is expected to be
            // absent.
            Assert.DoesNotContain(await game.Show("DebugPanel"), l => l.Contains("_debugButton"));
            game.Send("tap _leftButton");
            var garden = await game.ShowWhen("", "_titleLabel \"Garden\"");
            // Progress(2, ...) gives 2 stars against Garden's 4, so its lock view reads "2/4".
            Assert.Contains(garden, l => l.EndsWith("TopPanel/_lockMapView/_starsAmount \"2/4\""));
            game.Send("tap _rightButton");
            // Matching "ockMapView" covers both _lockMapView and _galleryLockMapView, so no lock
            // of either kind may show for the unlocked world.
            Assert.DoesNotContain(await game.ShowWhen("", "_titleLabel \"Outdoor\""), l => l.Contains("ockMapView"));

            game.Send("tap _galleryButton");
            await game.ShowWhen("Gallery", "_gridContainer/LevelButton[");
            game.Send("tap _rightButton");
            var galleryGarden = await game.ShowWhen("", "_galleryLockMapView/_starsAmount \"2/4\"");
            Assert.Contains(galleryGarden, l => l.EndsWith("_titleLabel \"Garden\""));
            game.Send("tap _rightButton");
            var galleryOutdoor = await game.ShowWhen("", "_titleLabel \"Outdoor\"");
            Assert.DoesNotContain(galleryOutdoor, l => l.Contains("ockMapView"));
            Assert.Contains(await game.ShowWhen("Gallery", "_gridContainer/LevelButton["), l => l.EndsWith("Gallery/_panel/_closeButton [button]"));
        }

        [Fact]
        public async Task ATapOnATileFollowsItsState_VipPopup_SpendPopupWhoseCloseDoesNothing_BoughtTileDirectly_OutOfEnergyWhoseRefillOpensTheStore()
        {
            await using var server = await GameServer.Start();
            // With 3 energy, tile (1,1), which costs x3, can be bought exactly once, leaving 0 for
            // the out-of-energy case below.
            await using var game = await Lobby(server, Progress(2, 3));
            game.Send("tap WorldTile[0,2]");
            await game.ShowWhen("VipPopup", "_closeButton");
            // Send queues several commands in one call, and the game runs them in the given order.
            game.Send("tap VipPopup/_closeButton", "tap WorldTile[1,1]");
            await game.ShowWhen("SpentEnergyForColorTilePopup", "_energyCount \"x3\"");
            game.Send("tap SpentEnergyForColorTilePopup/_closeButton");
            // An empty filter shows the whole scene, so this waits until no line anywhere still
            // names the popup.
            var closed = await Until(game, "", l => !l.Any(x => x.Contains("SpentEnergyForColorTilePopup")));
            Assert.Contains(closed, l => l.EndsWith("_energyLabel \"3\""));
            Assert.Contains(closed, l => l.Contains("WorldTile[1,1]"));

            game.Send("tap WorldTile[1,1]");
            await game.ShowWhen("SpentEnergyForColorTilePopup", "_submitButton");
            game.Send("tap SpentEnergyForColorTilePopup/_submitButton");
            var tile = await game.ShowWhen("", "Grass/_button [button]");
            Assert.Contains(tile, l => l.EndsWith("_energyLabel \"0\""));
            // Entering a tile hides the lobby's navigation bar, buttons and tiles.
            Assert.DoesNotContain(tile, l => l.Contains("WorldNavigationBar") || l.Contains("LobbyButtons") || l.Contains("WorldTile"));
            game.Send("tap _backButton");
            await game.ShowWhen("Tiles", "WorldTile[1,1]");
            game.Send("tap WorldTile[1,1]");
            // A tile already bought opens straight away, with no spend popup in between.
            Assert.DoesNotContain(await game.ShowWhen("", "Grass/_button [button]"), l => l.Contains("SpentEnergyForColorTilePopup"));

            game.Send("tap _backButton");
            await game.ShowWhen("Tiles", "WorldTile[1,0]");
            game.Send("tap WorldTile[1,0]");
            // Tile (1,0) asks for 2 energy while the player has 0, so submitting leads to the
            // out-of-energy popup and not into the tile.
            await game.ShowWhen("SpentEnergyForColorTilePopup", "_energyCount \"x2\"");
            game.Send("tap SpentEnergyForColorTilePopup/_submitButton");
            await game.ShowWhen("OutOfEnergyPopup", "_refillButton [button]");
            game.Send("tap OutOfEnergyPopup/_refillButton");
            var store = await game.ShowWhen("", "PurchaseStore/_closeButton [button]");
            Assert.Contains(store, l => l.EndsWith("_energyLabel \"0\""));
            Assert.DoesNotContain(store, l => l.Contains("Grass/_button"));
        }

        [Fact]
        public async Task EnoughStarsOfferTheLockedWorldOnReturnFromATile_NavigateLoadsIt_ItsUnlockAnimationPlaysOnce()
        {
            await using var server = await GameServer.Start();
            // Exactly 4 stars meets Garden's RequiredStars of 4, so it can be offered for
            // unlocking.
            var progress = Progress(4, 10);
            progress["WorldsPersistence"] = JObject.FromObject(new
            {
                _worldStates = new Dictionary<string, object>
                {
                    ["1_OutDoor"] = new { MapId = "1_OutDoor", MapName = "Outdoor", IsMapUnlocked = true, RequiredStars = 0 },
                    ["2_Garden"] = new { MapId = "2_Garden", MapName = "Garden", IsMapUnlocked = false, RequiredStars = 4 }
                }
            });
            await using var game = await Lobby(server, progress);
            Assert.DoesNotContain(await game.Show("Popups"), l => l.Contains("MapUnlockPopup"));
            // On start the unlock is only flagged by the indicator; the popup waits for a return
            // from a tile.
            Assert.Contains(await game.Show("WorldNavigationBar"), l => l.EndsWith("_notifyIndicator"));
            await FromTile(game);
            await game.ShowWhen("Popups", "MapUnlockPopup/_worldNameLabel \"Garden\"");
            game.Send("tap MapUnlockPopup/_closeButton");
            var stayed = await Until(game, "", l => !l.Any(x => x.Contains("MapUnlockPopup")));
            Assert.Contains(stayed, l => l.EndsWith("_titleLabel \"Outdoor\""));

            await FromTile(game);
            await game.ShowWhen("Popups", "MapUnlockPopup/_navigateToUnlockMapButton");
            game.Send("tap _navigateToUnlockMapButton");
            // The animated popup shows the star count, 4, and the map already titled Garden, with
            // no lock view.
            var unlocking = await game.ShowWhen("", "MapUnlockAnimatedPopup/_starsAmount \"4\"");
            Assert.Contains(unlocking, l => l.EndsWith("_titleLabel \"Garden\""));
            Assert.DoesNotContain(unlocking, l => l.Contains("ockMapView"));
            await game.ShowWhen("MapUnlockEffect", "MapUnlockEffect/_visual");
            // Waits for both the animated popup and the effect visual to go away before the server
            // is checked for the unlock event.
            await Until(game, "MapUnlock", l => !l.Any(x => x.Contains("MapUnlockAnimatedPopup") || x.Contains("MapUnlockEffect/_visual")));
            await server.WaitFor("event:Map_Unlocked");

            game.Send("tap _leftButton");
            await game.ShowWhen("", "_titleLabel \"Outdoor\"");
            game.Send("tap _rightButton");
            // Leaving Garden and coming back must not replay any MapUnlock popup or effect.
            Assert.DoesNotContain(await game.ShowWhen("", "_titleLabel \"Garden\""), l => l.Contains("MapUnlock"));
            await game.Quit();
            // SavedProgress is read after Quit, so whatever the game wrote on exit is included.
            var worlds = SavedProgress()["WorldsPersistence"];
            Assert.True((bool)worlds["_worldStates"]["2_Garden"]["IsMapUnlocked"]);
        }

        [Fact]
        public async Task ALastWorldShortOfStarsLoadsWithoutAnErrorWhenNoWorldIsSavedUnlocked()
        {
            await using var server = await GameServer.Start();
            var progress = Progress(2, 10);
            // The last map played is Garden, which neither has enough stars for nor is saved as
            // unlocked, with Outdoor also saved locked.
            progress["LastMapPlayed"] = "2_Garden";
            progress["WorldsPersistence"] = JObject.FromObject(new
            {
                _worldStates = new Dictionary<string, object>
                {
                    ["1_OutDoor"] = new { MapId = "1_OutDoor", MapName = "Outdoor", IsMapUnlocked = false, RequiredStars = 0 },
                    ["2_Garden"] = new { MapId = "2_Garden", MapName = "Garden", IsMapUnlocked = false, RequiredStars = 4 }
                }
            });
            await using var game = await Lobby(server, progress);
            Assert.Contains(await game.ShowWhen("TopPanel", "_lockMapView/_starsAmount \"2/4\""), l => l.EndsWith("_energyLabel \"10\""));
            // The game's output may carry no "[exception]" marker after loading this state.
            Assert.DoesNotContain("[exception]", game.Output);
        }

        [Fact]
        public async Task EnergyRefillsToTheCapAndCoinsCountDown_OfflineGainsComeOnStartAndOnResume_SpendingFromTheCapRestartsTheTimer()
        {
            await using var server = await GameServer.Start();
            // start is taken before the game launches, so the pause below can end at a fixed point
            // after the dates in Progress were set.
            var start = DateTime.Now;
            // Energy 29 with the next unit due in 35 s; the coin date lies 575 s in the past,
            // written as 25 - 600 so the coin timer shows about 25 s left. The expected coins of
            // 120 against the stored 100 show that an offline gain is added on start.
            await using var game = await Lobby(server, Progress(2, 29, energySeconds: 35, coinsSeconds: 25 - 600, harvest: 3));
            // Waits until both the energy and the coin timers are counting in their last minute.
            var lobby = await Until(game, "TopPanel/", l => l.Count(x => Regex.IsMatch(x, "_timerLabel \"00:00:\\d\\d\"$")) == 2);
            Assert.Contains(lobby, l => l.EndsWith("BlockBox/_energyLabel \"29\""));
            Assert.Contains(lobby, l => Regex.IsMatch(l, "BlockBox/_timerLabel \"00:00:[0-3]\\d\"$"));
            Assert.Contains(lobby, l => l.EndsWith("Coins/_coinsLabel \"120\""));
            Assert.Contains(lobby, l => Regex.IsMatch(l, "Coins/_timerLabel \"00:00:[0-2]\\d\"$"));

            // The wait length is computed from start, so the game resumes about 28 s after the
            // dates were set, past the coin timer's 25 s; InvariantCulture keeps a '.' decimal
            // separator in the command.
            game.Send("pause", "wait " + (start.AddSeconds(28) - DateTime.Now).TotalSeconds.ToString(CultureInfo.InvariantCulture), "resume");
            Assert.Contains(await game.Show("_coinsLabel"), l => l.EndsWith("_coinsLabel \"122\""));
            // After the resume, energy stands at its cap of 30 and the timer shows "Full".
            Assert.Contains(await game.ShowWhen("BlockBox", "_timerLabel \"Full\""), l => l.EndsWith("_energyLabel \"30\""));

            game.Send("tap WorldTile[2,2]");
            await game.ShowWhen("SpentEnergyForColorTilePopup", "_submitButton");
            game.Send("tap SpentEnergyForColorTilePopup/_submitButton");
            // Spending 2 from the full 30 leaves 28 and restarts the energy timer near one minute,
            // so the pattern accepts 00:00:5x or 00:01:00.
            await Until(game, "BlockBox", l => l.Any(x => x.EndsWith("_energyLabel \"28\"")) && l.Any(x => Regex.IsMatch(x, "_timerLabel \"00:0(0:5\\d|1:00)\"$")));
        }

        [Fact]
        public async Task TheGalleryShowsTheWorldsTiles_CloseReturnsToTheMap_SelectingATileGoesToIt()
        {
            await using var server = await GameServer.Start();
            await using var game = await Lobby(server, Progress(2, 10));
            game.Send("tap _galleryButton");
            // The twelve "_button [button]" lines mean every level button of the world is listed
            // before the lines are grouped.
            var grid = Buttons(await Until(game, "_gridContainer", l => l.Count(x => Regex.IsMatch(x, @"/LevelButton\[\d,\d\]/_button \[button\]$")) == 12));
            // The first button is the played tile, which has 2 earned stars and, being bought, no
            // cost label.
            var played = grid[0];
            // Stars yields "" for a shown star and " [off]" for a hidden one, so two of the three
            // active stars are lit here.
            Assert.Equal(new[] { "", "", " [off]" }, Stars(played, "_activeStar"));
            Assert.Equal(new[] { " [off]", " [off]", "" }, Stars(played, "_recommendedStar"));
            Assert.DoesNotContain(played, l => l.Contains("_costLabel"));
            // The cost labels of the other eleven buttons, in grid order, each a single digit
            // pulled from the quotes.
            Assert.Equal(new[] { "1", "2", "3", "2", "3", "1", "3", "1", "2", "1", "2" }, grid.Skip(1).Select(b => Regex.Match(b.Single(l => l.Contains("_costLabel")), "\"(\\d)\"").Groups[1].Value));
            // Collects the index of every button carrying a _vipLock; only index 3 may have one.
            Assert.Equal(new[] { 3 }, grid.Select((b, i) => b.Any(l => l.EndsWith("/_vipLock")) ? i : -1).Where(i => i >= 0));
            Assert.Equal(new[] { "", "", "" }, Stars(grid[1], "_recommendedStar"));
            // While the gallery is open, the map tiles are hidden.
            Assert.DoesNotContain(await game.Show("Tiles"), l => l.Contains("WorldTile"));

            game.Send("tap Gallery/_panel/_closeButton");
            await Until(game, "", l => l.Any(x => x.Contains("WorldTile[3,2]")) && !l.Any(x => x.Contains("Gallery/_panel")));
            game.Send("tap _galleryButton");
            await game.ShowWhen("_gridContainer", "/LevelButton[");
            // Selecting a bought tile from the gallery leads directly into it, with no spend popup
            // and no gallery left.
            game.Send("tap LevelButton[3,2]/_button");
            var tile = await game.ShowWhen("", "Grass/_button [button]");
            Assert.DoesNotContain(tile, l => l.Contains("Gallery/_panel") || l.Contains("WorldNavigationBar") || l.Contains("SpentEnergyForColorTilePopup"));
        }

        [Fact]
        public async Task TheCoinsButtonOpensTheCollectPopupWithTheHarvest_CollectAddsIt_CollectWithAnAdAddsItTimesTheMultiplier()
        {
            await using var server = await GameServer.Start();
            await using var game = await Lobby(server, Progress(2, 10, harvest: 3));
            game.Send("tap Coins/_collectButton");
            // harvest: 3 in Progress sets StarsHarvestingAmount, which the popup shows as "3.0".
            await game.ShowWhen("CollectHarvestingPopup", "_coinsAmountText \"3.0\"");
            game.Send("tap CollectHarvestingPopup/_collectButton");
            // Collecting adds the 3 to the stored 100.
            await game.ShowWhen("_coinsLabel", "_coinsLabel \"103\"");
            Assert.DoesNotContain(await game.Show("CollectHarvestingPopup"), l => l.Contains("_collectButton"));

            game.Send("tap Coins/_collectButton");
            await game.ShowWhen("CollectHarvestingPopup", "_watchAdAndMultiplyButton [button]");
            game.Send("tap _watchAdAndMultiplyButton");
            await game.WaitFor("[ads] rewarded video");
            // From 103 to 109 adds 6, which is the harvest of 3 doubled by watching the ad.
            await game.ShowWhen("_coinsLabel", "_coinsLabel \"109\"");
        }

        [Fact]
        public async Task SettingsOpenAndCloseFromTheBottomBar_RateUsShowsOnceOnReturnFromATileWithSixStars()
        {
            await using var server = await GameServer.Start();
            // Six stars are what this test gives for the rate-us popup to come up after a tile.
            await using var game = await Lobby(server, Progress(6, 10));
            game.Send("tap _settingsButton");
            await game.ShowWhen("Settings", "Settings/_panel");
            // The same bottom-bar button closes the settings it opened.
            game.Send("tap _settingsButton");
            await Until(game, "Settings", l => !l.Any(x => x.Contains("Settings/_panel")));
            Assert.DoesNotContain(await game.Show("Settings"), l => l.Contains("_rateUsPopup"));

            await FromTile(game);
            await game.ShowWhen("Settings", "_rateUsPopup/_closeButton [button]");
            game.Send("tap _rateUsPopup/_closeButton");
            await Until(game, "Settings", l => !l.Any(x => x.Contains("_rateUsPopup")));
            await FromTile(game);
            // The second return from a tile must not bring the rate-us popup back.
            Assert.DoesNotContain(await game.Show("Settings"), l => l.Contains("_rateUsPopup"));
        }

        [Fact]
        public async Task TheDebugPanelTogglesAndChangesCoinsEnergyStarsAdsProxyVipAndResets()
        {
            await using var server = await GameServer.Start();
            await using var game = await Lobby(server, Progress(0, 25, harvest: 3), "--debug");
            game.Send("tap _debugButton");
            await game.ShowWhen("DebugPanel", "_panel/_coinsButton [button]");
            // The four debug taps run in order and, per the checks below, set coins to 1100,
            // energy to its cap, stars to 10 and ads off.
            game.Send("tap DebugPanel/_panel/_coinsButton", "tap DebugPanel/_panel/_energyButton", "tap DebugPanel/_panel/_expButton", "tap DebugPanel/_panel/_adsButton");
            var changed = await game.ShowWhen("", "_adsButtonLabel \"Ads Off\"");
            foreach (var label in new[] { "_coinsLabel \"1100\"", "_energyLabel \"30\"", "BlockBox/_timerLabel \"Full\"", "_starsAmount \"10\"" })
            {
                Assert.Contains(changed, l => l.EndsWith(label));
            }
            game.Send("tap DebugPanel/_panel/_adsButton");
            await game.ShowWhen("_adsButtonLabel", "\"Ads On\"");

            game.Send("type _proxyIpField 10.1.2.3");
            await Stored(p => (string)p["ProxyService_ProxyIp"] == "\"10.1.2.3\"");
            // Typing "off" clears the proxy, leaving the stored value as an empty JSON string.
            game.Send("type _proxyIpField off");
            await Stored(p => (string)p["ProxyService_ProxyIp"] == "\"\"");

            game.Send("tap _debugButton");
            await Until(game, "DebugPanel", l => !l.Any(x => x.Contains("_panel")));
            // The panel is reopened before the VIP tap, since the tap targets a control inside it.
            game.Send("tap _debugButton", "tap DebugPanel/_panel/_vipButton");
            // With VIP, the rate reads 4.6 coins a minute and energy 35, with the timer running
            // again below the new cap.
            await Until(game, "TopPanel/", l => l.Any(x => x.EndsWith("_coinsPerMinLabel \"4.6\"")) && l.Any(x => x.EndsWith("_energyLabel \"35\""))
                && l.Any(x => Regex.IsMatch(x, "BlockBox/_timerLabel \"00:00:\\d\\d\"$")));
            game.Send("tap DebugPanel/_panel/_resetButton");
            // Reset drops the terms agreement and the session from the prefs but keeps
            // Player_Progress_2.
            await Stored(p => p["TermsPopup_TermsAgreement"] == null && p["UserSession"] == null && p["Player_Progress_2"] != null);
        }

        // A player past the tutorial with tile (3,2) bought and 2 stars on it, harvesting `harvest` coins a period; the next energy and coin dates `seconds` from now.
        private static JObject Progress(int stars, int energy, double energySeconds = 300, double coinsSeconds = 300, int harvest = 0)
        {
            // One now is shared by both dates, so their offsets are measured from the same
            // instant.
            var now = DateTime.Now;
            return JObject.FromObject(new
            {
                StarsCollected = stars,
                GameWealth = new
                {
                    BlockEnergy = new { Amount = energy, UpdateDate = now.AddSeconds(energySeconds) },
                    PaidCoins = new { Amount = 100, CoinsPerMin = harvest + 1, LastAccumulationCoinsDate = now.AddSeconds(coinsSeconds) }
                },
                TilesPersistency = new
                {
                    _tileDictionary = new Dictionary<string, object>
                    {
                        ["1_OutDoor,3,2"] = new { MapId = "1_OutDoor", Coords = new { x = 3, y = 2 }, IsBoughtByEnergy = true, EarnedStars = 2, StarsHarvestingAmount = harvest }
                    }
                }
            });
        }

        private async Task<GameHost> Lobby(GameServer server, JObject progress, params string[] options)
        {
            // Instance method because WritePrefs belongs to the base class; the prefs are written
            // before the game starts so it loads them at launch.
            var game = GameHost.Start(server.Url, WritePrefs(progress), options);
            // WorldTile[3,2] is the tile bought in Progress, and it showing marks the lobby as
            // loaded.
            await game.ShowWhen("Tiles", "WorldTile[3,2]");
            return game;
        }

        // Into the bought tile (3,2) and back to the lobby.
        private static async Task FromTile(GameHost game)
        {
            game.Send("tap WorldTile[3,2]");
            await game.ShowWhen("BlockSelector", "Grass/_button");
            game.Send("tap _backButton");
            // Returns once the navigation bar's title is back, so the caller's next check sees the
            // lobby.
            await game.ShowWhen("WorldNavigationBar", "_titleLabel");
        }

        private static async Task<string[]> Until(GameHost game, string filter, Func<string[], bool> done)
        {
            // Each retry has the game itself wait 0.25 s; the deadline is checked only after a
            // failed test, so a matching read at the last moment still succeeds.
            for (var end = DateTime.UtcNow.AddSeconds(60); ; game.Send("wait 0.25"))
            {
                var lines = await game.Show(filter);
                if (done(lines))
                {
                    return lines;
                }
                if (DateTime.UtcNow > end)
                {
                    // The last lines seen go into the message so a failure shows the actual scene.
                    throw new TimeoutException($"'show {filter}' never came right:\n{string.Join("\n", lines)}");
                }
            }
        }

        private async Task Stored(Func<JObject, bool> done)
        {
            // Polls the prefs file every 100 ms for up to 30 s.
            for (var end = DateTime.UtcNow.AddSeconds(30); ; await Task.Delay(100))
            {
                try
                {
                    // The game may be writing the file mid-read, so parse and IO errors just lead
                    // to another try.
                    if (done(JObject.Parse(File.ReadAllText(Prefs))))
                    {
                        return;
                    }
                }
                catch (Exception e) when (e is JsonException || e is IOException)
                {
                }
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException("The prefs never came right:\n" + File.ReadAllText(Prefs));
                }
            }
        }

        // The gallery's level buttons in grid order, each as the lines under it.
        private static List<string[]> Buttons(string[] lines)
        {
            var buttons = new List<string[]>();
            foreach (var line in lines.Where(l => l.Contains("/LevelButton[")))
            {
                // A line ending in a button's own path starts a new group; every other line is
                // added to the latest group, so a button's own line has to come before its
                // children.
                if (Regex.IsMatch(line, @"/LevelButton\[\d,\d\]$"))
                {
                    buttons.Add(new string[0]);
                }
                else
                {
                    buttons[^1] = buttons[^1].Append(line).ToArray();
                }
            }
            return buttons;
        }

        private static string[] Stars(string[] button, string image)
        {
            // For each line naming the image, keeps the text after the first match of the image
            // name, for example " [off]" from ".../_activeStar [off]" and "" from a line ending in
            // "_activeStar".
            return button.Where(l => l.Contains("/" + image)).Select(l => l.Substring(l.IndexOf(image) + image.Length)).ToArray();
        }
    }
}
