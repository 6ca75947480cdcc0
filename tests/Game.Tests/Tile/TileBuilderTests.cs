using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ColorGarden;
using Newtonsoft.Json.Linq;
using QuadeVo.AtoB;
using StoreTests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static GameServicesTests.ServiceRulesTests;
using Object = UnityEngine.Object;

namespace GameHostTests
{
    // Jobs C1–C6: building a tile, driven through the host against the server stand-in.
    public class TileBuilderTests : PrefsFolderTests
    {
        [Fact]
        public async Task AFirstRunGuidesTheTutorialTileTheGalleryAndTheSecondTile_ALaterRunSkipsIt()
        {
            await using var server = await GameServer.Start();
            // Nothing is written to Prefs before this run, and the terms screen comes first.
            await using (var game = GameHost.Start(server.Url, Prefs))
            {
                await game.ShowWhen("LoaderCanvas", "_agreeButton");
                game.Send("tap _agreeButton");
                await game.ShowWhen("Blocks", "Block:[7,0,1] [tap]");
                // During the tutorial, a tap away from the guided block is caught by the blocker,
                // as the next wait checks.
                game.Send("tap Block:[7,0,1]", "tap _addCoinsButton");
                await game.WaitFor("taken by the tutorial blocker: Canvas/TopPanel/Coins/_addCoinsButton");
                // The block still shows its number, so neither tap coloured it, and no store
                // opened.
                Assert.Contains(await game.Show("Block:[7,0,1]"), l => l.EndsWith("_numberLabel \"1\""));
                Assert.DoesNotContain(await game.Show("PurchaseStore"), l => l.Contains("_closeButton"));

                // TapUntil retries because tutorial steps can hold a tap back; the selected mark
                // confirms Grass was picked.
                await TapUntil(game, "Grass/_button", "Grass", "_selectedMark");
                game.Send("tap Block:[7,0,1]", "tap Soil/_button", "tap Block:[3,1,3]");
                await game.ShowWhen("_starsAmount", "\"1\"");
                await TapUntil(game, "Flower/_button", "Decorations", "Block:[3,2,6] [tap]");
                Assert.DoesNotContain(await game.Show("ShareButton"), l => l.Contains("_shareButton"));
                game.Send("tap Block:[3,2,6]");
                await game.ShowWhen("_starsAmount", "\"2\"");
                await TapUntil(game, "Tree/_button", "Decorations", "Block:[3,2,3] [tap]");
                game.Send("tap Block:[3,2,3]");
                await game.ShowWhen("_starsAmount", "\"3\"");
                // Coins read 80 after the tutorial's three stars.
                Assert.Contains(await game.Show("_coinsLabel"), l => l.EndsWith("_coinsLabel \"80\""));

                // Back in the lobby, tile 3,1 is still blocked, and the tutorial leads to it
                // through the gallery instead.
                await TapUntil(game, "_backButton", "Tiles", "WorldTile[3,1]");
                game.Send("tap WorldTile[3,1]");
                await game.WaitFor("taken by the tutorial blocker: Canvas/Board/Map/Tiles/WorldTile[3,1]");
                await TapUntil(game, "_galleryButton", "Gallery", "LevelButton[3,1]/_button");
                await TapUntil(game, "LevelButton[3,1]/_button", "Blocks", "Block:[0,0,0] [tap]");
                // Tutorial_End must reach the server before the blocker is checked gone.
                await server.WaitFor("event:Tutorial_End");
                Assert.DoesNotContain(await game.Show("TutorialBlocker"), l => l.EndsWith("TutorialBlocker"));
                await game.Quit();
            }

            // A second run on the same prefs file must skip the tutorial: after a one-second wait,
            // no blocker and no tile block is on the canvas.
            await using var later = GameHost.Start(server.Url, Prefs);
            await later.ShowWhen("Tiles", "WorldTile[3,2]");
            later.Send("wait 1");
            Assert.DoesNotContain(await later.Show("Canvas/"), l => l.Contains("TutorialBlocker") || l.Contains("Block:["));
        }

