/*
 * Drives the top panel of energy, coins and stars from Unity's lifecycle. Awake builds the offline
 * and live economy controllers from the two configs. Start applies offline gains and first-run
 * setup, hooks the live controller's reward and tick events, and then lets Update advance energy
 * and harvesting time every frame. Energy and coin values are kept in GameManager; each method
 * writes there first and then refreshes the box and coin views from what GameManager returns. Tile
 * clicks and star changes only raise events or toggle lock views; other code acts on those events.
 */
using Assets;
using Assets.Core.LorleNia.Scripts.Meta;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.BELBEREL_Engine.Scripts.Data;
using Game.Scripts.Data;
using Game.Scripts.Game;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using Assets.Scripts;
using Core.LorleNia.Scripts.Engine;

namespace Game.Scripts.UI.GameTopPanel
{
    public class TopPanelView : MonoSingleton<TopPanelView>, ITopPanelView, IVipPopupEvent
    {
        /// <summary>
        /// Raised with the tile coordinates and whether energy should be spent; the flag is true
        /// only when the tile is not yet bought and no popup was requested.
        /// </summary>
        public event Action<Vector2Int, bool> AttemptTileAccess;
        public event Action<string> VipPopupShown;
        public event Action<Vector2Int> OpenTilePopup;
        public event Action<string> OpenMapUnlockAnimationPopup;

        [Inject] private IBlockBoxView _blockBoxView;
        [Inject] private ICoinsView _coinsView;
        [Inject] private IWorldNavigationBarView _worldNavigationBarView;

        [SerializeField] private GameResourcesConfig _gameResourcesConfig;
        [SerializeField] private VipSubscriptionConfig _vipSubscriptionConfig;

        [Header("Game resources views")]
        [SerializeField] private StarsView _starsView;

        [SerializeField] private UIAppearance _currencyAppearance;
        [SerializeField] private LockMapView _lockMapView;
        [SerializeField] private LockMapView _galleryLockMapView;

        private LockMapView _currentLockMapView;

        private OfflineGameWealthEconomyController _offlineGameWealthEconomyController;
        private EconomyController _economyController;
        /// <summary>
        /// Set as the last step of Start, so Update does nothing until the controller is
        /// initialized, its events are hooked and MaxEnergyAmount has been computed.
        /// </summary>
        private bool _isConfigsInitialized = false;

        public WorldState NextUnlockWorld { get; private set; }
        /// <summary>
        /// Zero until Start runs; for VIP subscribers it is the config cap times the VIP
        /// multiplier, e.g. a cap of 10 with multiplier 2 gives 20.
        /// </summary>
        public int MaxEnergyAmount { get; private set; }
        public int EnergyPerDuration { get; private set; }
        public string BlockBoxTimerValue => _blockBoxView.TimeValue;
        public RectTransform CollectButton => _coinsView.CollectButton;
        public EconomyController EconomyController => _economyController;
        public GameResourcesConfig GameResourcesConfig => _gameResourcesConfig;

        /// <summary>
        /// Both controllers are created here, before any Start runs, because Start and
        /// SyncOfflineEconomic call into them straight away.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            
            _offlineGameWealthEconomyController = new OfflineGameWealthEconomyController(_gameResourcesConfig, _vipSubscriptionConfig);
            _economyController = new EconomyController(_vipSubscriptionConfig,_gameResourcesConfig);
        }

        /// <summary>
        /// The order matters: the cap must be computed before the first-launch energy and view code
        /// compare against it. Offline gains and new-user dates are written before Inizialize reads
        /// the stored dates, so the controller's timers start from those values.
        /// </summary>
        private void Start()
        {
            InitializeGameResourcesConfigs();
            _offlineGameWealthEconomyController.CalculateAddedOfflineGameResources();
            InitNewUserSetup();
            InitializeFirstLaunchBlockEnergyAmount();
            UdpateResourcesView();

            TileManager.instance.TileClicked += HandleOnTileClicked;
            _economyController.Inizialize(GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate, GameManager.instance.GetBlockEnergy().UpdateDate);

            _economyController.RewardCoins += OnCoinsRewarded;
            _economyController.RewardEnergy += OnEnergyRewarded;
            _economyController.EnergyTimerTick += OnEnergyTimerTick;
            _economyController.HarvestingTimerTick += OnHarvestingTimerTick;
            _economyController.SetEnergyUpdateDate(GameManager.instance.GetBlockEnergy().UpdateDate);
            _isConfigsInitialized = true;
        }

