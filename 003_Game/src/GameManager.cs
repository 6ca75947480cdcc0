/*
 * Serves as the scene-wide access point, stored in the static instance, for reading and persisting
 * player progression through the injected game model; most setters write into UserProgression and
 * then call SaveUserData. Start subscribes to star and subscription events, copies the VIP flag
 * from IAPManager if its check already finished, and queues the tutorial tile load. Star rewards
 * go from GameLogic.StarsPrizeReached into the AtoBSender effect, whose StarsAdded event adds them
 * to the total. Reward-video counters and cooldowns are kept per map id and created on first
 * write. Progress is also saved on focus loss, pause and destroy.
 */
using System;
using System.Linq;
using Core.LorleNia.Scripts.Engine;
using Game;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Model;
using UnityEngine;
using UnityEngine.Purchasing;
using Assets.Core.LorleNia.Scripts.Meta;
using Assets.Core.LorleNia.Scripts.UnityObjects;
using Assets.Game.Scripts.Data;
using Assets.Scripts;
using Newtonsoft.Json;
using UnityEngine.Events;
using Zenject;
using WorldState = Core.LorleNia.Scripts.Engine.WorldState;
using ColorGarden;
using Game.Scripts.UI.GameTopPanel;

public class GameManager : HyperBehaviour<BELBERELConfig>, IGameManager
{
    [Inject]
    private IWorldNavigationBarView _worldNavigationBar;
    [Inject]
    private IGameModel _gameModel;

    /// <summary>
    /// Assigned in OnHyperAwake and not cleared in this class.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// Raised by ReloadAfterPurchase once a subscription change has been saved.
    /// </summary>
    public event Action VipPurchaseCompleted;
    [SerializeField]
    private AtoBSender _a2bSender;

    public bool IsVIPSubscribed => _gameModel.UserProgression.IsSubscribed;
    public int StarsCollected => _gameModel.UserProgression.StarsCollected;
    
    /// <summary>
    /// Marks that a pause was seen, so the offline-economy sync on resume runs once per pause.
    /// </summary>
    bool _didPause;
    private void Start()
    {
        // These two static subscriptions are removed in OnHyperDestroy.
        AtoBSender.StarsAdded += OnStarInTileArrived;
        GameLogic.StarsPrizeReached += OnStarsPrizeReached;

        // The IAP result is copied only when IAPManager exists and has finished its check;
        // otherwise only the IsSubscribed handler below updates the flag.
        if (IAPManager.instance != null && IAPManager.instance.IsSubscribeChecked)
        {
            // Runs before the stored flag is overwritten, because it compares the old stored state
            // with the new one.
            TryToResetBoostCoinsPerMin(IAPManager.instance.IsSubscribedAfterInit);
            _gameModel.UserProgression.IsSubscribed = IAPManager.instance.IsSubscribedAfterInit;
            _gameModel.SaveUserData();
        }

        IAPManager.IsSubscribed += SetSubscription;
        
        StartGame();
    }

    public void SetSubscription(bool subscribed)
    {
        // A repeated notification with an unchanged state does nothing, so no boosts are granted
        // again and no reload event fires.
        if (subscribed == _gameModel.UserProgression.IsSubscribed)
        {
            return;
        }
        
        // Must run before the flag changes: it resets the coin boost only on a switch from
        // subscribed to not subscribed.
        TryToResetBoostCoinsPerMin(subscribed);

        IAPManager.instance.IsSubscribedAfterInit = subscribed;
        _gameModel.UserProgression.IsSubscribed = subscribed;
        _gameModel.SaveUserData();
        
        // Reads the newly stored flag, so VIP energy packs and the coin boost are granted only on
        // a switch to subscribed.
        TryToUpgradeGameResources();
        
        ReloadAfterPurchase();
    }

    private void TryToResetBoostCoinsPerMin(bool isNowSubscribed)
    {
        if (IsVIPSubscribed && !isNowSubscribed)
        {
            TopPanelView.instance.ResetBoostCoinsPerMin();
        }
    }