        [Fact]
        public async Task ATileOpensWithItsFirstRow_ColouringEarnsStarsRowByRow_BackSendsTilePlayedAndSaves()
        {
            await using var server = await GameServer.Start();
            // Seven stars and 100 coins.
            WritePrefs(7, 100);
            await using var game = GameHost.Start(server.Url, Prefs);
            await Open(game, "WorldTile[1,2]");
            var tile = await game.ShowWhen("Canvas/", "Grass/_button");
            await server.WaitFor("event:Tile_Started");
            // The tile opens with Row 1 numbered, with no decorations or Row 3, no stars lit and
            // an empty progress bar.
            Assert.Contains(tile, l => l.EndsWith("Row 1/Block:[0,0,0]/_numberLabel \"1\""));
            Assert.DoesNotContain(tile, l => l.Contains("Blocks/Decorations") || l.Contains("Row 3/") || l.Contains("_completedMark") || l.Contains("_shareButton"));
            Assert.Equal(3, tile.Count(l => l.EndsWith("_activeStar [off]")));
            Assert.Contains("Canvas/TileProgress/_starsProgress/_progressImage [fill 0]", tile);
            Assert.Contains("Canvas/BackButton/_backButton [button]", tile);
            Assert.Contains("Canvas/ResetPositionButton/_resetButton [button]", tile);

            // Tapping with no colour chosen changes nothing, and the number stays.
            game.Send("tap Block:[0,0,0]");
            Assert.Contains(await game.Show("Block:[0,0,0]"), l => l.EndsWith("_numberLabel \"1\""));
            // With Grass chosen, the block is coloured, its number goes and the highlight moves on
            // to [1,0,1].
            game.Send("tap Grass/_button", "tap Block:[0,0,0]");
            var row = await game.Show("Row 1");
            Assert.Contains("Canvas/Board/Map/Blocks/Row 1/Block:[1,0,1]/_highlight", row);
            Assert.DoesNotContain(row, l => l.Contains("[0,0,0]/_numberLabel"));
            // The last two blocks finish the colouring: the selector's buttons hide while the
            // level-up text plays, and stars later go from 7 to 8.
            game.Send("tap Block:[1,0,1]", "tap Soil/_button", "tap Block:[0,1,0]");
            var celebration = await game.Show("Canvas/BlockSelector");
            Assert.DoesNotContain(celebration, l => l.Contains("_button"));
            Assert.Contains("GameUIManager/_levelUpTextAppearance", await game.Show("GameUIManager"));
            // Then the decorations appear, priced 10, with a share reward of 20 and without the
            // level-completed stroke.
            var decorations = await game.ShowWhen("Canvas/", "Gardener/_priceLabel \"10\"");
            Assert.DoesNotContain("GameUIManager/_levelCompletedStroke", await game.Show("GameUIManager"));
            Assert.Contains(decorations, l => l.EndsWith("Flower/_priceLabel \"10\""));
            Assert.Contains(decorations, l => l.EndsWith("ShareButton/_rewardLabel \"20\""));
            await game.ShowWhen("_starsAmount", "\"8\"");
            Assert.DoesNotContain(await game.Show("Star1"), l => l.EndsWith("_activeStar [off]"));

            // Gardener opens the VIP popup instead of placing anything, so no block at [0,2,0]
            // appears.
            game.Send("tap Gardener/_button");
            await game.ShowWhen("Popups", "VipPopup/_closeButton");
            Assert.DoesNotContain(await game.Show("Decorations"), l => l.Contains("[0,2,0]"));
            game.Send("tap VipPopup/_closeButton", "tap Flower/_button", "tap Block:[1,2,1]");
            Assert.Contains(await game.Show("Canvas/"), l => l.EndsWith("Flower/_completedMark"));
            // The Flower costs 10, so 100 coins become 90, and its star brings the count to 9.
            Assert.Contains(await game.Show("_coinsLabel"), l => l.EndsWith("_coinsLabel \"90\""));
            await game.ShowWhen("_starsAmount", "\"9\"");
            Assert.DoesNotContain(await game.Show("Star2"), l => l.EndsWith("_activeStar [off]"));

            server.Requests();
            await TapUntil(game, "_backButton", "Tiles", "WorldTile[1,2]");
            // Tile_Played and the save may arrive in either order. If the requests returned with
            // Tile_Played do not include the save, the test waits for it on its own.
            if (!(await server.WaitFor("event:Tile_Played")).Contains("/user/set-user-data"))
            {
                await server.WaitFor("/user/set-user-data");
            }
            // With nine stars, going back shows an interstitial.
            Assert.Contains("[ads] interstitial", game.Output);
            Assert.Contains("Canvas/Settings/_rateUsPopup", await game.Show("_rateUsPopup"));
        }