        /// <summary>
        /// Re-runs the offline calculation and pushes GameManager's stored coin and energy dates
        /// into the live controller, so its timers resume from them. MaxEnergyAmount is not
        /// recomputed here.
        /// </summary>
        public void SyncOfflineEconomic()
        {
            _offlineGameWealthEconomyController.CalculateAddedOfflineGameResources();
            _economyController.SetHarvestingUpdateDate(GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate);
            _economyController.SetEnergyUpdateDate(GameManager.instance.GetBlockEnergy().UpdateDate);
            UdpateResourcesView();
        }

        private void UdpateResourcesView()
        {
            InitializeBlockEnergyTimer();
            InitializeCoinsPerMin();
            InitializeCoinsAmount();
        }

        /// <summary>
        /// Energy time only advances below the cap, so no refill progress builds up while energy is
        /// full; harvesting time always advances, and the ready flag is re-read every frame.
        /// </summary>
        private void Update()
        {
            if(!_isConfigsInitialized)
            {
                return;
            }

            if (!IsEnergyEqualOrMoreThenCap)
            {
                _economyController.UpdateEnergy(Time.deltaTime);
            }
            
            _economyController.UpdateHarvesting(Time.deltaTime);

            _coinsView.SetReadyToCollect(IsCoinsBonusReadyToCollect);
        }

