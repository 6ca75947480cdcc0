/*
 * Shows the coin total, the per-minute rate and a collect area that holds either a ready amount or
 * a countdown, and turns its two buttons into AddMoreCoinsClicked and
 * CollectHarvestedCoinsClicked. Values go straight to the labels and nothing is stored.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI.GameTopPanel
{
    public class CoinsView : MonoBehaviour, ICoinsView
    {
        [SerializeField] private Button _addCoinsButton;
        [SerializeField] private Button _collectButton;
        [SerializeField] private TextMeshProUGUI _coinsLabel;
        [SerializeField] private TextMeshProUGUI _coinsPerMinLabel;
        [SerializeField] private TextMeshProUGUI _readyToCollectLabel;
        [SerializeField] private TextMeshProUGUI _timerLabel;

        public event Action AddMoreCoinsClicked;
        public event Action CollectHarvestedCoinsClicked;

        public RectTransform CollectButton => (RectTransform)_collectButton.transform;

        public double CoinAmount
        {
            // The "0" format drops the decimals with rounding, so 12.7 shows as 13.
            set => _coinsLabel.text = value.ToString("0");
        }

        public double CoinPerMin
        {
            // "0.##" keeps at most two decimals and trims zeros: 1.456 shows 1.46 and 2.0 shows 2.
            set => _coinsPerMinLabel.text = value.ToString("0.##");
        }

        private void Awake()
        {
            _addCoinsButton.onClick.AddListener(() => AddMoreCoinsClicked?.Invoke());
            _collectButton.onClick.AddListener(CollectHarvestedCoins);
        }

        /// <summary>
        /// Exactly one of the two labels is visible: the ready amount when true, the timer
        /// otherwise.
        /// </summary>
        public void SetReadyToCollect(bool isReadyToCollect)
        {
            _readyToCollectLabel.gameObject.SetActive(isReadyToCollect);
            _timerLabel.gameObject.SetActive(!isReadyToCollect);
        }

        public void SetReadyToCollectValue(double value) => _readyToCollectLabel.text = value.ToString("0");

        public void UpdateTimerView(TimeSpan timeSpan) => _timerLabel.text = timeSpan.GetFormattedTime();

        /// <summary>
        /// The collect button's listener calls this same public method, so other code can raise the
        /// event without a press.
        /// </summary>
        public void CollectHarvestedCoins() => CollectHarvestedCoinsClicked?.Invoke();
    }
}