    private void TryToUpgradeGameResources()
    {
        if (!IsVIPSubscribed)
        {
            return;
        }

        TopPanelView.instance.AddVipEnergyPacksInstantly();
        TopPanelView.instance.BoostCoinsPerMin();
    }

    private void ReloadAfterPurchase()
    {
        // The processing flag is saved before VipPurchaseCompleted listeners react.
        _gameModel.UserProgression.IsSubscribeProcessing = true;
        _gameModel.SaveUserData();
        
        VipPurchaseCompleted?.Invoke();
    }

    public void OnPurchaseCompleted(Product product)
    {
        // The blocking screen is hidden on success and on failure alike.
        if (FloatingBlockScreen.instance.IsShown)
        {
            FloatingBlockScreen.instance.Hide();
        }

        // If already subscribed this changes nothing, but the UI is still told the purchase
        // succeeded.
        SetSubscription(true);
        GameUIManager.instance.NotifyPurchase(true);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        if (FloatingBlockScreen.instance.IsShown)
        {
            FloatingBlockScreen.instance.Hide();
        }
        
        Debug.LogError("Purchase failed cause: " + reason);
        GameUIManager.instance.NotifyPurchase(false);
    }

    private void StartGame()
    {
        // The tutorial must be initialized before IsInTutorial is read below.
        Tutorial.instance.InitializeTutorial();
        _gameModel.InitializeWorldsPersistence();

        if (Tutorial.instance.IsInTutorial)
        {
            // Declared as null first so the lambda can refer to itself and unsubscribe after its
            // first run, making it a one-shot handler.
            Action loadTutorial = null;
            loadTutorial = () =>
            {
                _worldNavigationBar.SetActive(false);
        
                GameLogic.instance.LoadTile(new Vector2Int(3, 2), false);
        
                TileManager.instance.LevelLoaded -= loadTutorial;
                // Marks tile (3, 2) of the last played map as bought with energy, so the tutorial
                // starts on an owned tile.
                _gameModel.GetTileState(_gameModel.UserProgression.LastMapPlayed, 3, 2).IsBoughtByEnergy = true;

                Tutorial.instance.StartTutorial();
            };

            TileManager.instance.LevelLoaded += loadTutorial;
        }
    }

    public void OnStarInTileArrived(int amount)
    {
        // The level's star count is shown only while a level state exists; the global total is
        // updated in both cases.
        if (_gameModel.CurrentLevelState != null)
        {
            var totalStarsNow = GameLogic.instance.GameModel.CurrentLevelState.EarnedStars; 
            GameUIManager.instance.UpdateTopPanelStars(totalStarsNow);
        }
        
        AddStars(amount);
    }

    public void AddStars(int amount)
    {
        _gameModel.UserProgression.StarsCollected += amount;
        TopPanelView.instance.SetStars(_gameModel.UserProgression.StarsCollected);

        _gameModel.SaveUserData();
    }

    /// <summary>
    /// When the last block of a row is put down, the new stars should not be added yet.
    /// From this moment, the game is on a state of transition so player can't input some taps. 
    /// When stars reach the star counter, they are added blocking the player input for a while.
    /// </summary>
    private void OnStarsPrizeReached(int stars, TileBlockView tile)
    {
        // Back buttons are disabled while the stars fly toward the counter.
        GameUIManager.instance.DisableBackButtons();

        GrantStars(stars, tile.transform);
    }

    private void GrantStars(int amount, Transform origin)
    {
        // Reconfigures the shared sender for this reward: star count, start point at the tile, and
        // the level's earned stars passed to StartFx.
        _a2bSender.Count = amount;
        _a2bSender._inputPointA.Point = origin;

        _a2bSender.StartFx(_gameModel.CurrentLevelState.EarnedStars);
    }