        [Fact]
        public async Task AReopenedTileKeepsItsBlocks_TooFewCoinsOpenOutOfCoins_ShareIsPaidOncePerTile()
        {
            await using var server = await GameServer.Start();
            // No stars and 5 coins, fewer than a decoration's 10.
            WritePrefs(0, 5);
            await using var game = GameHost.Start(server.Url, Prefs);
            await Open(game, "WorldTile[1,2]");
            await game.ShowWhen("BlockSelector", "Grass/_button");
            game.Send("tap Grass/_button", "tap Block:[0,0,0]", "tap Block:[1,0,1]");
            await game.ShowWhen("BlockSelector", "Soil/_button");
            // Leaves after Row 1 is coloured, before Row 2.
            game.Send("tap _backButton");
            await game.ShowWhen("Tiles", "WorldTile[1,2]");
            game.Send("tap WorldTile[1,2]");
            // On reopening, Row 1 is kept coloured, Row 2 is next and the progress bar shows 0.17.
            var reopened = await game.ShowWhen("Canvas/", "Soil/_button");
            Assert.DoesNotContain(reopened, l => l.Contains("Row 1/Block:[0,0,0]/_numberLabel") || l.Contains("_shareButton"));
            Assert.Contains("Canvas/Board/Map/Blocks/Row 2/Block:[0,1,0]/_numberLabel \"1\"", reopened);
            Assert.Contains("Canvas/TileProgress/_starsProgress/_progressImage [fill 0.17]", reopened);

            // Finishing Row 2 brings the decorations and the share reward of 20.
            game.Send("tap Soil/_button", "tap Block:[0,1,0]");
            await game.ShowWhen("ShareButton", "_rewardLabel \"20\"");
            // The 10-coin Flower, tried with 5 coins, opens out-of-coins and leaves the block
            // numbered.
            game.Send("tap Flower/_button", "tap Block:[1,2,1]");
            await game.ShowWhen("Popups", "OutOfCoinsPopup/_refillButton");
            Assert.Contains(await game.Show("Decorations"), l => l.EndsWith("Block:[1,2,1]/_numberLabel \"1\""));
            game.Send("tap OutOfCoinsPopup/_refillButton");
            await game.ShowWhen("PurchaseStore", "_closeButton");

            // Two share taps pay only once: 5 + 20 = 25 coins, and the reward label drops to 0.
            game.Send("tap PurchaseStore/_closeButton", "tap _shareButton", "tap _shareButton");
            Assert.Contains("title \"Share your garden\"", await game.WaitFor("[share]"));
            // The shared picture is written to the prefs.json.data folder under this test's
            // folder.
            Assert.True(File.Exists(Path.Combine(_folder, "prefs.json.data", "SharedTile.png")));
            await game.ShowWhen("ShareButton", "_rewardLabel \"0\"");
            Assert.Contains(await game.Show("_coinsLabel"), l => l.EndsWith("_coinsLabel \"25\""));
            // With 25 coins the Flower now goes through: 25 − 10 = 15.
            game.Send("tap Block:[1,2,1]");
            await game.ShowWhen("_coinsLabel", "_coinsLabel \"15\"");

            // Reopened later, the tile's share reward is still 0, and sharing leaves coins at 15.
            await TapUntil(game, "_backButton", "Tiles", "WorldTile[1,2]");
            game.Send("tap WorldTile[1,2]");
            await game.ShowWhen("ShareButton", "_rewardLabel \"0\"");
            game.Send("tap _shareButton");
            await game.WaitFor("[share]");
            Assert.Contains(await game.Show("_coinsLabel"), l => l.EndsWith("_coinsLabel \"15\""));
        }

