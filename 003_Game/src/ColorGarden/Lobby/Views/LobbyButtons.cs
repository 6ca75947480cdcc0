/*
 * Forwards four lobby button clicks to C# events. The store event passes the fixed label "Store
 * Button" as its source string. Listeners are attached in Awake, so the events can fire only after
 * Awake has run; with no subscribers, a click does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views
{
    public class LobbyButtons : MonoBehaviour
    {
        [SerializeField] private Button _vipButton;
        [SerializeField] private Button _storeButton;
        [SerializeField] private Button _settingsButton;
        [SerializeField] private Button _galleryButton;

        public event Action VipClicked;
        public event Action<string> StoreClicked;
        public event Action SettingsClicked;
        public event Action GalleryClicked;

        private void Awake()
        {
            _vipButton.onClick.AddListener(() => VipClicked?.Invoke());
            _storeButton.onClick.AddListener(() => StoreClicked?.Invoke("Store Button"));
            _settingsButton.onClick.AddListener(() => SettingsClicked?.Invoke());
            _galleryButton.onClick.AddListener(ClickGalleryButton);
        }

        /// <summary>
        /// Public so code can raise GalleryClicked exactly as a real click would.
        /// </summary>
        public void ClickGalleryButton()
        {
            GalleryClicked?.Invoke();
        }
    }
}