    public void AnimateHarvestingCoinFromTile(GameObject coin)
    {
        _a2bSender.StartHarvestingFx(coin);
    }
    
    public bool IsTileBoughByEnergy(Vector2Int levelPlacement)
    {
        return _gameModel.SetCurrentLevelState(levelPlacement).IsBoughtByEnergy;
    }

    public void BuyTileMap(Vector2Int levelPlacement)
    {
        var tileState = _gameModel.SetCurrentLevelState(levelPlacement);

        tileState.IsBoughtByEnergy = true;
        // SaveTile stores the state in persistence and saves.
        SaveTile(tileState);
    }

    public void SaveWorldState(WorldState worldState)
    {
        _gameModel.UserProgression.WorldsPersistence.AddWorld(worldState);

        _gameModel.SaveUserData();
    }

    public void SaveTile(TileState tileState)
    {
        _gameModel.UserProgression.TilesPersistency.AddTile(tileState);

        _gameModel.SaveUserData();
    }

    public int GetCoinsRVCounter(string mapId)
    {
        // A map with no entry counts as 0; FirstOrDefault takes the first matching entry, so later
        // duplicates are ignored.
        return _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId))?.CoinsRVCounter
               ?? 0;
    }

    public DateTime GetNextRVCoinsDate(string mapId)
    {
        // MinValue stands for no cooldown, which IsCoinsRVAvailable treats as available.
        return _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId))?.NextCoinsRVDate
               ?? DateTime.MinValue;
    }

    public void UpdateCoinsRVCounter(int coinsRVCounter, string mapId)
    {
        var data = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));
        // A missing entry is created with only this counter set and both dates at MinValue, so
        // both videos stay available.
        if (data == null)
        {
            _gameModel.UserProgression.RewardVideoDates.Add(new RewardVideoData
            {
                MapId = mapId,
                CoinsRVCounter = coinsRVCounter,
                EnergyRVCounter = 0,
                NextCoinsRVDate = DateTime.MinValue,
                NextEnergyRVDate = DateTime.MinValue
            });
        }
        else
        {
            data.CoinsRVCounter = coinsRVCounter;
        }

        _gameModel.SaveUserData();
    }

    public void UpdateNextCoinsRVDate(DateTime nextCoinsRVDate, string mapId)
    {
        // Zeroing the counter first also creates the entry if absent and saves, so the lookup
        // below finds an entry for this map.
        ResetCoinsCounter(mapId);

        var data = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));
        if (data == null)
        {
            _gameModel.UserProgression.RewardVideoDates.Add(new RewardVideoData
            {
                MapId = mapId,
                CoinsRVCounter = 0,
                EnergyRVCounter = 0,
                NextCoinsRVDate = nextCoinsRVDate,
                NextEnergyRVDate = DateTime.MinValue
            });
        }
        else
        {
            data.NextCoinsRVDate = nextCoinsRVDate;
        }

        _gameModel.SaveUserData();
    }

    public int GetEnergyRVCounter(string mapId)
    {
        // Same lookup as the coins getters, reading the energy fields; 0 when the map has no
        // entry.
        return _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId))?.EnergyRVCounter
               ?? 0;
    }

    public DateTime GetNextRVEnergyDate(string mapId)
    {
        return _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId))
                   ?.NextEnergyRVDate ?? DateTime.MinValue;
    }

    public void UpdateEnergyRVCounter(int energyRVCounter, string mapId)
    {
        var data = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));
        if (data == null)
        {
            // New entries set only the energy counter, leaving the coins counter at 0 and dates at
            // MinValue.
            _gameModel.UserProgression.RewardVideoDates.Add(new RewardVideoData
            {
                MapId = mapId,
                CoinsRVCounter = 0,
                EnergyRVCounter = energyRVCounter,
                NextCoinsRVDate = DateTime.MinValue,
                NextEnergyRVDate = DateTime.MinValue
            });
        }
        else
        {
            data.EnergyRVCounter = energyRVCounter;
        }

        _gameModel.SaveUserData();
    }

    public void UpdateNextEnergyRVDate(DateTime nextEnergyRVDate, string mapId)
    {
        // Same order as UpdateNextCoinsRVDate: the energy counter is zeroed first, creating the
        // entry if needed.
        ResetEnergyCounter(mapId);

        var data = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));
        if (data == null)
        {
            _gameModel.UserProgression.RewardVideoDates.Add(new RewardVideoData
            {
                MapId = mapId,
                CoinsRVCounter = 0,
                EnergyRVCounter = 0,
                NextCoinsRVDate = DateTime.MinValue,
                NextEnergyRVDate = nextEnergyRVDate
            });
        }
        else
        {
            data.NextEnergyRVDate = nextEnergyRVDate;
        }

        _gameModel.SaveUserData();
    }

    public bool IsCoinsRVAvailable(string mapId)
    {
        var data = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));
        // True when no entry exists, no cooldown was set, or the cooldown time has passed on the
        // local clock; a cooldown one minute in the past gives true.
        return data == null || data.NextCoinsRVDate == DateTime.MinValue || data.NextCoinsRVDate <= DateTime.Now;
    }

    public bool IsEnergyRVAvailable(string mapId)
    {
        var data = _gameModel.UserProgression.RewardVideoDates.FirstOrDefault(rv => rv.MapId.Equals(mapId));
        return data == null || data.NextEnergyRVDate == DateTime.MinValue || data.NextEnergyRVDate <= DateTime.Now;
    }

    public bool NeedToShowRateUsPopup()
    {
        // True only once and only from 6 stars on: 5 stars gives false, 6 gives true, and after
        // SaveRateUsStatus it stays false.
        return !_gameModel.UserProgression.RateUsAppeared && !(_gameModel.UserProgression.StarsCollected < 6);
    }

    public void SaveRateUsStatus()
    {
        _gameModel.UserProgression.RateUsAppeared = true;

        _gameModel.SaveUserData();
    }

    private void ResetCoinsCounter(string mapId)
    {
        UpdateCoinsRVCounter(0, mapId);
    }

    private void ResetEnergyCounter(string mapId)
    {
        UpdateEnergyRVCounter(0, mapId);
    }

    public bool GetIsNotifyMe()
    {
        return _gameModel.UserProgression.IsNotifyMe;
    }

    public void UpdateIsNotifyMe(bool isNotify)
    {
        _gameModel.UserProgression.IsNotifyMe = isNotify;

        _gameModel.SaveUserData();
    }

    public GameWealth GetGameWealth()
    {
        return _gameModel.UserProgression.GameWealth;
    }

    public PaidCoins GetPaidCoins()
    {
        return _gameModel.UserProgression.GameWealth.PaidCoins;
    }

    public double GetPaidCoinsAmount()
    {
        return _gameModel.UserProgression.GameWealth.PaidCoins.Amount;
    }

    public double GetCoinsPerMin()
    {
        return _gameModel.UserProgression.GameWealth.PaidCoins.CoinsPerMin;
    }

    public void SaveLastMapLoaded(string map)
    {
        // Only sets the field; it is written to storage by the next SaveUserData call.
        _gameModel.UserProgression.LastMapPlayed = map;
    }

    public void UpdateLastAccumulationCoinsDate(DateTime lastAccumulationDate)
    {
        _gameModel.UserProgression.GameWealth.PaidCoins.LastAccumulationCoinsDate = lastAccumulationDate;

        _gameModel.SaveUserData();
    }

    public void UpdateCoinsAmount(double amount)
    {
        _gameModel.UserProgression.GameWealth.PaidCoins.Amount = amount;

        _gameModel.SaveUserData();
    }

    /// <summary>
    /// Adds to the stored amount, while UpdateCoinsAmount replaces it.
    /// </summary>
    public void RewardCoinsAmount(double reward)
    {
        _gameModel.UserProgression.GameWealth.PaidCoins.Amount += reward;

        _gameModel.SaveUserData();
    }

    public void UpdateCoinsPerMin(double coinsPerMin)
    {
        _gameModel.UserProgression.GameWealth.PaidCoins.CoinsPerMin = coinsPerMin;

        _gameModel.SaveUserData();
    }

    public BlockEnergy GetBlockEnergy()
    {
        return _gameModel.UserProgression.GameWealth.BlockEnergy;
    }

    public void UpdateBlockEnergyAmount(int amount, BlockEnergyType blockEnergyType,
        string triggeredBy, bool spendEnergy = false)
    {
        // delta is the size of the change from the stored amount, negated when spending, so
        // analytics get a signed value; stored 10, new 7 with spendEnergy true gives -3.
        var delta = Math.Abs(_gameModel.UserProgression.GameWealth.BlockEnergy.Amount - amount);
        if (spendEnergy)
        {
            delta = -delta;
        }

        _gameModel.UserProgression.GameWealth.BlockEnergy.Amount = amount;

        _gameModel.SaveUserData();

        // A null triggeredBy saves without sending the analytics event.
        if (triggeredBy != null)
            AnalyticsManager.SendEnergyUpdateEvent(blockEnergyType.ToString(), triggeredBy, delta);
    }

    public void UpdateBlockEnergyTimer(DateTime nextUpdateTime)
    {
        _gameModel.UserProgression.GameWealth.BlockEnergy.UpdateDate = nextUpdateTime;

        _gameModel.SaveUserData();
    }

    public void SaveGameWealth(GameWealth gameWealth)
    {
        // Replaces the whole wealth object, including paid coins and block energy.
        _gameModel.UserProgression.GameWealth = gameWealth;

        _gameModel.SaveUserData();
    }

    public int GetHarvestingAmout()
    {
        int amount = 0;
        // Sums StarsHarvestingAmount over all persisted tiles; gives 0 when there are none.
        foreach (var item in _gameModel.UserProgression.TilesPersistency.TileEnumerable)
        {
            amount += item.StarsHarvestingAmount;
        }

        return amount;
    }

    private void SendLevelCompletedEvent(TileState state)
    {
    }

    public int GetAllStars()
    {
        return _gameModel.UserProgression.StarsCollected;
    }

    public void SaveBlockState(TileState state, TileBlockView block, int completedRows)
    {
        // Records the tile, adds the block position at most once and sets completed rows, but does
        // not call SaveUserData itself.
        _gameModel.UserProgression.TilesPersistency.AddTile(state);

        // Copies the block's coordinate into a Vector3Int so it can be checked and stored in the
        // tile state.
        var pos = new Vector3Int(block.Coord.x, block.Coord.y, block.Coord.z);
        if (!state.ContainsBlock(pos))
            state.AddBlock(pos);

        state.CompletedHight = completedRows;
    }

    protected override void OnHyperDestroy()
    {
        AtoBSender.StarsAdded -= OnStarInTileArrived;
        GameLogic.StarsPrizeReached -= OnStarsPrizeReached;
    }

    protected override void OnHyperAwake()
    {
        instance = this;
    }

    protected override void OnDestroy()
    {
        // The base destroy handling runs before the final save.
        base.OnDestroy();
        _gameModel.SaveUserData();
    }
    
    private void OnApplicationFocus(bool focus)
    {
        // Progress is saved whenever the app loses focus.
        if (focus == false)
        {
            _gameModel.SaveUserData();   
        }
    }

    private void OnApplicationPause(bool pause)
    {
        // Pausing saves and sets the mark; resuming after a marked pause clears it and lets
        // TopPanelView sync the economy for the time away.
        if (pause)
        {
            _didPause = pause;
            _gameModel.SaveUserData();
        }
        else
        {
            if (_didPause)
            {
                _didPause = false;
                TopPanelView.instance.SyncOfflineEconomic();
            }
        }
    }
}
