/*
 * Builds and shows a grid of level buttons for the current map, one button per cell of the map's
 * two-dimensional tile array. A rebuild goes through UpdateGallery, which stops any running fill,
 * destroys the existing buttons and then spawns new ones from a coroutine, one every 0.03 seconds
 * of real time. Buttons appear ordered by earned stars, then by tile order. Each button is wired
 * back so that choosing a level asks the top panel to go to that tile, and a VIP prompt is
 * forwarded through VipPopupShown. The _allTiles list records the spawned buttons so that
 * GetButtonOf can find one by its coordinates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using ColorGarden;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.UI.GameTopPanel;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Contract under which the game UI manager receives this view by injection. It combines view, VIP
/// popup and close events with grid refresh, button lookup and visibility.
/// </summary>
public interface IGalleryView : IView, IVipPopupEvent, ICloseView
{
    RectTransform GetButtonOf(Vector2Int coords);
    public void UpdateGallery();
    public void SetActive(bool value);
}

public class GalleryUI : MonoSingleton<GalleryUI>, IGalleryView
{
    [Header("Prefabs:")]

    [SerializeField]
    private LevelButton _levelButtonPrefab;

    [Header("Ref. to objects:")]
    [SerializeField]
    private GameObject _panel;

    [SerializeField]
    private Transform _gridContainer;

    [Header("Buttons:")]

    [SerializeField]
    private Button _closeButton;

    /// <summary>
    /// Delay in real seconds between two spawned buttons, which makes the grid fill in one tile at
    /// a time.
    /// </summary>
    private const float TimeBetweenTileCreation = .03f;

    /// <summary>
    /// Buttons created by the current fill, in spawn order; it is emptied on every clear.
    /// </summary>
    private List<LevelButton> _allTiles;

    public event Action<string> VipPopupShown;

    public event Action Closed;

    protected override void Awake()
    {
        base.Awake();

        InitiallizeGallery();
        AddEventHandlersToButtons();
        ResizeGridContainer();
    }

    protected override void InternalInit()
    { }

    protected override void InternalOnDestroy()
    { }

    /// <summary>
    /// Looks only at buttons the fill coroutine has already spawned, so during a fill it finds just
    /// the tiles created so far.
    /// </summary>
    public RectTransform GetButtonOf(Vector2Int coords) => _allTiles.FirstOrDefault(b => b.Coords == coords).transform as RectTransform;

    public void UpdateGallery()
    {
        // Halts a fill still in progress, so that it cannot keep adding buttons to the grid after
        // it has been cleared.
        StopAllCoroutines();
        ClearGrid();
        FillGrid(MonoSingleton<GameLogic>.instance.GameModel.CurrentMapData);
    }

    public void SetActive(bool value)
    {
        _panel.gameObject.SetActive(value);
    }

    private void InitiallizeGallery()
    {
        _allTiles = new List<LevelButton>();
    }

    private void AddEventHandlersToButtons()
    {
        _closeButton.onClick.AddListener(OnCloseButtonClick);
    }

    private void ResizeGridContainer()
    {
        var aspectRatio = (float)Screen.width / Screen.height;
        var targetAspectRatio = 9f / 16f;

        // Only screens narrower than 9:16 are scaled; wider screens keep the authored scale. For
        // 1080x2400 the ratio is 0.45, the shrink is (0.5625 - 0.45) / 0.5625 = 0.2, and the grid
        // is scaled to 0.8.
        if (aspectRatio < targetAspectRatio)
        {
            var barHeight = (targetAspectRatio - aspectRatio) / targetAspectRatio;
            _gridContainer.localScale = Vector3.one * (1 - barHeight);
        }
    }

    private void ClearGrid()
    {
        // Destroy takes effect at the end of the frame, so the children keep their indices while
        // this loop runs and every child is reached.
        for (int i = 0; i < _gridContainer.childCount; i++)
        {
            Destroy(_gridContainer.GetChild(i).gameObject);
        }

        _allTiles.Clear();
    }

    private void FillGrid(MapData mapData)
    {
        // Fails before any coroutine starts, so the grid stays empty after the clear.
        if (mapData == null)
        {
            throw new InvalidOperationException(
                           $"Could fill {nameof(GalleryUI)}'s grid container: " +
                           $"{nameof(mapData)} is {mapData}");
        }

        // Also cancels an earlier fill when this method is reached by any other path.
        StopAllCoroutines();
        StartCoroutine(FillGridCoroutine());

        IEnumerator FillGridCoroutine()
        {
            // One sort key per cell, carrying the map name so that the comparer can look up the
            // saved state of each tile.
            var tiles = GetCoords(mapData._tiles)
                .Select(c => new TileCompareKey()
                {
                    Coords = c,
                    Data = mapData._tiles[c.x, c.y],
                    MapId = mapData.Name,
                })
                .ToList();

            tiles.Sort(new TileComparer());

            foreach (var item in tiles)
            {
                var tileData = mapData._tiles[item.Coords.x, item.Coords.y];
                var tileBtn = CreateTile(tileData, item.Coords, mapData.Name);
                _allTiles.Add(tileBtn);
                // Real-time waits keep the grid filling even when Time.timeScale is zero.
                yield return new WaitForSecondsRealtime(TimeBetweenTileCreation);
            }
        }
    }
    /// <summary>
    /// Reads the tile's saved state and recommended star count from the game model, then
    /// instantiates a button under the grid. The button is locked only for a VIP tile when there is
    /// no VIP subscription. Both button events are subscribed here.
    /// </summary>
    private LevelButton CreateTile(TileMapData tileData, Vector2Int tileCoords, string mapName)
    {
        var tileState = MonoSingleton<GameLogic>.instance.GameModel.GetTileState(mapName, tileCoords);

        var recommendedStarsAmount =
            MonoSingleton<GameLogic>.instance.GameModel
            .GetRecommendedStarsAmountForLevel(tileData, tileState);

        var isLocked = tileData.IsVIP && !GameManager.instance.IsVIPSubscribed;

        var tileBtn = Instantiate(_levelButtonPrefab, _gridContainer);

        tileBtn.SetStarProgression(tileState.EarnedStars, recommendedStarsAmount);
        tileBtn.Initialize(MonoSingleton<TileImageProvider>.instance.GetTileImage(mapName, tileCoords), tileCoords, isLocked, tileState.IsBoughtByEnergy, tileData.EnergyCost);

        tileBtn.LevelSelected += LevelButtonOnLevelSelected;
        tileBtn.ShowVipPopup += LevelButtonOnVipPopupShown;

        return tileBtn;
    }
    /// <summary>
    /// Ties a tile's data to its coordinates and map name so that the comparer can query that
    /// tile's state.
    /// </summary>
    private class TileCompareKey
    {
        public TileMapData Data;

        public Vector2Int Coords;

        public string MapId;
    }

    private class TileComparer : IComparer<TileCompareKey>
    {
        /// <summary>
        /// Tiles with more earned stars come first; ties fall back to ascending Order. A 3-star
        /// tile goes before a 1-star tile, and between two 2-star tiles with Order 5 and Order 2,
        /// Order 2 goes first.
        /// </summary>
        public int Compare(TileCompareKey t1, TileCompareKey t2)
        {
            var state_1 = MonoSingleton<GameLogic>.instance.GameModel
                .GetTileState(t1.MapId, t1.Coords);

            var state_2 = MonoSingleton<GameLogic>.instance.GameModel
                .GetTileState(t2.MapId, t2.Coords);

            if (state_1.EarnedStars > state_2.EarnedStars)
                return -2;
            if (state_1.EarnedStars < state_2.EarnedStars)
                return 2;
            if (t1.Data.Order > t2.Data.Order)
                return 1;

            return t1.Data.Order < t2.Data.Order ? -1 : 0;
        }
    }

    /// <summary>
    /// Yields the cells lazily with the first index outer. A 2x3 array gives (0,0), (0,1), (0,2),
    /// (1,0), (1,1), (1,2).
    /// </summary>
    private IEnumerable<Vector2Int> GetCoords(TileMapData[,] tiles2DArray)
    {
        for (var x = 0; x < tiles2DArray.GetLength(0); x++)
        {
            for (var z = 0; z < tiles2DArray.GetLength(1); z++)
            {
                yield return new Vector2Int(x, z);
            }
        }
    }

    private void LevelButtonOnVipPopupShown(string triggerName)
    {
        VipPopupShown?.Invoke(triggerName);
    }

    /// <summary>
    /// Selecting a level is delegated entirely to the top panel, which receives the tile
    /// coordinates.
    /// </summary>
    private void LevelButtonOnLevelSelected(Vector2Int coords)
    {
        MonoSingleton<TopPanelView>.instance.TryGoToTile(coords);
    }

    private void OnCloseButtonClick()
    {
        Closed?.Invoke();
    }
}