        [Fact]
        public async Task DragPansAndPinchZoomsTheBoardWithinTheirLimits_ResetPositionRestoresBoth()
        {
            await using var server = await GameServer.Start();
            WritePrefs(0, 100);
            await using var game = GameHost.Start(server.Url, Prefs);
            await Open(game, "WorldTile[1,2]");
            await game.ShowWhen("BlockSelector", "Grass/_button");
            // A 200,100 drag moves the map to somewhere within 200–400 by 100–200, not exactly by
            // the drag.
            game.Send("drag Board 200 100");
            var moved = Position(await game.Show("Board/Map"));
            Assert.InRange(moved.X, 200, 400);
            Assert.InRange(moved.Y, 100, 200);
            // A 5000 drag is held at a distance of about 1400 from the origin.
            game.Send("drag Board 5000 0");
            var far = Position(await game.Show("Board/Map"));
            Assert.InRange(Math.Sqrt(far.X * far.X + far.Y * far.Y), 1399, 1401);

            // Waits for the scale to settle at 1 before pinching.
            await game.ShowWhen("Canvas", "Canvas [scale 1]");

            game.Send("pinch 1.1");
            Assert.Contains("Canvas [scale 1.42]", await game.Show("Canvas"));
            // Zoom stops at 2 on the way up and at 0.5 on the way down.
            game.Send("pinch 10");
            Assert.Contains("Canvas [scale 2]", await game.Show("Canvas"));
            game.Send("pinch 0.01");
            Assert.Contains("Canvas [scale 0.5]", await game.Show("Canvas"));

            // Reset brings back both the (0, 0) position and scale 1.
            game.Send("tap _resetButton");
            await game.ShowWhen("Board/Map", "Map at (0, 0)");
            await game.ShowWhen("Canvas", "Canvas [scale 1]");
        }

        // Skips the terms and the tutorial, with the given stars and coins; the next harvest is far off.
        private void WritePrefs(int stars, double coins)
        {
            // Energy 10, dated now; the coin accumulation date is 50 minutes ahead, so coins do
            // not grow during a test.
            var progress = new JObject
            {
                ["StarsCollected"] = stars,
                ["GameWealth"] = new JObject
                {
                    ["BlockEnergy"] = new JObject { ["Amount"] = 10, ["UpdateDate"] = DateTime.Now },
                    ["PaidCoins"] = new JObject { ["Amount"] = coins, ["CoinsPerMin"] = 1, ["LastAccumulationCoinsDate"] = DateTime.Now.AddMinutes(50) }
                }
            };
            // Hands the progress to the JObject overload.
            WritePrefs(progress);
        }

        // A new tile from the lobby: its spend-energy popup, then Submit.
        private static async Task Open(GameHost game, string tile)
        {
            await game.ShowWhen("Tiles", tile);
            game.Send("tap " + tile);
            await game.ShowWhen("Popups", "SpentEnergyForColorTilePopup/_submitButton");
            game.Send("tap SpentEnergyForColorTilePopup/_submitButton");
        }

        // Taps again, a quarter second apart, until the tap shows: a tutorial step or a star flight may hold it back a while.
        private static async Task TapUntil(GameHost game, string name, string filter, string text)
        {
            // Unlike ShowWhen, this taps on every round. The deadline is checked after each
            // listing, so at least one tap is made, and the for step sends "wait 0.25" before each
            // retry.
            for (var end = DateTime.UtcNow.AddSeconds(30); ; game.Send("wait 0.25"))
            {
                game.Send("tap " + name);
                if ((await game.Show(filter)).Any(l => l.Contains(text)))
                {
                    return;
                }
                if (DateTime.UtcNow > end)
                {
                    throw new TimeoutException($"'tap {name}' never showed '{text}'. Output:\n{game.Output}");
                }
            }
        }

        private static (double X, double Y) Position(string[] lines)
        {
            // Takes the text between "Canvas/Board/Map at (" and the final character:
            // "Canvas/Board/Map at (240, 120)" gives 240 and 120. First throws if no such line is
            // listed.
            var at = lines.First(l => l.StartsWith("Canvas/Board/Map at ("))["Canvas/Board/Map at (".Length..^1].Split(", ");
            return (double.Parse(at[0]), double.Parse(at[1]));
        }
    }

    // The tile builder's animations in this process, run by the engine stand-in's frames: star flights, the loading screen, appearing and pulsing buttons.
    [Collection(InProcess.Name)]
    public class TileAnimationTests : PrefsFolderTests
    {
        [Fact]
        public void AStarFlightOfABodyTypeWithNoBodyCompletesWithoutItems()
        {
            // Coins with a count of 2, on a path from zero to one; the callback sets done when the
            // flight completes.
            var fx = new GameObject("AtoBFx").AddComponent<AtoBFxController>();
            var done = false;
            fx.StartAtoB(2, BodyType.Coins.ToString(), new BezierSegment(Vector3.zero, Vector3.zero, Vector3.one, Vector3.one), new MotionData(), onCompleteAllItems: () => done = true);
            // Frames must report done within its limit of 2.
            Assert.True(Frames(() => done, 2));
            // Object.Destroy takes effect at the end of a frame, so one frame is run to finish it
            // before the next test.
            Object.Destroy(fx.gameObject);
            EngineHost.RunFrame();
        }

