/*
 * Holds the loaded game data, the current and last unlocked maps and the player's progress, and
 * answers block and star questions over them. Init must run before anything reads _gameData.
 * SetUserData must supply progress before any persistence lookup, because the user model starts
 * empty. LoadWorld fills _currentMapData asynchronously and the tile lookups depend on it.
 * GetCurrentTileData and SetCurrentLevelState choose the level that the row, star and harvesting
 * methods then read. World and tile states are created on first request, so lookups add entries to
 * the player's progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Core.LorleNia.Scripts.Meta;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using Assets.Scripts;
using ColorGarden;
using Core.LorleNia.Scripts.Engine;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Game.RecommendLevel;
using JellyTools.Utils;
using RSG;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Game.Scripts.Model
{
    public class GameModel : IGameModel
    {
        #region Inits
        /// <summary>
        /// userData stays null until SetUserData assigns it.
        /// </summary>
        public GameModel()
        {
            _userModel = new UserModel();
            
        }
        #endregion


        /// <summary>
        /// Invoked directly from LoadWorld's completion, so a subscriber must be attached before a
        /// world finishes loading.
        /// </summary>
        public Action<MapDescription> OnMapDataIsLoaded;
        private UserModel _userModel;
        private WorldModel _worldModel;

        private TileMapData _currenLevelData;
        private int _currentTiles;
        private int _currentRow;
        private TileState _currentLevelState;
        private GameData _gameData;
        private MapDescription _currentMapDescription;
        private MapDescription _lastUnlockedMapDataDescription;
        private MapData _currentMapData; 
        private MapData _lastUnlockedMapData;

        private PlayerProgressData playerProgression => _userModel.userData;

        /// <summary>
        /// Falls back to the current map until LoadWorld has loaded a last unlocked map.
        /// </summary>
        public MapData LastUnlockedMapData => _lastUnlockedMapData != null ? _lastUnlockedMapData : _currentMapData;

        public MapDescription LastUnlockedMapDescription => _lastUnlockedMapDataDescription != null
            ? _lastUnlockedMapDataDescription
            : _currentMapDescription;

        public MapData CurrentMapData => _currentMapData;

        public TileState CurrentLevelState => _currentLevelState;
        public TileMapData CurrenLevelData => _currenLevelData;
        public MapDescription CurrentMapDescription => _currentMapDescription;
        public GameData GameData => _gameData;

        public PlayerProgressData UserProgression => _userModel.userData;

        public int CurrentTiles
        {
            get => _currentTiles;
            set => _currentTiles = value;
        }

        public int CurrentYHeight
        {
            get => _currentRow;
            set => _currentRow = value;
        }

        public List<WorldState> GetWorldStates() => playerProgression.WorldsPersistence.GetAllWorldStates();

        /// <summary>
        /// Adds a locked entry with the map's id and name the first time a map is asked for, so the
        /// final lookup finds it.
        /// </summary>
        public WorldState GetWorldState(MapDescription mapDescription)
        {
            if (!playerProgression.WorldsPersistence.ContainsWorld(mapDescription.id))
            {
                playerProgression.WorldsPersistence.AddWorld(new WorldState()
                {
                    MapId = mapDescription.id,
                    MapName = mapDescription.name,
                    IsMapUnlocked = false,
                });
            }

            return playerProgression.WorldsPersistence.GetWorldState(mapDescription.id);
        }

        public TileState GetTileState(string mapId, int xCoord, int zCoord)
            => GetTileState(mapId, new Vector2Int(xCoord, zCoord));

        /// <summary>
        /// Follows the same create-on-first-request pattern, keyed by TileState.ToStringKey of the
        /// map id and coordinates. The vector's y is stored as Coords2D.y.
        /// </summary>
        public TileState GetTileState(string mapId, Vector2Int coords)
        {
            if (!playerProgression.TilesPersistency.ContainsTile(TileState.ToStringKey(mapId, coords)))
            {
                playerProgression.TilesPersistency.AddTile(new TileState()
                {
                    MapId = mapId,
                    Coords = new Coords2D(){x = coords.x, y = coords.y}
                });
            }

            return playerProgression.TilesPersistency.GetTileState(TileState.ToStringKey(mapId, coords));
        }

        public TileState GetTileStateInCurrentMap(Vector2Int coords)
        {
            // Uses the loaded map's Name as the map id. LoadWorld sets that Name to the
            // description id, so these keys match the ones from SetCurrentLevelState.
            if (!playerProgression.TilesPersistency.ContainsTile(TileState.ToStringKey(_currentMapData.Name, coords)))
            {
                playerProgression.TilesPersistency.AddTile(new TileState()
                {
                    MapId = _currentMapData.Name,
                    Coords = new Coords2D(){x = coords.x, y = coords.y}
                });
            }

            return playerProgression.TilesPersistency.GetTileState(TileState.ToStringKey(_currentMapData.Name, coords));
        }

        public TileMapData GetTileMapData(string mapId, int xCoord, int zCoord)
        {
            // mapId appears only in the log messages; the tile always comes from the currently
            // loaded map.
            var mapData = _currentMapData;
            if (mapData == null)
            {
                Debug.LogError($"Could not find map {mapId} in GameModel");
                return null;
            }
            
            // Returns null with an error when the map has no tile grid or a coordinate is at or
            // beyond its dimension.
            if (mapData._tiles == null || mapData._tiles.GetLength(0) <= xCoord || mapData._tiles.GetLength(1) <= zCoord)
            {
                Debug.LogError($"Could not find tile at coord {xCoord},{zCoord} in map {mapId} with dimensions {mapData._tiles?.GetLength(0)},{mapData._tiles?.GetLength(1)}");
                return null;
            }

            return mapData._tiles[xCoord, zCoord];
        }

        public void Init(TextAsset gameData)
        {
            _gameData = JsonUtil.Deserialize<GameData>(gameData.text);
        }
        
        public TileMapData GetCurrentTileData(int x, int y)
        {
            // Besides returning the tile, this makes it the current level and resets the current
            // row to 0.
            _currenLevelData = _currentMapData._tiles[x, y];
            _currentRow = 0;
            return _currenLevelData;
        }
        
        public TileMapData GetCurrentTileData(Vector2Int coords)
        {
            return GetCurrentTileData(coords.x, coords.y); 
        }

        public void InitializeWorldsPersistence()
        {
            var worldStates = playerProgression.WorldsPersistence.GetAllWorldStates();
            // Rebuilding is skipped when stored worlds exist and their count matches the map list.
            // Any other count clears and recreates every entry.
            if (worldStates.Count > 0 && worldStates.Count == _gameData.maps.Count)
            {
                return;
            }
            playerProgression.WorldsPersistence.ClearWorlds();
            foreach (var map in _gameData.maps)
            {
                // Each map's JSON is deserialized synchronously here just to read
                // RequiredStarsAmount, which decides unlocking against GameManager's total stars.
                var mapData = JsonUtil.Deserialize<MapData>(MonoSingleton<GameLogic>.instance.WorldsAccess
                    .FirstOrDefault(wa => wa.Id == map.id).JsonAsset.text);
                mapData.Name = map.id;
                playerProgression.WorldsPersistence.AddWorld(new WorldState()
                {
                    MapId = map.id,
                    MapName = map.name,
                    IsMapUnlocked = GameManager.instance.GetAllStars() >= mapData.RequiredStarsAmount,
                    RequiredStars = mapData.RequiredStarsAmount
                });
            }
        }
        public IPromise<MapData> LoadWorld(string mapName = "")
        {
            // Rendering stops and the floating screen shows before loading starts. An unknown or
            // empty map name falls back to the first map.
            MonoSingleton<TileImageProvider>.instance.EndMapRender();
            MonoSingleton<FloatingBlockScreen>.instance.Show(null, false, true); 
            _currentMapDescription = _gameData.maps.FirstOrDefault((M) => M.id == mapName);
            if (_currentMapDescription == null)
            {
                _currentMapDescription = _gameData.maps.First();
            }
            
            var json = MonoSingleton<GameLogic>.instance.WorldsAccess
                .FirstOrDefault(wa => wa.Id == _currentMapDescription.id).JsonAsset.text;
            
            Promise<MapData> promise = new Promise<MapData>();
            // The callback runs in this order: start rendering, store and name the map, raise
            // OnMapDataIsLoaded, refresh the last unlocked map, then resolve. Code waiting on the
            // promise therefore sees every field updated.
            JsonUtil.DeserializeAsync<MapData>(json, true).Done(data =>
            {
                MonoSingleton<TileImageProvider>.instance.StartMapRender(data);
                _currentMapData = data;
                _currentMapData.Name = _currentMapDescription.id;

                OnMapDataIsLoaded.Invoke(_currentMapDescription);
                
                // The last unlocked world in stored order is reloaded when none is cached or when
                // the cached map's Name differs from that world's MapId.
                var lastUnlockedWorld = playerProgression.WorldsPersistence.GetAllWorldStates()
                    .LastOrDefault(w => w.IsMapUnlocked);
                if (lastUnlockedWorld != null)
                {
                    if (_lastUnlockedMapData == null || lastUnlockedWorld.MapId != _lastUnlockedMapData.Name)
                    {
                        var lastUnlockedMapJson = MonoSingleton<GameLogic>.instance.WorldsAccess
                            .FirstOrDefault(wa => wa.Id == lastUnlockedWorld.MapId).JsonAsset.text;
                        _lastUnlockedMapData = JsonUtil.Deserialize<MapData>(lastUnlockedMapJson);
                        _lastUnlockedMapDataDescription = _gameData.maps.FirstOrDefault(md => md.id == lastUnlockedWorld.MapId);
                    }
                }

                promise.Resolve(data);
            });

            return promise;
        }
        
        public void LoadNextWorld()
        {
            // Mathf.Repeat wraps the index: with 4 maps, index 3 goes to 0 here and index 0 goes
            // to 3 in LoadPrevWorld. A description missing from the list gives IndexOf -1, so the
            // next map loaded is map 0.
            var mapIndex =Mathf.Repeat(_gameData.maps.IndexOf(_currentMapDescription) + 1, _gameData.maps.Count);
            _ = LoadWorld(_gameData.maps[(int) mapIndex].id);
        }
        
        public void LoadPrevWorld()
        {
            var mapIndex =Mathf.Repeat(_gameData.maps.IndexOf(_currentMapDescription) - 1, _gameData.maps.Count);
            _ = LoadWorld(_gameData.maps[(int) mapIndex].id);
        }

        public int GetAllBlocksForHeightLevel(int heightLevel, TileMapData levelData)
        {
            int allBlocks = 0;
            for (int i = 0; i < levelData.Width; i++)
            {
                for (int j = 0; j < levelData.Depth; j++)
                {
                    // Blocks are indexed [width, height, depth], and id 0 counts as empty.
                    if (levelData._blocks[i, heightLevel, j].Id != 0) 
                        allBlocks++;
                }
            }

            return allBlocks;
        }

        public MissingBlocks GetMissingBlocks(TileState tileState, TileMapData levelData)
        {
            var missingBlocks = new MissingBlocks();
            for (int h = 0; h < levelData.Height; ++h)
            {
                for (int w = 0; w < levelData.Width; ++w)
                {
                    for (int d = 0; d < levelData.Depth; ++d)
                    {
                        int blockId = levelData._blocks[w, h, d].Id;
                        // Every position not recorded in the tile state is checked. Ids for which
                        // BlockManager returns no data are skipped.
                        if (!tileState.ContainsBlock(new Vector3Int(w, h, d)))
                        {
                            var blockData = MonoSingleton<BlockManager>.instance.GetBlockData(blockId);
                            if (blockData != null)
                            {
                                missingBlocks.AddMapTile(blockData.Name);
                            }
                        }
                    }
                }
            }

            return missingBlocks;
        }

        public bool IsHalfOfRowAlreadyCompleted()
        {
            // The counts are integers: with 9 blocks in the row and CurrentTiles at 4, 5 >= 9 / 2
            // = 4 is true.
            return (GetAllBlocksForHeightLevel(CurrentYHeight, CurrenLevelData) - CurrentTiles) >=
                   (GetAllBlocksForHeightLevel(CurrentYHeight, CurrenLevelData) / 2);
        }

        public int GetAllAlreadyColoredBlocksForHeightLevel(int heightLevel, TileMapData levelData, TileState levelState)
        {
            int allAlreadyColoredBlocks = 0;

            // Counts drawn positions on the layer by their y value alone.
            foreach (var block in levelState.BlocksAlreadyDrawn)
            {
                if (block.y == heightLevel)
                    allAlreadyColoredBlocks++;
            }

            return allAlreadyColoredBlocks;
        }
        
        public int GetCurrentLevelAllRemainingBlocksForHeightLevel(int heightLevel)
        {
            return GetAllBlocksForHeightLevel(heightLevel, CurrenLevelData) - GetAllAlreadyColoredBlocksForHeightLevel(heightLevel, CurrenLevelData, CurrentLevelState);
        }
        
        private int GetAllRemainingBlocksForHeightLevel(TileMapData levelData, TileState levelState)
        {
            // Only the top layer, Height - 1, is considered.
            var heightLevel = levelData.Height - 1;
            return GetAllBlocksForHeightLevel(heightLevel, levelData) - 
                   GetAllAlreadyColoredBlocksForHeightLevel(heightLevel, levelData, levelState);
        }

        private int GetRemainingBlocksForSecondStar(TileMapData levelData)
        {
            var heightLevel = levelData.Height - 1;
            // Takes the integer half of the top layer's total blocks, not of the blocks still
            // uncolored, so 7 blocks give 3.
            return GetAllBlocksForHeightLevel(heightLevel, levelData) / 2;
        }
        
        public int GetRecommendedStarsAmountForLevel(TileMapData levelData, TileState levelState)
        {
            // No energy means no recommendation at all.
            if (GameManager.instance.GetBlockEnergy().Amount == 0)
                return 0;
            RecommendedStarsManager recommendedStarsManager = new RecommendedStarsManager();
            var remainingBlocks = GetAllRemainingBlocksForHeightLevel(levelData, levelState);
            recommendedStarsManager.RecommendStarsWay =
                    new FullRecommendedStars(GameManager.instance.GetPaidCoinsAmount(),levelData.DecorationCost);
            recommendedStarsManager.ExecuteRecommendWay(remainingBlocks);
            
            // Three stars are returned when the coins cover the remaining top-layer blocks.
            // Otherwise the second rule prices half of the top layer and answers 2 or 1. With 10
            // top blocks, 4 drawn, a cost of 5 and 26 coins, 30 is not below 26, but 25 is, giving
            // 2; with exactly 25 coins the answer is 1.
            if (recommendedStarsManager.RecommendedStarsAmount != 0)
                return recommendedStarsManager.RecommendedStarsAmount;

            var remaininBlocksForSecondStar = GetRemainingBlocksForSecondStar(levelData);
            recommendedStarsManager.RecommendStarsWay =  new SecondRecommendedStar(
                GameManager.instance.GetPaidCoinsAmount(),
                levelData.DecorationCost);
            recommendedStarsManager.ExecuteRecommendWay(remaininBlocksForSecondStar);
            
            return recommendedStarsManager.RecommendedStarsAmount;
        }

        public TileState SetCurrentLevelState(Vector2Int levelPlacement)
        {
            // Looks up the tile state by the current map description's id and creates it if
            // missing.
            _currentLevelState = GetTileState(_currentMapDescription.id, levelPlacement);
            return _currentLevelState;
        }

        public void UpdateEarnedStarsAndHarvesting(int stars)
        {
            int harvestReward = 0;
            CurrentLevelState.EarnedStars = stars;
            // Sums the first stars entries of the level's HarvestingRewards, so rewards of 10, 20
            // and 30 with 2 stars give 30. stars must not exceed the array length.
            for (int i = 0; i < CurrentLevelState.EarnedStars; i++)
            {
                harvestReward += CurrenLevelData.HarvestingRewards[i];
            }

            CurrentLevelState.StarsHarvestingAmount = harvestReward;
        }
        
        public float CalculateStarProgression()
        {
            float oneStarProgressStep = 0.3333f; // 1 star the same - 33.33%  2 star - the same 33.33 %

            float allAlreadyColoredBlocksInBase =
                GetAllAlreadyColoredBlocksForHeightLevel(0, CurrenLevelData, CurrentLevelState);
            float allBlocksInBase = GetAllBlocksForHeightLevel(0, CurrenLevelData);

            float allAlreadyColoredBlocksInLevelBase =
                GetAllAlreadyColoredBlocksForHeightLevel(1, CurrenLevelData, CurrentLevelState);
            float allBlocksInLevelBase = GetAllBlocksForHeightLevel(1, CurrenLevelData);

            // Layers 0 and 1 are averaged into at most one third. For example, 5 of 10 and 10 of
            // 10 colored give (0.5 + 1) * 0.3333 / 2 = 0.25.
            float starProgressCalculation1 =
                (allAlreadyColoredBlocksInBase / allBlocksInBase + allAlreadyColoredBlocksInLevelBase /
                    allBlocksInLevelBase) * oneStarProgressStep / 2f;
            float allBlocks = 0;
            float allAlreadyColoredBlocks = 0;


            for (var i = 2; i < _currenLevelData.Height; i++)
            {
                allBlocks += GetAllBlocksForHeightLevel(i, CurrenLevelData);
                allAlreadyColoredBlocks += GetAllAlreadyColoredBlocksForHeightLevel(i, CurrenLevelData, CurrentLevelState);
            }

            // Layers from 2 up share at most two thirds and add 0 when they hold no blocks, so a
            // fully colored level reaches 0.9999.
            float starProgressCalculation2 = allBlocks > 0 ? allAlreadyColoredBlocks / allBlocks * oneStarProgressStep * 2 : 0;
            
            return starProgressCalculation1 + starProgressCalculation2;
        }

        public void SetUserData(PlayerProgressData loadedData)
        {
            // Hands the loaded data to PlayerProgression and keeps the same instance in the user
            // model, which the persistence lookups above read.
            PlayerProgression.SetPlayerProgressData(loadedData);
            _userModel.userData = loadedData;
        }

        public void SaveUserData()
        {
            // CachedId is incremented before every save.
            UserProgression.CachedId++;
            PlayerProgression.SavePlayerProgress();
        }
    }

    /// <summary>
    /// Has no members besides an empty constructor.
    /// </summary>
    public class StarsModel
    {
        public StarsModel()
        {
            
        }
    }
}
