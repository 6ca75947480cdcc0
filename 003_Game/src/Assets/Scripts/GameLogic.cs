/*
 * Initializes the game model and block lookup at startup and relays map loading and navigation.
 * Awake copies BlockManager's block metadata into an id-keyed container for TileMapDrawer, then
 * initializes the injected model from the JSON asset. Start subscribes to the model's map-loaded
 * event; that handler sets the navigation-bar title, starts TileManager.LoadMap as a coroutine,
 * and saves the map id. Awake depends on BlockManager.instance already existing with its library.
 */
using System;
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.BELBEREL_Engine.Scripts.Data.Types;
using Game.BELBEREL_Engine.Scripts.EtoE2Migration;

using UnityEngine;
using Game.Scripts.Model;
using Zenject;
using ColorGarden;

namespace Assets.Scripts
{
    public class GameLogic : MonoSingleton<GameLogic>, IGameLogicView
    {
        [Inject] private IWorldNavigationBarView _worldNavigationBarView;
        [Inject] private IGameModel _injectedGameModel;
        //Json
        [SerializeField] public TextAsset _gameData; // This will represent the new Json format data

        public WorldAccess[] WorldsAccess;

        //==============================================================================================
        // Private Data Fields
        private GameModel _gameModel;

        public GameModel GameModel => _gameModel;

        public event Action<Vector2Int, bool> LoadTileRequest;

        #region EVENTS
        public static event Action<int, TileBlockView> StarsPrizeReached;
        public event Action DecorationsCompleted;
        #endregion

        private void InitMapAndBlocks()
        {
            //Handling block data
            BlockContainerData blocks = new BlockContainerData();
            blocks._blocks = new Dictionary<int, BlockData>();

            //inserting to blocks
            foreach (var item in BlockManager.instance.BlocksMetadata)
            {
                // Dictionary.Add throws if two library entries share an Id.
                blocks._blocks.Add(item.Id, item);
            }
            TileMapDrawer.SetBlockContainer(blocks);

            //Handling map data
            _gameModel = (GameModel)_injectedGameModel;

            // The cast just above requires the injected IGameModel to be a GameModel, or Awake
            // throws.
            _gameModel.Init(_gameData);
        }
        
        protected override void Awake()
        {
            base.Awake();
            InitMapAndBlocks();
        }

        protected override void InternalInit()
        { }

        protected override void InternalOnDestroy()
        {
        }

        /// <summary>
        /// Only raises LoadTileRequest, so nothing loads when no handler is attached.
        /// </summary>
        public void LoadTile(Vector2Int levelPlacement, bool spendEnergy = false)
        {
            if (LoadTileRequest != null)
            {
                LoadTileRequest(levelPlacement, spendEnergy);
            }
        }

        private void OnMapDataLoaded(MapDescription map)
        {
            MonoSingleton<GameUIManager>.instance.WorldNavBarTitel = map.name;
            //loading using couroutine
            StartCoroutine(TileManager.instance.LoadMap(_gameModel.CurrentMapData));
            // The map id is saved right after the load coroutine starts, not after it finishes.
            GameManager.instance.SaveLastMapLoaded(map.id);
        }

        private void Start()
        {
            // Subscribed in Start, after Awake has initialized the model; this class never
            // unsubscribes.
            _gameModel.OnMapDataIsLoaded += OnMapDataLoaded;
        }

        public void NavigateWorld(NavigationButtonSign direction)
        {

            // Directions other than Left and Right are ignored.
            switch (direction)
            {
                case NavigationButtonSign.Left:
                    _gameModel.LoadPrevWorld();
                    break;
                case NavigationButtonSign.Right:
                    _gameModel.LoadNextWorld();
                    break;
            }
        }

        public void TriggerDecorationsComplete()
        {
            AnimationUtils.SafeInvoke(DecorationsCompleted);
        }

        public void TriggerStarsPrizeReach(int amount, TileBlockView lastBlock)
        {
            // The event is static, so its handlers belong to the class rather than to one
            // instance.
            if (StarsPrizeReached != null)
            {
                ActionExtensions.SafeInvoke(StarsPrizeReached, amount, lastBlock, true);
            }
        }

        [Serializable]
        public class WorldAccess
        {
            public string Id;
            public TextAsset JsonAsset;
        }
    }
}
