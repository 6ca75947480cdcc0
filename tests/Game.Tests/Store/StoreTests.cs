using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GameHostTests;
using Newtonsoft.Json.Linq;
using Xunit;

namespace StoreTests
{
    // Jobs D1–D4 through the host: the store, the VIP popup, the out-of-coins and out-of-energy popups, interstitials and ad events.
    public class StoreTests : PrefsFolderTests
    {
        /// <summary>
        /// A tile state with three drawn blocks and a completed height of 2. Tests that tap Flower
        /// or Fountain put it on a tile so those decoration buttons appear when the tile opens.
        /// </summary>
        internal const string DecorationRow = "{\"CompletedHight\":2,\"EarnedStars\":1,\"IsBoughtByEnergy\":true,\"BlocksAlreadyDrawn\":[{\"x\":0,\"y\":0,\"z\":0},{\"x\":1,\"y\":0,\"z\":1},{\"x\":0,\"y\":1,\"z\":0}]}";
        // Progress of a player past the tutorial, with energy and coins that do not grow during a test, and the given progress fields.
        internal static JObject Progress(int energy, double coins, params string[] fields)
        {
            // A day ahead in round-trip format, used as both the energy update date and the last
            // coin accumulation date.
            var day = DateTime.Now.AddDays(1).ToString("o");
            var progress = JObject.FromObject(new
            {
                RateUsAppeared = true,
                GameWealth = new
                {
                    BlockEnergy = new { Amount = energy, UpdateDate = day },
                    PaidCoins = new { Amount = coins, CoinsPerMin = 1, LastAccumulationCoinsDate = day }
                }
            });
            // Fields merge in order under Newtonsoft's default settings: objects combine property
            // by property, later values replace earlier ones and arrays are appended. Two Tile
            // strings therefore add two entries to one tile dictionary.
            foreach (var json in fields)
            {
                progress.Merge(JObject.Parse(json));
            }
            return progress;
        }

        internal static string Tile(string map, int x, int y, string state)
        {
            // Adds MapId and Coords to the given state.
            var tile = JObject.Parse(state);
            tile["MapId"] = map;
            tile["Coords"] = new JObject { ["x"] = x, ["y"] = y };
            // Doubled braces are literal, so Tile("1_OutDoor", 3, 1, s) gives
            // {"TilesPersistency":{"_tileDictionary":{"1_OutDoor,3,1":{...}}}}, keyed by map and
            // coordinates.
            return $"{{\"TilesPersistency\":{{\"_tileDictionary\":{{\"{map},{x},{y}\":{tile}}}}}}}";
        }

        [Fact]
        public async Task D1_TheStoreButtonsOpenThePurchaseStore_ABuyIsDeclinedWithTheFailureBannerAndGrantsNothing()
        {
            await using var server = await GameServer.Start();
            await using var game = GameHost.Start(server.Url, WritePrefs(Progress(10, 100)));
            await game.ShowWhen("Tiles", "WorldTile[3,2]");
            // Each of the three buttons must open the same six-item store, and the close button
            // must remove it.
            foreach (var button in new[] { "_storeButton", "_addCoinsButton", "_addEnergyButton" })
            {
                game.Send("tap " + button);
                Assert.Equal(6, (await game.Show("PurchaseStore/")).Count(l => l.EndsWith("/_buyButton [button]")));
                game.Send("tap PurchaseStore/_closeButton");
                Assert.Empty(await game.Show("PurchaseStore"));
            }

            // Nothing sets billing to paid for this host, so the buy is declined.
            game.Send("tap _storeButton", "tap _buyButton");
            await game.WaitFor("Purchase failed cause: PaymentDeclined");
            Assert.Equal(new[] { "GameUIManager/_purchaseFailedAppearance" }, await game.Show("_purchase"));
            // Coins stay at the 100 from the prefs.
            Assert.EndsWith("_coinsLabel \"100\"", (await game.Show("_coinsLabel")).Single());
            // The server must have received exactly two InApp_Purchase events by now.
            Assert.Equal(2, (await server.WaitFor("event:InApp_Purchase", 2)).Count(r => r == "event:InApp_Purchase"));
        }