        [Fact]
        public void TheLoadingScreenShownAgainWhileItFadesOutStaysShownAndCallsBack()
        {
            // A one-second fade and a background image, set before the object wakes.
            var screen = Make<FloatingBlockScreen>(("_fadeTime", 1f), ("_background", new GameObject("_background").AddComponent<Image>().gameObject));
            screen.gameObject.SetActive(true);
            var done = 0;
            screen.Show(() => done++);
            Assert.True(Frames(() => done == 1, 2));
            // Shown again while already shown, the callback runs at once, with no frame in
            // between.
            screen.Show(() => done++);
            Assert.Equal(2, done);

            // One frame into the fade-out, Show must stop it: the callback comes within 3 frames
            // and the screen stays shown and active.
            screen.Hide();
            EngineHost.RunFrame();
            screen.Show(() => done++);
            Assert.True(Frames(() => done == 3, 3));
            Assert.True(screen.IsShown && screen.gameObject.activeSelf);
            Object.Destroy(screen.gameObject);
            EngineHost.RunFrame();
        }

        [Fact]
        public void AppearancesKeepTheirPlaceAndSize_OnRect_WhenReenabledMidway_AndOnAButtonClickedInAnEarlierSession()
        {
            // SetPrefsFile runs before PlayerPrefs is used below.
            EngineHost.SetPrefsFile(Prefs);
            // Moves on its RectTransform, starting 900 units below its place.
            var onRect = Make<UIAppearance>(("_moveOnRect", true), ("_pivotOffScreen", new Vector2(0, -900)));
            onRect.gameObject.SetActive(true);
            var rect = onRect.GetComponent<RectTransform>();
            // Once enabled, the pivot is centred and the rect sits at its off-screen offset.
            Assert.Equal((new Vector2(0.5f, 0.5f), new Vector2(0, -900)), (rect.pivot, rect.anchoredPosition));
            // Show puts the rect at zero at once, with no frames run.
            onRect.Show(true, false);
            Assert.Equal(Vector2.zero, rect.anchoredPosition);

            // A scale animation lasting one second, on an object whose starting scale is 2.
            var scaled = Make<ScaleAppearance>(("_duration", 1f), ("_easeBack", false));
            scaled.transform.localScale = Vector3.one * 2;
            scaled.gameObject.SetActive(true);
            // Disabled and enabled again one frame into its animation, it must return to scale 2
            // within 3 frames.
            EngineHost.RunFrame();
            scaled.gameObject.SetActive(false);
            scaled.gameObject.SetActive(true);
            Assert.True(Frames(() => scaled.transform.localScale == Vector3.one * 2, 3));

            // Make names the GameObject "Button", which is the PlayerPrefs key set next.
            var button = Make<Button>().gameObject;
            button.AddComponent<Breather>().UntilClicked = true;
            PlayerPrefs.SetInt(button.name, 1);
            button.SetActive(true);
            // The condition is never true, so the run lasts its whole 0.3 limit; afterwards the
            // button, marked as clicked, must still be at scale one.
            Frames(() => false, 0.3);
            button.SetActive(false);
            Assert.Equal(Vector3.one, button.transform.localScale);
            foreach (var go in new[] { onRect.gameObject, scaled.gameObject, button })
            {
                Object.Destroy(go);
            }
            EngineHost.RunFrame();
        }

        // A component on a new inactive object, its serialized fields set as a scene sets them before it wakes.
        private static T Make<T>(params (string Name, object Value)[] fields) where T : Component
        {
            // Deactivated before AddComponent, so Awake and OnEnable wait until the caller
            // activates it, after the fields are set.
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var component = go.AddComponent<T>();
            foreach (var (name, value) in fields)
            {
                // GetField on T finds private fields declared on T itself, not private ones of a
                // base class; an unknown name gives null, and SetValue then throws.
                typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
            }
            return component;
        }
    }
}
