/*
 * A world navigation bar. Its left and right buttons raise NavigationButtonClicked with the
 * matching sign. The title and notify indicator read and write their UI elements directly, so no
 * separate copy of that state exists. Listeners are attached in Awake.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class WorldNavigationBarView : MonoBehaviour, IWorldNavigationBarView
    {
        [SerializeField] private Button _leftButton;
        [SerializeField] private Button _rightButton;
        [SerializeField] private TextMeshProUGUI _titleLabel;
        [SerializeField] private GameObject _notifyIndicator;

        public event Action<NavigationButtonSign> NavigationButtonClicked;

        public string WorldTitle
        {
            get => _titleLabel.text;
            set => _titleLabel.text = value;
        }

        /// <summary>
        /// Only stored here; nothing in this class reads it.
        /// </summary>
        public bool IsGallery { get; set; }

        public bool IsVisibleNotifyIndicator
        {
            get => _notifyIndicator.activeSelf;
            set => _notifyIndicator.SetActive(value);
        }

        private void Awake()
        {
            _leftButton.onClick.AddListener(() => NavigationButtonClicked?.Invoke(NavigationButtonSign.Left));
            _rightButton.onClick.AddListener(() => NavigationButtonClicked?.Invoke(NavigationButtonSign.Right));
        }

        public void SetActive(bool isActive) => gameObject.SetActive(isActive);
    }
}