        [Fact]
        public async Task D2_TheVipPopupOpensFromTheVipButtonAVipTileAndAVipDecoration_ShowsItsConfig_AnUnpaidSubscriptionGrantsNothing()
        {
            await using var server = await GameServer.Start();
            // Unlocks the Garden world with its four required stars met, so the _rightButton tap
            // below can reach it.
            var garden = "{\"StarsCollected\":4,\"WorldsPersistence\":{\"_worldStates\":{\"2_Garden\":{\"MapId\":\"2_Garden\",\"IsMapUnlocked\":true,\"RequiredStars\":4}}}}";
            // The decoration tile at Garden 0,0 supplies the Fountain button tapped below.
            var prefs = WritePrefs(Progress(10, 100, garden, Tile("2_Garden", 0, 0, DecorationRow)));
            await using (var game = GameHost.Start(server.Url, prefs))
            {
                await game.ShowWhen("Tiles", "WorldTile[0,2]");
                game.Send("tap _vipButton");
                var popup = await game.Show("VipPopup/");
                // The popup's labels and price are checked word for word.
                foreach (var label in new[] { "_packsInstantlyLabel \"5 packs instantly\"", "_packsPerDayLabel \"50% More packs per day\"", "_coinsPerMinBoostLabel \"20% More coins per hour\"", "_priceText \"$4.99\"" })
                {
                    Assert.Contains(popup, l => l.EndsWith(label));
                }
                game.Send("tap _subscribeButton");
                await game.WaitFor("Purchase failed cause: PaymentDeclined");
                Assert.Equal(new[] { "GameUIManager/_purchaseFailedAppearance" }, await game.Show("_purchase"));
                game.Send("tap VipPopup/_closeButton");
                Assert.Empty(await game.Show("VipPopup"));
                // A declined subscription leaves energy at the 10 from the prefs.
                Assert.EndsWith("_energyLabel \"10\"", (await game.Show("_energyLabel")).Single());

                // Second way in: tapping this lobby tile opens the VIP popup.
                game.Send("tap WorldTile[0,2]");
                Assert.NotEmpty(await game.Show("VipPopup/_closeButton"));
                game.Send("tap VipPopup/_closeButton", "tap _rightButton");
                await game.ShowWhen("_titleLabel", "\"Garden\"");
                game.Send("tap WorldTile[0,0]");
                await game.ShowWhen("BlockSelector", "Fountain/_button");
                // Third way in: the Fountain decoration.
                game.Send("tap Fountain/_button");
                Assert.NotEmpty(await game.Show("VipPopup/_closeButton"));
                game.Send("tap VipPopup/_closeButton");
                // Waits for the third Store_Closed, after which each of the three openings must
                // have sent one Store_Open.
                var requests = await server.WaitFor("event:Store_Closed", 3);
                Assert.Equal(3, requests.Count(r => r == "event:Store_Open"));
                await game.Quit();
            }
            Assert.False((bool)SavedProgress()["IsSubscribed"]);
        }