        public void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }

        /// <summary>
        /// On a first run the first collection is set HarvestingCoinsUpdateUIPeriod hours ahead;
        /// with a period of 1, coins become collectable an hour after start. The coin amount is set
        /// to the start value, not added to it.
        /// </summary>
        private void InitNewUserSetup()
        {
            if (GameManager.instance.GetGameWealth().IsFirstRun())
            {
                GameManager.instance.UpdateLastAccumulationCoinsDate(DateTime.Now.AddHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod));
                UpdateCoinsAmount(_gameResourcesConfig.StartCoinsForNewUsers);
            }
        }

        /// <summary>
        /// Reads the VIP flag at call time, so calling it again after a subscription starts raises
        /// both the cap and the energy per period by the same multiplier.
        /// </summary>
        private void InitializeGameResourcesConfigs()
        {
            MaxEnergyAmount = GameManager.instance.IsVIPSubscribed ? _gameResourcesConfig.MaxEnergyAmount * _vipSubscriptionConfig.VipEnergyPerDurationMultiplier : _gameResourcesConfig.MaxEnergyAmount;
            EnergyPerDuration = GameManager.instance.IsVIPSubscribed ? _gameResourcesConfig.EnergyRewardPerDuration * _vipSubscriptionConfig.VipEnergyPerDurationMultiplier : _gameResourcesConfig.EnergyRewardPerDuration;
        }

        /// <summary>
        /// The pack is added to the current amount without clamping, so energy can end above the
        /// cap. The cap is recomputed after the write, so the check below uses the VIP cap. If
        /// energy is at or above the cap, the view shows full; otherwise the refill timer restarts
        /// a full period from now and the controller is given that date.
        /// </summary>
        public void AddVipEnergyPacksInstantly()
        {
            var blockEnergy = GameManager.instance.GetBlockEnergy().Amount + _vipSubscriptionConfig.EnergyInstantly;
            UpdateEnergyAmount(blockEnergy, BlockEnergyType.Purchase, $"Purchase/VipEnergyPacksInstantly");
            InitializeGameResourcesConfigs();

            if (blockEnergy >= MaxEnergyAmount)
            {
                UpdateEnergyView();
                return;
            }
            GameManager.instance.UpdateBlockEnergyTimer(DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod));
            _economyController.SetEnergyUpdateDate(GameManager.instance.GetBlockEnergy().UpdateDate);
        }

        /// <summary>
        /// Both the boost and the reset only recompute the rate through the controller, so the
        /// boosted or normal value comes from its calculation.
        /// </summary>
        public void BoostCoinsPerMin()
        {
            UpdateCoinsPerTimeData();
        }

        public void ResetBoostCoinsPerMin()
        {
            UpdateCoinsPerTimeData();
        }

        private void InitializeCoinsAmount()
        {
            _coinsView.CoinAmount = GameManager.instance.GetPaidCoinsAmount();
        }

        private void InitializeCoinsPerMin()
        {
            UpdateCoinsPerTimeData();
        }

        /// <summary>
        /// The premium gate is checked first, so a VIP tile in an incomplete level shows the VIP
        /// popup for non-subscribers even when the tile was bought. The return value only reports
        /// whether the tile was bought with energy, whichever branch ran.
        /// </summary>
        public bool TryGoToTile(Vector2Int coords, bool shouldOpenPopup = true)
        {
            var tileBoughByEnergy = GameManager.instance.IsTileBoughByEnergy(coords);
            var tileMapData = GameLogic.instance.GameModel.GetCurrentTileData(coords);

            if (!GameLogic.instance.GameModel.CurrentLevelState.AllLevelsCompleted(tileMapData.Height) && 
                tileMapData.IsVIP && !GameManager.instance.IsVIPSubscribed)
            {
                VipPopupShown?.Invoke("Pressed premium level");
            }
            else if(tileBoughByEnergy)
            {
                AttemptAcquireTileAccess(coords, false);
            }
            else if (shouldOpenPopup)
            {
                OpenSpentEnergeForColorTilePopup(coords);
            }
            else
            {
                AttemptAcquireTileAccess(coords, true);
            }

            return tileBoughByEnergy;
        }

        private void OpenSpentEnergeForColorTilePopup(Vector2Int coords)
        {
            OpenTilePopup?.Invoke(coords);
        }

        public void ShowCurrencyBar(bool show)
        {
            _currencyAppearance.Show(show);
        }

        private void BonusIsReadyToCollect()
        {
            _coinsView.SetReadyToCollect(IsCoinsBonusReadyToCollect);
            TileManager.instance.CheckHarvestingPins();
        }

        public void AttemptAcquireTileAccess(Vector2Int coords, bool spendEnergy)
        {
            AttemptTileAccess?.Invoke(coords, spendEnergy);
        }

        /// <summary>
        /// Runs only on first launch. It sets energy to StartEnergy, which replaces the amount
        /// rather than adding to it. DateTime.MinValue marks that no refill is pending and is used
        /// only when energy exactly equals the cap; otherwise a full timer period starts now.
        /// </summary>
        private void InitializeFirstLaunchBlockEnergyAmount()
        {
            if (!PlayerProgression.FirstLaunch)
            {
                return;
            }

            GameManager.instance.UpdateBlockEnergyAmount(_gameResourcesConfig.StartEnergy,
                                                         BlockEnergyType.Free,
                                                         $"Initialize First Launch Block Energy Amount");

            GameManager.instance.UpdateBlockEnergyTimer(GameManager.instance.GetBlockEnergy().Amount == MaxEnergyAmount
                                                             ? DateTime.MinValue
                                                             : DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod));
        }

        private void InitializeBlockEnergyTimer()
        {
            UpdateEnergyView();
        }

        /// <summary>
        /// Draggable objects that are not TileView are ignored; a click always asks for the popup
        /// on tiles that are not yet bought.
        /// </summary>
        private void HandleOnTileClicked(DraggbleObject worldTile)
        {
            var tile = worldTile as TileView;
            if (tile == null)
            {
                return;
            }

            TryGoToTile(tile.Placement);

        }

        /// <summary>
        /// Sets the absolute coin amount in both the view and GameManager, so callers must pass the
        /// new total, not a delta.
        /// </summary>
        public void UpdateCoinsAmount(double coinsAmount)
        {
            _coinsView.CoinAmount = coinsAmount;
            GameManager.instance.UpdateCoinsAmount(coinsAmount);
        }

        public void UpdateEnergyAmount(int updatedEnergyAmount, BlockEnergyType blockEnergyType, string triggeredBy)
        {
            GameManager.instance.UpdateBlockEnergyAmount(updatedEnergyAmount, blockEnergyType, triggeredBy);
            UpdateEnergyView();
        }

        /// <summary>
        /// When full, the timer text becomes "Full" and the stored timer is cleared. Below the cap
        /// the timer text is left to OnEnergyTimerTick.
        /// </summary>
        private void UpdateEnergyView()
        {
            if (IsEnergyEqualOrMoreThenCap)
            {
                _blockBoxView.TimeValue = "Full";
                GameManager.instance.UpdateBlockEnergyTimer(DateTime.MinValue);
            }

            _blockBoxView.BlockEnergyAmount = GameManager.instance.GetBlockEnergy().Amount;
        }

        /// <summary>
        /// The sum is clamped to 0 through MaxEnergyAmount. Example with a cap of 10: amount 8 plus
        /// 5 gives 10 and the timer is cleared; amount 3 plus 5 gives 8 and the timer restarts a
        /// full period from now.
        /// </summary>
        private void AddBlockEnergy(int energy)
        {
            GameManager.instance.UpdateBlockEnergyAmount(Mathf.Clamp(GameManager.instance.GetBlockEnergy().Amount + energy, 0, MaxEnergyAmount),
                                                         BlockEnergyType.Free,
                                                         $"FreeEconomy/EnergyByFreeTimerReward");

            GameManager.instance.UpdateBlockEnergyTimer(IsEnergyEqualOrMoreThenCap
                                                             ? DateTime.MinValue
                                                             : DateTime.Now.AddHours(_gameResourcesConfig.EnergyTimerPeriod));
            UpdateEnergyView();
        }

        /// <summary>
        /// Next-world availability is worked out from GameManager.StarsCollected, not from the
        /// amount passed in, so that value should be updated before this call.
        /// </summary>
        public void SetStars(int amount)
        {
            GameUIManager.instance.IsNextWorldAvailable = CheckIsNextWorldAvailable();
            _starsView.SetStars(amount);
            UpdateCoinsPerTimeData();
        }

        /// <summary>
        /// After the reward, the view reads the paid coin total back from GameManager. The next
        /// collection date is written to both GameManager and the controller so that they agree.
        /// The countdown is drawn at once instead of waiting for the next tick.
        /// </summary>
        private void OnCoinsRewarded(double rewardCoins)
        {
            GameManager.instance.RewardCoinsAmount(rewardCoins);
            _coinsView.CoinAmount = GameManager.instance.GetPaidCoins().Amount;
            _coinsView.SetReadyToCollect(false);

            UpdateCoinsPerTimeData();
            DateTime nextUpdateDateHarvesting = DateTime.Now.AddHours(_gameResourcesConfig.HarvestingCoinsUpdateUIPeriod);

            GameManager.instance.UpdateLastAccumulationCoinsDate(nextUpdateDateHarvesting);
            _economyController.SetHarvestingUpdateDate(nextUpdateDateHarvesting);

            OnHarvestingTimerTick(nextUpdateDateHarvesting - DateTime.Now);

            TileManager.instance.AnimateAllHarvestingCoins();            
        }

        private void OnEnergyRewarded(int energy)
        {
            AddBlockEnergy(energy);
        }

        /// <summary>
        /// Ticks are ignored at or above the cap so the "Full" text stays in place.
        /// </summary>
        private void OnEnergyTimerTick(TimeSpan timeToNextEnergy)
        {
            if(IsEnergyEqualOrMoreThenCap)
            {
                return;
            }
            _blockBoxView.UpdateNextEnergyTimer(timeToNextEnergy);
        }

        /// <summary>
        /// The same computed rate is sent to the rate label, to GameManager and to the
        /// ready-to-collect value, keeping all three the same.
        /// </summary>
        private void UpdateCoinsPerTimeData()
        {            
            var coinsPerPeriod = _economyController.CalculateRewardCoinsPerPeriod();
            _coinsView.CoinPerMin = coinsPerPeriod;
            GameManager.instance.UpdateCoinsPerMin(coinsPerPeriod);
            _coinsView.SetReadyToCollectValue(coinsPerPeriod);
        }

        /// <summary>
        /// A negative remaining time is logged and dropped. Once coins are ready, the countdown
        /// view is left unchanged.
        /// </summary>
        private void OnHarvestingTimerTick(TimeSpan timeToCollectCoins)
        {
            if(timeToCollectCoins.TotalSeconds < 0)
            {
                Debug.LogError($"UpdateHarvestingTickTimer : {TimeSpanUtil.GetFormattedTime(timeToCollectCoins)}");
                return;
            }

            if(!IsCoinsBonusReadyToCollect)
            {
                _coinsView.UpdateTimerView(timeToCollectCoins);
            }
        }

        /// <summary>
        /// Works on the world state of the current map, and unlocks it only when it is still
        /// locked, the gallery is not shown and its RequiredStars is at most availableStars. The
        /// requiredStars argument is used only as the popup text. Saving the world as unlocked
        /// means the animation plays once per map.
        /// </summary>
        private bool TryToShowUnlockMapAnimation(int availableStars, int requiredStars)
        {
            var worldState = GameLogic.instance.GameModel.GetWorldState(GameLogic.instance.GameModel.CurrentMapDescription);

            if (worldState.IsMapUnlocked ||
                _worldNavigationBarView.IsGallery ||
                worldState.RequiredStars > availableStars)
            {
                return false;
            }

            OpenMapUnlockAnimationPopup?.Invoke(requiredStars.ToString());

            worldState.IsMapUnlocked = true;
            GameManager.instance.SaveWorldState(worldState);
            AnalyticsManager.SendMapUnlockEvent(worldState.MapId);

            return true;
        }

        /// <summary>
        /// Both views are hidden first so that only the one matching the gallery state is shown.
        /// </summary>
        private void ShowLockMapView(int availableStars, int requiredStars)
        {
            HideLockMapViews();
            var neededMapView = _worldNavigationBarView.IsGallery ? _galleryLockMapView : _lockMapView;            
            neededMapView.SetStarsAmount(availableStars, requiredStars);
            neededMapView.SetActive(true);
        }

        private void HideLockMapViews()
        {
            _lockMapView.SetActive(false);
            _galleryLockMapView.SetActive(false);
        }

        /// <summary>
        /// Example: with 30 stars required and 20 collected, no animation plays and the lock view
        /// shows 20 of 30. With 35 collected on a still-locked map, the animation plays, the map is
        /// saved as unlocked and both lock views are hidden.
        /// </summary>
        public void HandleLockedMap()
        {
            bool wasUnlockMapAnimationShown = TryToShowUnlockMapAnimation(GameManager.instance.StarsCollected,
                                                                          GameLogic.instance.GameModel.CurrentMapData.RequiredStarsAmount);

            if (GameLogic.instance.GameModel.CurrentMapData.RequiredStarsAmount > GameManager.instance.StarsCollected &&
                !wasUnlockMapAnimationShown)
            {
                ShowLockMapView(GameManager.instance.StarsCollected, GameLogic.instance.GameModel.CurrentMapData.RequiredStarsAmount);
            }
            else
            {
                GameUIManager.instance.IsNextWorldAvailable = CheckIsNextWorldAvailable();
                HideLockMapViews();
            }
        }

        /// <summary>
        /// Finds locked worlds whose requirement is at most the collected stars. NextUnlockWorld is
        /// the first of them in GetWorldStates order, or null when there are none.
        /// </summary>
        private bool CheckIsNextWorldAvailable()
        {
            int starsCollected = GameManager.instance.StarsCollected;
            List<WorldState> worlds = GameLogic.instance.GameModel.GetWorldStates().FindAll(worldState => !worldState.IsMapUnlocked &&
                                                                                            !(worldState.RequiredStars > starsCollected));
            NextUnlockWorld = worlds.FirstOrDefault();

            return worlds.Count > 0;
        }

        /// <summary>
        /// Uses the current cap, which includes the VIP multiplier, so an amount above the cap
        /// after an instant pack still counts as full.
        /// </summary>
        private bool IsEnergyEqualOrMoreThenCap => GameManager.instance.GetBlockEnergy().Amount >= MaxEnergyAmount;
        /// <summary>
        /// Coins count as ready once the stored accumulation date has passed, and always on first
        /// launch.
        /// </summary>
        public bool IsCoinsBonusReadyToCollect => GameManager.instance.GetPaidCoins().LastAccumulationCoinsDate <= DateTime.Now || PlayerProgression.FirstLaunch;

        public int GetShareButtonReward()
        {
            return _gameResourcesConfig.SharePrizeAmount;
        }

        protected override void InternalInit()
        {

        }

        protected override void InternalOnDestroy()
        {

        }
    }
}
