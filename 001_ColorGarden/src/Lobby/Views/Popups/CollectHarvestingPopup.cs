/*
 * Shows a harvested coin amount and turns button clicks into events. Close raises Closed and
 * collect raises Submitted. The ad button asks ironSource to show a rewarded video. Completion of
 * that video raises OnSubmittedWithAd, which lets a listener grant the multiplied reward. Which
 * ironSource callback counts as completion depends on the platform and is chosen once, in Awake.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public class CollectHarvestingPopup : MonoBehaviour,IView, ICollectHarvestingPopup, IPopup
    {
        public event Action Closed;
        public event Action Submitted;
        public event Action OnSubmittedWithAd;

        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _collectButton;
        [SerializeField] private Button _watchAdAndMultiplyButton;
        
        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _coinsAmountText;

        /// <summary>
        /// Set only by InitHarvestingAmount and used only to fill the coin text.
        /// </summary>
        private double _harvestingAmount;

        private void Awake()
        {
            AddEventHandlersToButtons();

            // On iPhone, closing the ad raises OnSubmittedWithAd. On other platforms, the rewarded
            // callback raises it instead.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
            else
                IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        }

        public GameObject GetPopupView => gameObject;

        public void InitHarvestingAmount(double value)
        {
            _harvestingAmount = value;
            // "N1" gives one decimal place with group separators, so 1234.56 shows as "1,234.6"
            // under an en-US culture.
            _coinsAmountText.text = _harvestingAmount.ToString("N1");
        }

        public void SetActive(bool isActive) => 
            gameObject.SetActive(isActive);

        private void AddEventHandlersToButtons()
        {
            _closeButton.onClick.AddListener(PopupOnCloseButtonClicked);
            _collectButton.onClick.AddListener(PopupOnSubmitButtonClicked);
            _watchAdAndMultiplyButton.onClick.AddListener(PopupOnRewardButtonClick);
        }

        private void RewardedVideoAdClosedEvent() => 
            OnSubmittedWithAd?.Invoke();

        private void RewardedVideoAdRewardedEvent(IronSourcePlacement value)
        {
            // Removes the handler before invoking, so on this path OnSubmittedWithAd is raised at
            // most once for this instance.
            IronSourceEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
            
            OnSubmittedWithAd?.Invoke();
        }

        private void PopupOnRewardButtonClick()
        {
            // When no video is ready, the Button component is switched off so that later clicks do
            // nothing, and no ad is requested.
            if (!IronSource.Agent.isRewardedVideoAvailable())
            {
                _watchAdAndMultiplyButton.enabled = false;
                return;
            }
            
            IronSource.Agent.showRewardedVideo();
        }

        private void PopupOnSubmitButtonClicked() => 
            Submitted?.Invoke();

        private void PopupOnCloseButtonClicked() => 
            Closed?.Invoke();
    }
}