        [Fact]
        public async Task D3_OutOfEnergy_TheSwitchSchedulesTheReminder_AVideoAddsEnergyUpToTheWorldsDailyLimitThenCountsDown_RefillOpensTheStore()
        {
            await using var server = await GameServer.Start();
            // Energy 0 and an energy video counter of 2 on 1_OutDoor.
            var prefs = WritePrefs(Progress(0, 100, "{\"RewardVideoDates\":[{\"MapId\":\"1_OutDoor\",\"EnergyRVCounter\":2}]}"));
            await using (var game = GameHost.Start(server.Url, prefs))
            {
                await game.ShowWhen("Tiles", "WorldTile[3,1]");
                // With no energy, submitting the spend popup opens the out-of-energy popup instead
                // of the tile.
                game.Send("tap WorldTile[3,1]", "tap SpentEnergyForColorTilePopup/_submitButton");
                var popup = await game.Show("OutOfEnergyPopup/");
                Assert.Contains("Canvas/Popups/OutOfEnergyPopup/_rewardRVLabel \"Get 5 pack\"", popup);
                Assert.Contains("Canvas/Popups/OutOfEnergyPopup/_getRewardButton [button]", popup);
                // The switch turns on the reminder, which is saved as IsNotifyMe and checked
                // below.
                game.Send("tap _switchButton");
                await game.WaitFor("[notification] scheduled id=3");
                game.Send("tap OutOfEnergyPopup/_getRewardButton");
                await game.WaitFor("[ads] rewarded video");
                Assert.Empty(await game.Show("OutOfEnergyPopup"));
                // The video's five packs bring energy from 0 to 5.
                Assert.EndsWith("_energyLabel \"5\"", (await game.Show("_energyLabel")).Single());

                // Spends that energy on tile 1,1, then tries tile 2,0 to run out of energy again.
                game.Send("tap WorldTile[1,1]", "tap SpentEnergyForColorTilePopup/_submitButton");
                await game.ShowWhen("BackButton", "_backButton [button]");
                game.Send("tap _backButton");
                await game.ShowWhen("Tiles", "WorldTile[2,0]");
                game.Send("tap WorldTile[2,0]", "tap SpentEnergyForColorTilePopup/_submitButton");
                // After one video from a counter of 2, the daily limit is reached: the label
                // counts down from 23:59 and the reward button is off.
                popup = await game.ShowWhen("OutOfEnergyPopup/", "_rewardRVLabel \"23:59:");
                Assert.Contains("Canvas/Popups/OutOfEnergyPopup/_getRewardButton [button, off]", popup);
                // Refill closes this popup and opens the purchase store.
                game.Send("tap OutOfEnergyPopup/_refillButton");
                Assert.Empty(await game.Show("OutOfEnergyPopup"));
                Assert.NotEmpty(await game.Show("PurchaseStore/_closeButton"));
                var requests = await server.WaitFor("event:RV_Completed");
                Assert.Contains("event:RV_Shown", requests);
                await game.Quit();
            }
            var progress = SavedProgress();
            Assert.True((bool)progress["IsNotifyMe"]);
            var video = progress["RewardVideoDates"].Single();
            Assert.Equal(("1_OutDoor", 0), ((string)video["MapId"], (int)video["EnergyRVCounter"]));
            // The next video date is about a day ahead. The window starts at 23.9 hours because
            // time has passed since the date was set.
            Assert.InRange((DateTime)video["NextEnergyRVDate"], DateTime.Now.AddHours(23.9), DateTime.Now.AddHours(24));
        }

        [Fact]
        public async Task D3_OutOfCoins_CloseCloses_RefillOpensTheStore_AVideoAddsTheWorldsCoinsAndReachesItsLimit()
        {
            await using var server = await GameServer.Start();
            // No coins, a decoration tile at 1_OutDoor 3,0, and a coin video counter of 2.
            var prefs = WritePrefs(Progress(10, 0, Tile("1_OutDoor", 3, 0, DecorationRow), "{\"RewardVideoDates\":[{\"MapId\":\"1_OutDoor\",\"CoinsRVCounter\":2}]}"));
            await using (var game = GameHost.Start(server.Url, prefs))
            {
                await game.ShowWhen("Tiles", "WorldTile[3,0]");
                game.Send("tap WorldTile[3,0]");
                await game.ShowWhen("BlockSelector", "Flower/_button");
                // Placing the Flower with 0 coins opens the out-of-coins popup.
                game.Send("tap Flower/_button", "tap Block:[1,2,1]");
                Assert.Contains("Canvas/Popups/OutOfCoinsPopup/_rewardRVLabel \"Free 50 coins\"", await game.Show("OutOfCoinsPopup/"));
                game.Send("tap OutOfCoinsPopup/_closeButton");
                Assert.Empty(await game.Show("OutOfCoinsPopup"));
                // Each later attempt taps the block again to reopen the popup.
                game.Send("tap Block:[1,2,1]", "tap OutOfCoinsPopup/_refillButton");
                Assert.NotEmpty(await game.Show("PurchaseStore/_closeButton"));
                game.Send("tap PurchaseStore/_closeButton", "tap Block:[1,2,1]", "tap OutOfCoinsPopup/_getADsRewardButton");
                await game.WaitFor("[ads] rewarded video");
                Assert.Empty(await game.Show("OutOfCoinsPopup"));
                // The video's 50 coins, added to 0.
                Assert.EndsWith("_coinsLabel \"50\"", (await game.Show("_coinsLabel")).Single());
                await game.Quit();
            }
            var video = SavedProgress()["RewardVideoDates"].Single();
            // One video from a counter of 2 reaches the limit, saved as a counter of 0 with the
            // next date about a day ahead.
            Assert.Equal(0, (int)video["CoinsRVCounter"]);
            Assert.InRange((DateTime)video["NextCoinsRVDate"], DateTime.Now.AddHours(23.9), DateTime.Now.AddHours(24));
        }

