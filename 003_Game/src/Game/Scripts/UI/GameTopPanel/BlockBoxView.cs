/*
 * Shows a block-energy count and a countdown to the next energy unit, and raises
 * AddMoreCoinsClicked when its add-energy button is pressed. The owner pushes values in through
 * BlockEnergyAmount and UpdateNextEnergyTimer.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Scripts.UI.GameTopPanel
{
    public class BlockBoxView : MonoBehaviour, IBlockBoxView
    {
        [SerializeField] private Button _addEnergyButton;
        [SerializeField] private TextMeshProUGUI _energyLabel;
        [SerializeField] private TextMeshProUGUI _timerLabel;

        /// <summary>
        /// Kept so the getter returns the number without parsing the label text back.
        /// </summary>
        private int _blockEnergyAmount;

        public event Action AddMoreCoinsClicked;

        public string TimeValue
        {
            get => _timerLabel.text;
            set => _timerLabel.text = value;
        }

        public int BlockEnergyAmount
        {
            get => _blockEnergyAmount;
            set
            {
                _blockEnergyAmount = value;
                _energyLabel.text = value.ToString();
            }
        }

        private void Awake()
        {
            _addEnergyButton.onClick.AddListener(() => AddMoreCoinsClicked?.Invoke());
        }

        public void UpdateNextEnergyTimer(TimeSpan timeSpan) => TimeValue = timeSpan.GetFormattedTime();
    }
}
