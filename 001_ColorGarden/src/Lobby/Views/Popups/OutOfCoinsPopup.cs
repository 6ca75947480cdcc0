/*
 * Offers a player who ran out of coins either a refill, raised as Submitted, or a rewarded video
 * worth a configured coin amount for the last unlocked map. Each map keeps its own per-day view
 * counter and next-available date in GameManager. Once the counter reaches the daily limit, the
 * button is disabled and FixedUpdate replaces the offer text with a countdown until that date.
 * Awake reapplies the saved notify-me choice so that reminder scheduling matches the stored energy
 * update date.
 */
using System;
using Assets.Scripts;
using Game.BELBEREL_Engine.Scripts.Common;
using Game.Scripts.Data;
using Game.Scripts.UI.GameTopPanel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class OutOfCoinsPopup : MonoBehaviour, IView, IOutOfCoinsPopup, IPopup
    {
        /// <summary>
        /// With a CoinsRVAmount of 50 this yields "Free 50 coins"; FixedUpdate formats the same way
        /// to tell whether the offer text is already shown.
        /// </summary>
        private const string RewardRVTxtFormat = "Free {0} coins";

        [Header("Buttons:")] 
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _refillButton;
        [SerializeField] private Button _getADsRewardButton;

        [Header("Texts:")] 
        [SerializeField] private TextMeshProUGUI _rewardRVLabel;

        [Header("Configs:")] 
        [SerializeField] private GameResourcesConfig _resourcesConfig;

        public event Action Closed;
        public event Action Submitted;

        public bool IsInteractableADsRewardButton
        {
            set => _getADsRewardButton.interactable = value;
        }

        private string LastUnlockedMapID => GameLogic.instance.GameModel.LastUnlockedMapDescription.id;

        private Game.Scripts.Game.RVSystem.CoinsRVSystem CoinsRvSystem
            => GameLogic.instance.GameModel.LastUnlockedMapData.CoinsRvSystem;

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        private void Awake()
        {
            InitRewardRvText();
            InitButtons();

            HandleSwitch(GameManager.instance.GetIsNotifyMe());
            // The button state comes from the stored availability for the current map, not from
            // the ad network, so the button can be enabled while no video is loaded; in that case
            // the click handler returns without doing anything.
            IsInteractableADsRewardButton = GameManager.instance.IsCoinsRVAvailable(LastUnlockedMapID);
        }

        private void OnEnable() => IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;

        private void OnDisable() => IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;

        private void FixedUpdate()
        {
            if (GameManager.instance.GetNextRVCoinsDate(LastUnlockedMapID) > DateTime.Now)
            {
                var remainingTime = GameManager.instance.GetNextRVCoinsDate(LastUnlockedMapID) - DateTime.Now;
                _rewardRVLabel.text = remainingTime.GetFormattedTime();

                return;
            }

            // After the cooldown ends, the label is rewritten only while it still holds the
            // countdown, which avoids a new string assignment on every physics tick.
            if (!_rewardRVLabel.text.Equals(string.Format(RewardRVTxtFormat, CoinsRvSystem.CoinsRVAmount)))
            {
                InitRewardRvText();
            }
        }

        private void InitRewardRvText() => _rewardRVLabel.text = string.Format(RewardRVTxtFormat, CoinsRvSystem.CoinsRVAmount);

        private void InitButtons()
        {
            _closeButton.onClick.AddListener(HandleCloseButtonClick);
            _refillButton.onClick.AddListener(HandleRefillButtonClick);
            _getADsRewardButton.onClick.AddListener(HandleGetRewardButtonClick);
        }

        private void HandleSwitch(bool isOnNotifications)
        {
            TryScheduleNotification(isOnNotifications);

            GameManager.instance.UpdateIsNotifyMe(isOnNotifications);
        }

        private void TryScheduleNotification(bool isOnNotifications)
        {
            // Both values are set before the early return, so turning notifications off still
            // records the choice and the current energy update date.
            NotificationManager.IsNotifyMe = isOnNotifications;
            NotificationManager.UpdateDate = GameManager.instance.GetBlockEnergy().UpdateDate;

            if (!isOnNotifications)
            {
                return;
            }

            NotificationManager.ScheduleNotifications();
        }

        private void HandleGetRewardButtonClick()
        {
            if (!IronSource.Agent.isRewardedVideoAvailable())
            {
                return;
            }

            IronSource.Agent.showRewardedVideo();
        }

        private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
        {
            // The coin total is the paid amount plus the reward, written through the top panel once
            // the video reports its reward.
            var newCoinsValue = GameManager.instance.GetPaidCoinsAmount() + CoinsRvSystem.CoinsRVAmount;
            
            TopPanelView.instance.UpdateCoinsAmount(newCoinsValue);

            HandleRewardVideoLimits();

            // Invoking the close button's click runs HandleCloseButtonClick, so subscribers
            // receive an ordinary Closed event.
            _closeButton.onClick.Invoke();
        }

        private void HandleRewardVideoLimits()
        {
            // Example: with a limit of 3, a counter at 2 becomes 3, the check fails, and the next
            // video date moves RVRespawnTimeHours ahead while the button is disabled.
            int rewardCounter = GameManager.instance.GetCoinsRVCounter(LastUnlockedMapID);
            rewardCounter++;

            GameManager.instance.UpdateCoinsRVCounter(rewardCounter, LastUnlockedMapID);

            if (rewardCounter < CoinsRvSystem.CoinsRVLimitPerDay)
            {
                return;
            }

            GameManager.instance.UpdateNextCoinsRVDate(DateTime.Now.AddHours(_resourcesConfig.RVRespawnTimeHours),
                LastUnlockedMapID);
            IsInteractableADsRewardButton = false;
        }

        private void HandleRefillButtonClick() => Submitted?.Invoke();

        private void HandleCloseButtonClick() => Closed?.Invoke();
    }
}
