/*
 * Fills the VIP benefits panel from the subscription config once in Awake, hides the restore label
 * on Android, and reports the close button as a Closed event.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class VipPopup : MonoBehaviour, IView, IVipPopupView
    {
        [Header("Configurations")]
        [SerializeField] private VipSubscriptionConfig _vipSubscriptionConfig;
        [SerializeField] private Color _gradient;

        [Header("Buttons")]
        [SerializeField] private Button _closeButton;

        [Header("Labels")] 
        [SerializeField] private TextMeshProUGUI _packsInstantlyLabel;
        [SerializeField] private TextMeshProUGUI _packsPerDayLabel;
        [SerializeField] private TextMeshProUGUI _coinsPerMinBoostLabel;
        [SerializeField] private TextMeshProUGUI _restoreLabel;
        
        public Color Gradient => _gradient;

        public event Action Closed;

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        private void Awake()
        {
            _packsInstantlyLabel.text = $"{_vipSubscriptionConfig.EnergyInstantly} packs instantly";
            // The per-day text is 100 divided by the multiplier, so a multiplier of 4 reads "25%
            // More packs per day".
            _packsPerDayLabel.text = $"{100 / _vipSubscriptionConfig.VipEnergyPerDurationMultiplier}% More packs per day";
            // A multiplier of 1.5 gives Round(150) minus 100, which is shown as "50% More coins
            // per hour".
            _coinsPerMinBoostLabel.text = $"{Mathf.Round(_vipSubscriptionConfig.BoostCoinsPerMinMultiplier * 100) - 100}% More coins per hour";

            // Checked only once in Awake, so the label stays visible on every other platform.
            if (Application.platform == RuntimePlatform.Android) _restoreLabel.gameObject.SetActive(false);
            
            _closeButton.onClick.AddListener(VipPopupOnClosed);
        }

        private void VipPopupOnClosed() => Closed?.Invoke();
    }
}
