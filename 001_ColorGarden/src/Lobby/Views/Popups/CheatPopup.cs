/*
 * Lets the user type energy, harvesting and new-user coin values into input fields and reports
 * button clicks as events. Closing raises Closed and submitting raises Submitted. Neither event
 * carries the values. A listener reads them back through the getters, and each getter parses the
 * field's current text at the moment it is read. The button listeners are added once, in Awake, so
 * the events only fire after the object has woken.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using static UnityEngine.Object;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public class CheatPopup : MonoBehaviour, IView, ICheatPopup, IPopup
    {
        public event Action Closed;
        public event Action Submitted;

        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _submitButton;

        [Header("Texts:")]
        [SerializeField] private TMP_InputField _respawnTI;
        [SerializeField] private TMP_InputField _energyRewardTI;
        [SerializeField] private TMP_InputField _energyCapTI;
        [SerializeField] private TMP_InputField _initHarvestingPerMinTI;
        [SerializeField] private TMP_InputField _harvestingPerStarTI;
        [SerializeField] private TMP_InputField _harvestingOfflineRateTi;
        [SerializeField] private TMP_InputField _harvestingUpdateUITI;
        [SerializeField] private TMP_InputField _harvestingPerDayPeriod;
        [SerializeField] private TMP_InputField _startNewUserCoinsTI;

        public GameObject GetPopupView => gameObject;

        /// <summary>
        /// Divides the typed number by 60, so typing 120 returns 2. Like every getter below, it
        /// uses float.Parse or int.Parse with the current culture, so empty or non-numeric text
        /// throws a FormatException when the value is read.
        /// </summary>
        public float EnergyRespawnTime => float.Parse(_respawnTI.text) / 60;

        public int EnergyRewardCount => int.Parse(_energyRewardTI.text);

        public int EnergyCap => int.Parse(_energyCapTI.text);

        public int InitHarvestingPerMin => int.Parse(_initHarvestingPerMinTI.text);

        public int HarvestingPerStar => int.Parse(_harvestingPerStarTI.text);

        public float HarvestingOfflineRate => float.Parse(_harvestingOfflineRateTi.text);

        public float HarvestingRewardPeriod => float.Parse(_harvestingPerDayPeriod.text);

        public float HarvestingUpdateUI => float.Parse(_harvestingUpdateUITI.text);

        public int StartNewUserCoins => int.Parse(_startNewUserCoinsTI.text);

        /// <summary>
        /// Runs once per instance, so each click raises its event exactly once.
        /// </summary>
        private void Awake()
        {
            _closeButton.onClick.AddListener(CheatPopupOnCloseButtonClicked);
            _submitButton.onClick.AddListener(CheatPopupOnSubmitButtonClicked);
        }

        public void SetActive(bool isActive) => 
            gameObject.SetActive(isActive);

        private void CheatPopupOnSubmitButtonClicked() => 
            Submitted?.Invoke();

        private void CheatPopupOnCloseButtonClicked() => 
            Closed?.Invoke();
    }
}
