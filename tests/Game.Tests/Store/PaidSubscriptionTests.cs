/*
 * Checks a paid VIP subscription end to end, with the game hosted in the test process so the
 * billing seam can be set to paid. The test subscribes from the VIP popup, reads the top panel,
 * the VIP store and the lobby, quits, and then checks what was saved.
 */
using System.Threading.Tasks;
using GameHostTests;
using Xunit;

namespace StoreTests
{
    // Job D2's paid subscription: billing is set to paid by this test, so the game runs in the test's own process.
    [Collection(InProcess.Name)]
    public class PaidSubscriptionTests : PrefsFolderTests
    {
        [Fact]
        public async Task D2_APaidSubscriptionSetsVipWithItsPacksCapAndCoinRate_SavesAndOpensTheVipStore_NoInterstitialForVip()
        {
            await using var server = await GameServer.Start();
            var prefs = WritePrefs(StoreTests.Progress(28, 100, "{\"StarsCollected\":9}", StoreTests.Tile("1_OutDoor", 3, 1, "{\"IsBoughtByEnergy\":true,\"EarnedStars\":1,\"StarsHarvestingAmount\":5}")));
            // paid is true, so the subscription bought in this run succeeds.
            using (var game = InProcessGame.Start(server.Url, prefs, true))
            {
                // The coin rate reads 6 before subscribing; the checks below expect 7 after it.
                await game.ShowWhen("_coinsPerMinLabel", "_coinsPerMinLabel \"6\"");
                game.Send("tap _vipButton", "tap _subscribeButton");
                var top = await game.ShowWhen("TopPanel/", "BlockBox/_timerLabel \"00:00:");
                // 33 is the 28 energy written to the prefs plus five.
                Assert.Contains("Canvas/TopPanel/BlockBox/_energyLabel \"33\"", top);
                Assert.Contains("Canvas/TopPanel/Coins/_coinsPerMinLabel \"7\"", top);
                Assert.Equal(new[] { "GameUIManager/_purchaseCompletedAppearance" }, await game.Show("_purchase"));
                Assert.Empty(await game.Show("VipPopup"));
                Assert.Contains("/user/set-user-data", await server.WaitFor("/user/set-user-data"));

                game.Send("tap _storeButton");
                Assert.Equal(6, (await game.Show("PurchaseVIPStore/")).FindAll(l => l.EndsWith(".vip/_buyButton [button]")).Count);
                // With nine stars, going back from a tile shows an interstitial to a player who is
                // not VIP, as the D4 test checks; here none may appear.
                game.Send("tap PurchaseVIPStore/_closeButton", "tap WorldTile[3,1]");
                await game.ShowWhen("BackButton", "_backButton [button]");
                game.Send("tap _backButton");
                await game.ShowWhen("Tiles", "WorldTile[3,1]");
                game.Send("quit");
                await game.WaitFor("[host] quit");
                Assert.DoesNotContain("[ads] interstitial", game.Output);
            }
            // Read after the using block, once the game has quit and been disposed.
            var progress = SavedProgress();
            Assert.Equal((true, 33, 7.0), ((bool)progress["IsSubscribed"], (int)progress["GameWealth"]["BlockEnergy"]["Amount"], (double)progress["GameWealth"]["PaidCoins"]["CoinsPerMin"]));
        }
    }
}
