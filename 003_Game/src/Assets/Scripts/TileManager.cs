/*
 * Builds and refreshes the world map of tiles. LoadMap runs as a coroutine: it can first wait for
 * a floating screen to appear, then reuses or creates a TileView for each (x, z) and passes it to
 * SetUpOneTile. SetUpOneTile positions the view, swaps its render texture, sets the VIP and
 * harvesting-pin state, and fills the tile's decoration list once. After all tiles are set up,
 * LevelLoaded fires, the top panel updates, the screen hides and unused assets are unloaded. Views
 * stay in _worldTilesDic between loads and are destroyed only when this singleton is.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using UnityEngine;
using ColorGarden;
using Game.Scripts.UI.GameTopPanel;

namespace Assets.Scripts
{
    public class TileManager : MonoSingleton<TileManager>
    {
        /// <summary>
        /// Pixel size of one tile; LoadMap steps by half of each value.
        /// </summary>
        const int TILE_PIXELS_WIDE = 614;
        const int TILE_PIXELS_HIGH = 356;
        /// <summary>
        /// First height level scanned for decoration cells.
        /// </summary>
        private const int DecorationLevelHeight = 2;


        [SerializeField] private RectTransform _tileContainer;
        
        //==============================================================================================
        // Prefabs
        [SerializeField] private TileView _tilePrefab;

        //==============================================================================================
        // Events
        public event Action<DraggbleObject> TileClicked;
        public event Action<DraggbleObject> TilePointerDown;
        public event Action LevelLoaded;

        /// <summary>
        /// Keyed by (x, z); entries outlive a map load and are reused by the next one.
        /// </summary>
        private Dictionary<Vector2Int, TileView> _worldTilesDic = new Dictionary<Vector2Int, TileView>();

        public void Show(bool visible)
        {
            _tileContainer.gameObject.SetActive(visible);
        }
        
        public IEnumerator LoadMap(Game.BELBEREL_Engine.Scripts.Data.MapData map, bool tilePerFrame = false)
        {
            // The wait happens only in per-frame mode when the screen is not already up, and it
            // yields frames until Show's callback runs.
            if (tilePerFrame && !FloatingBlockScreen.instance.IsShown)
            {
                bool waiting = true;
                FloatingBlockScreen.instance.Show(() =>
                {
                    waiting = false;
                });
                while (waiting)
                {
                    yield return null;
                }
            }

            float deltaX = TILE_PIXELS_WIDE / 2f;
            float deltaY = TILE_PIXELS_HIGH / 2f;
            // Centers the map horizontally; for Width 4, xOffset = 2 · 307 = 614.
            float xOffset = (((float)map.Width) / 2) * deltaX;

            for (int x = map.Width - 1; x >= 0; --x)
            {
                for (int z = 0; z < map.Depth; z++)
                {
                    TileView tile = null;

                    if (!_worldTilesDic.TryGetValue(new Vector2Int(x, z), out tile))
                    {
                        tile = Instantiate(_tilePrefab, _tileContainer.transform);
                        tile.transform.localScale = Vector3.one;

                        // Handlers are attached only when the view is created, so reused views are
                        // not subscribed twice.
                        tile.Clicked += OnClicked;
                        tile.PointerDown += OnPointerDown;

                        tile.name = string.Format("WorldTile[{0},{1}]", x, z);
                        _worldTilesDic.Add(new Vector2Int(x, z), tile);
                    }

                    if (tilePerFrame)
                    {
                        // In per-frame mode, each tile waits one frame before setup, which spreads
                        // the work across frames.
                        yield return null;
                    }

                    SetUpOneTile(map, x, z, deltaX, xOffset, deltaY, tile);
                    tile = null;
                }
            }

            if (LevelLoaded != null)
            {
                LevelLoaded.Invoke();
            }

            TopPanelView.instance.HandleLockedMap();

            // Hide runs even if this load never showed the screen.
            FloatingBlockScreen.instance.Hide();

            Resources.UnloadUnusedAssets();
        }

        public void SetUpOneTile(Game.BELBEREL_Engine.Scripts.Data.MapData map, int x, int z, float deltaX, float xOffset, float deltaY, TileView tile)
        {
            TileMapData tileData = GameLogic.instance.GameModel.GetTileMapData(map.Name, x, z);

            tile.SetPlacement(x, z);
            // With deltaX 307 and deltaY 178, tile (1,0) on a 4-wide map lands at (307 − 614, 178)
            // = (−307, 178).
            tile.transform.localPosition = new Vector3((x * deltaX) + (z * deltaX) - xOffset, (x * deltaY) - (z * deltaY), 0.0f);

            RenderTexture newRenderTexture = TileImageProvider.instance.GetTileImage(map.Name, x, z);
            RenderTexture oldRenderTexture = tile.tileTexture.texture as RenderTexture;
            if (oldRenderTexture != null)
            {
                // The old texture is released before it is replaced, so its GPU memory is not held
                // by the reused view.
                oldRenderTexture.Release();
            }

            tile.tileTexture.texture = newRenderTexture;
            // The VIP overlay appears only on a VIP tile for a player who is not subscribed.
            tile.SetVIPState(tileData.IsVIP && !GameManager.instance.IsVIPSubscribed);

            TileState tileState = GameLogic.instance.GameModel.GetTileState(map.Name, x, z);
            PopulateDecorationsFields(tileState, tileData);

            //Update Coins on the world map to collect or only current
            //varification of this condition is due to the fact we update all tiles in load and not only the ones with stars
            tile.SetHarvestingPinInfoVisible(tileState.EarnedStars > 0 && TopPanelView.instance.IsCoinsBonusReadyToCollect);
        }

        private void PopulateDecorationsFields(TileState tileState, TileMapData levelData)
        {
            //dont update level if it was already copmleted
            if (tileState.Decorations.Count > 0)
            {
                // This runs only while the decoration list is empty, so a tile's decorations are
                // collected once.
                return;
            }

            for (int currentHight = DecorationLevelHeight; currentHight < levelData.Height; currentHight++)
            {
                for (int x = 0; x < levelData.Width; x++)
                {
                    for (int z = 0; z < levelData.Depth; z++)
                    {
                        int blockid = levelData._blocks[x, currentHight, z].Id;
                        // GetBlockData returns null for ids missing from the library, so only
                        // known block ids from DecorationLevelHeight upward are recorded.
                        bool isDecoration = BlockManager.instance.GetBlockData(blockid) != null;
                        if (isDecoration)
                        {
                            tileState.AddDecoration(new Vector3Int(x, currentHight, z));
                        }
                    }
                }
            }

            // The summed cost is calculated only on the pass that filled the list.
            tileState.CalculateSumDecorationsCost(levelData.DecorationCost);
        }

        public void CheckHarvestingPins()
        {
            // Refreshes pins on every cached view, using the state from the current map.
            foreach (KeyValuePair<Vector2Int, TileView> tileView in _worldTilesDic)
            {
                TileView tile = tileView.Value;
                TileState tileState = GameLogic.instance.GameModel.GetTileStateInCurrentMap(tileView.Key);

                //Update Coins on the world map to collect or only current
                //varification of this condition is due to the fact we update all tiles in load and not only the ones with stars
                tile.SetHarvestingPinInfoVisible(tileState.EarnedStars > 0 && TopPanelView.instance.IsCoinsBonusReadyToCollect);
            }
        }

        public void AnimateAllHarvestingCoins()
        {
            foreach (KeyValuePair<Vector2Int, TileView> tileView in _worldTilesDic)
            {
                TileView tile = tileView.Value;
                TileState tileState = GameLogic.instance.GameModel.GetTileStateInCurrentMap(tileView.Key);

                //Update Coins on the world map to collect or only current
                //varification of this condition is due to the fact we update all tiles in load and not only the ones with stars
                tile.SetHarvestingPinInfoVisible(tileState.EarnedStars > 0 && TopPanelView.instance.IsCoinsBonusReadyToCollect);

                if (tileState.EarnedStars > 0)
                {
                    // Coins animate for every tile with stars, even when the pin stays hidden
                    // because the bonus is not ready.
                    GameManager.instance.AnimateHarvestingCoinFromTile(tileView.Value.HarvestingCoinIcon);
                }
            }
        }
        
        private void OnPointerDown(DraggbleObject tile)
        {
            // Presses are ignored during panning or pinching, so a drag is not read as a tile
            // press.
            if (Panner.IsPanning || PinchZoom.IsPinching)
            {
                return;
            }

            AnimationUtils.SafeInvoke(TilePointerDown, tile);
        }

        private void OnClicked(DraggbleObject tile)
        {
            if (Panner.IsPanning || PinchZoom.IsPinching)
            {
                return;
            }

            AnimationUtils.SafeInvoke(TileClicked, tile);
        }
        
        protected override void InternalInit()
        {
        }

        protected override void InternalOnDestroy()
        {
            ClearTileListeners();
            ClearWorldTiles();
        }

        private void ClearTileListeners()
        {
            TileClicked = null;
            TilePointerDown = null;
        }

        private void ClearWorldTiles()
        {
            foreach (KeyValuePair<Vector2Int, TileView> tile in _worldTilesDic)
            {
                // A view already destroyed elsewhere compares equal to null and is skipped.
                if (tile.Value != null)
                {
                    Destroy(tile.Value.gameObject);
                }
            }

            _worldTilesDic.Clear();
        }
    }
}