        [Fact]
        public async Task D4_BackFromATilePastEightStarsShowsAnInterstitial_ItsEventsAreSent_NoneWhenAdsAreOff()
        {
            await using var server = await GameServer.Start();
            // Nine stars, past the eight after which going back shows an interstitial, and an
            // owned tile at 3,1.
            var prefs = WritePrefs(Progress(10, 100, "{\"StarsCollected\":9}", Tile("1_OutDoor", 3, 1, "{\"IsBoughtByEnergy\":true}")));
            // --debug adds the _debugButton used to turn ads off.
            await using var game = GameHost.Start(server.Url, prefs, "--debug");
            await game.ShowWhen("Tiles", "WorldTile[3,1]");
            // The first pass goes back with ads on and then switches them off; the second pass
            // goes back with ads off.
            foreach (var first in new[] { true, false })
            {
                game.Send("tap WorldTile[3,1]");
                await game.ShowWhen("BackButton", "_backButton [button]");
                game.Send("tap _backButton");
                await game.ShowWhen("Tiles", "WorldTile[3,1]");
                if (first)
                {
                    game.Send("tap _debugButton", "tap _adsButton");
                    Assert.EndsWith("_adsButtonLabel \"Ads Off\"", (await game.Show("_adsButtonLabel")).Single());
                }
            }
            // Quit returns the output; exactly one interstitial means only the first pass showed
            // one.
            Assert.Single(Regex.Matches(await game.Quit(), @"\[ads\] interstitial"));
            var requests = await server.WaitFor("event:Ad_Clicked");
            Assert.Contains("event:Ad_Shown", requests);
        }
    }

    // Job D3's videos closed before their reward: the ads seam is set by this test, so the game runs in the test's own process.
    [Collection(InProcess.Name)]
    public class SkippedVideoTests : PrefsFolderTests
    {
        [Fact]
        public async Task D3_AVideoClosedUnrewardedAddsNoEnergyNorCoins_ThePopupStaysAndNothingIsCounted()
        {
            await using var server = await GameServer.Start();
            // No energy and no coins, so both the energy video and the coin video are offered.
            var prefs = WritePrefs(StoreTests.Progress(0, 0, StoreTests.Tile("1_OutDoor", 3, 0, StoreTests.DecorationRow)));
            // videosSkipped is true, so every rewarded video closes before its reward.
            using (var game = InProcessGame.Start(server.Url, prefs, false, true))
            {
                await game.ShowWhen("Tiles", "WorldTile[3,1]");
                game.Send("tap WorldTile[3,1]", "tap SpentEnergyForColorTilePopup/_submitButton", "tap OutOfEnergyPopup/_getRewardButton");
                await game.WaitFor("[ads] rewarded video");
                // The popup stays open, with its reward button, after the video.
                Assert.NotEmpty(await game.Show("OutOfEnergyPopup/_getRewardButton"));
                Assert.EndsWith("_energyLabel \"0\"", (await game.Show("_energyLabel")).Single());
                game.Send("tap OutOfEnergyPopup/_closeButton", "tap WorldTile[3,0]");
                await game.ShowWhen("BlockSelector", "Flower/_button");
                game.Send("tap Flower/_button", "tap Block:[1,2,1]", "tap OutOfCoinsPopup/_getADsRewardButton");
                await game.WaitFor("[ads] rewarded video");
                Assert.NotEmpty(await game.Show("OutOfCoinsPopup/_getADsRewardButton"));
                Assert.EndsWith("_coinsLabel \"0\"", (await game.Show("_coinsLabel")).Single());
                game.Send("quit");
                await game.WaitFor("[host] quit");
            }
            // Every saved video entry must still have both counters at 0.
            Assert.All(SavedProgress()["RewardVideoDates"], v => Assert.Equal((0, 0), ((int)v["EnergyRVCounter"], (int)v["CoinsRVCounter"])));
        }
    }
}
