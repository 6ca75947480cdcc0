/*
 * Shows the map-unlock prompt with a world name and turns its two button clicks into Closed and
 * Submitted events; it does no unlocking itself and leaves the response to whoever subscribes.
 * Listeners are attached once in Awake, so both buttons must be assigned in the Inspector before
 * the object first becomes active.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class MapUnlockPopup : MonoBehaviour, IView, IMapUnlockPopup, IPopup
    {
        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _navigateToUnlockMapButton;

        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _worldNameLabel;

        public event Action Closed;
        public event Action Submitted;

        /// <summary>
        /// Reads and writes the label's text directly, so the name shown is whatever was last
        /// assigned.
        /// </summary>
        public string WorldNameLabel
        {
            get => _worldNameLabel.text;
            set => _worldNameLabel.text = value;
        }

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        private void Awake() => AddEventHandlersToButtons();

        private void AddEventHandlersToButtons()
        {
            _closeButton.onClick.AddListener(PopupOnCloseButtonClicked);
            _navigateToUnlockMapButton.onClick.AddListener(PopupOnNavigateToUnlockMapClicked);
        }

        private void PopupOnCloseButtonClicked() => Closed?.Invoke();

        private void PopupOnNavigateToUnlockMapClicked() => Submitted?.Invoke();
    }
}
