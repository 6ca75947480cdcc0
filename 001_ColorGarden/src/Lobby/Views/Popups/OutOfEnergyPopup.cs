/*
 * Offers a player who ran out of energy either a paid refill, raised as Submitted, or a rewarded
 * video that adds a configured energy pack. Videos are limited per day and per last unlocked map
 * through counters and dates kept in GameManager. Update mirrors the top panel's energy timer
 * every frame, while FixedUpdate switches the video label between a cooldown countdown and the
 * offer text. A switch button toggles the stored notify-me choice, updates its sprite, and
 * schedules reminders when notifications are turned on.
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
    public class OutOfEnergyPopup : MonoBehaviour, IView, IOutOfEnergyPopup, IPopup
    {
        /// <summary>
        /// With an AddEnergyPerRV of 5 this reads "Get 5 pack"; FixedUpdate formats the same way to
        /// detect whether the offer text is already shown.
        /// </summary>
        private const string RewardRVTxtFormat = "Get {0} pack";

        [Header("Buttons:")] [SerializeField] private Button _closeButton;
        [SerializeField] private Button _refillButton;
        [SerializeField] private Button _getRewardButton;
        [SerializeField] private Button _switchButton;

        [Header("Texts:")] [SerializeField] private TextMeshProUGUI _timerValue;
        [SerializeField] private TextMeshProUGUI _rewardRVLabel;

        [Header("Sprites:")] 
        [SerializeField] private Sprite[] _onOffSprites;

        [Header("Configs:")] 
        [SerializeField] private GameResourcesConfig _resourcesConfig;

        public event Action Closed;
        public event Action Submitted;

        public bool IsInteractableADsRewardButton
        {
            set => _getRewardButton.interactable = value;
        }

        private string LastUnlockedMapID => GameLogic.instance.GameModel.LastUnlockedMapDescription.id;

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        private void Awake()
        {
            InitRewardRvText();
            InitButtons();

            // Applies the saved choice once at start so that the switch sprite and reminder
            // schedule match the persisted state before any click.
            HandleSwitch(GameManager.instance.GetIsNotifyMe());
            IsInteractableADsRewardButton = GameManager.instance.IsEnergyRVAvailable(LastUnlockedMapID);
        }

        private void OnEnable() => IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;

        private void OnDisable() => IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;

        private void InitButtons()
        {
            _closeButton.onClick.AddListener(HandleCloseButtonClick);
            _refillButton.onClick.AddListener(HandleRefillButtonClick);
            _getRewardButton.onClick.AddListener(HandleGetRewardButtonClick);
            _switchButton.onClick.AddListener(ToggleIsNotification);
        }

        private void Update()
        {
            // The countdown text is copied from the top panel instead of being computed here, so
            // both show the same value.
            _timerValue.text = TopPanelView.instance.BlockBoxTimerValue;
        }

        private void FixedUpdate()
        {
            if (GameManager.instance.GetNextRVEnergyDate(LastUnlockedMapID) > DateTime.Now)
            {
                var remainingTime = GameManager.instance.GetNextRVEnergyDate(LastUnlockedMapID) - DateTime.Now;
                _rewardRVLabel.text = remainingTime.GetFormattedTime();

                return;
            }

            if (!_rewardRVLabel.text.Equals(string.Format(RewardRVTxtFormat, _resourcesConfig.AddEnergyPerRV)))
            {
                InitRewardRvText();
            }
        }

        private void InitRewardRvText() =>
            _rewardRVLabel.text = string.Format(RewardRVTxtFormat, _resourcesConfig.AddEnergyPerRV);

        /// <summary>
        /// Flips the stored value rather than reading the sprite, so the persisted flag decides the
        /// new state; a click while notifications are off turns them on and schedules them.
        /// </summary>
        private void ToggleIsNotification() => HandleSwitch(!GameManager.instance.GetIsNotifyMe());

        private void HandleSwitch(bool isOnNotifications)
        {
            TryScheduleNotification(isOnNotifications);

            _switchButton.image.sprite = isOnNotifications ? _onOffSprites[0] : _onOffSprites[1];

            GameManager.instance.UpdateIsNotifyMe(isOnNotifications);
        }

        private void TryScheduleNotification(bool isOnNotifications)
        {
            NotificationManager.IsNotifyMe = isOnNotifications;
            // Set before the early return, so turning notifications off still records the choice
            // and the current energy update date.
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
            // The new total is the current main energy amount plus the pack, passed to the top
            // panel together with the "RV_Completed" string.
            var newEnergyValue = GameManager.instance.GetBlockEnergy().Amount + _resourcesConfig.AddEnergyPerRV;
            TopPanelView.instance.UpdateEnergyAmount(newEnergyValue, Assets.Core.LorleNia.Scripts.Meta.BlockEnergyType.Main,
                "RV_Completed");

            HandleRewardVideoLimits();

            _closeButton.onClick.Invoke();
        }

        private void HandleRewardVideoLimits()
        {
            int rewardCounter = GameManager.instance.GetEnergyRVCounter(LastUnlockedMapID);
            rewardCounter++;

            GameManager.instance.UpdateEnergyRVCounter(rewardCounter, LastUnlockedMapID);

            // Example: with an EnergyRVLimitPerDay of 2, the second view raises the counter to 2,
            // so the next video date moves RVRespawnTimeHours ahead and the button is disabled.
            if (rewardCounter < _resourcesConfig.EnergyRVLimitPerDay)
            {
                return;
            }

            GameManager.instance.UpdateNextEnergyRVDate(DateTime.Now.AddHours(_resourcesConfig.RVRespawnTimeHours),
                LastUnlockedMapID);
            IsInteractableADsRewardButton = false;
        }

        private void HandleRefillButtonClick() => Submitted?.Invoke();

        private void HandleCloseButtonClick() => Closed?.Invoke();
    }
}
