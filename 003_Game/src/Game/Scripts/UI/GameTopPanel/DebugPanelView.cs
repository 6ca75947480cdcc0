/*
 * Debug menu view in which each button click becomes one parameterless event, and the proxy text
 * field reports at the end of an edit whether its text parses as an IP address. SetActive hides or
 * shows the whole view, while SetPanelActive switches only the inner panel. AdsButtonText and
 * SetProxyIp only write to their controls.
 */
using System;
using System.Net;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI.GameTopPanel
{
    public class DebugPanelView : MonoBehaviour, IDebugPanelView
    {
        [SerializeField] private Button _debugButton;
        [SerializeField] private GameObject _panel;
        [SerializeField] private Button _adsButton;
        [SerializeField] private TextMeshProUGUI _adsButtonLabel;
        [SerializeField] private Button _resetButton;
        [SerializeField] private Button _coinsButton;
        [SerializeField] private Button _energyButton;
        [SerializeField] private Button _vipButton;
        [SerializeField] private Button _expButton;
        [SerializeField] private TMP_InputField _proxyIpField;

        public event Action OnDebugButtonClicked;
        public event Action OnAdsButtonClicked;
        public event Action OnResetButtonClicked;
        public event Action OnCoinsButtonClicked;
        public event Action OnEnergyButtonClicked;
        public event Action OnVipButtonClicked;
        public event Action OnExpButtonClicked;
        public event Action<bool, IPAddress> OnProxyStateChanged;

        public string AdsButtonText
        {
            set => _adsButtonLabel.text = value;
        }

        private void Awake()
        {
            // Listeners are added once in Awake, and events with no subscribers are skipped by the
            // null-conditional invoke.
            _debugButton.onClick.AddListener(() => OnDebugButtonClicked?.Invoke());
            _adsButton.onClick.AddListener(() => OnAdsButtonClicked?.Invoke());
            _resetButton.onClick.AddListener(() => OnResetButtonClicked?.Invoke());
            _coinsButton.onClick.AddListener(() => OnCoinsButtonClicked?.Invoke());
            _energyButton.onClick.AddListener(() => OnEnergyButtonClicked?.Invoke());
            _vipButton.onClick.AddListener(() => OnVipButtonClicked?.Invoke());
            _expButton.onClick.AddListener(() => OnExpButtonClicked?.Invoke());
            _proxyIpField.onEndEdit.AddListener(OnProxyIpEdited);
        }

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        public void SetPanelActive(bool isActive) => _panel.SetActive(isActive);

        /// <summary>
        /// Setting the text from code does not end an edit, so this does not raise
        /// OnProxyStateChanged.
        /// </summary>
        public void SetProxyIp(string ip) => _proxyIpField.text = ip;

        private void OnProxyIpEdited(string text)
        {
            var isValid = IPAddress.TryParse(text, out var ip);
            OnProxyStateChanged?.Invoke(isValid, isValid ? ip : IPAddress.None);
        }
    }
}
