/*
 * Confirms spending energy to colour a single tile. Callers fill in the cost, a preview texture
 * and the tile coordinate, and the two buttons are turned into Closed and Submitted events for
 * them to act on.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.Lobby.Views.Popups
{
    public class SpentEnergyForColorTilePopup : MonoBehaviour, IView, IPopup, ISpentEnergyForColorTilePopup
    {
        [Header("Buttons:")]
        [SerializeField] private Button _closeButton;
        [SerializeField] private Button _submitButton;

        [Header("Texts:")]
        [SerializeField] private TextMeshProUGUI _energyCount;

        [Header("Images:")]
        [SerializeField] private RawImage _tilePreviewImage;
        
        [Header("Data:")]
        [SerializeField] private Vector2Int _tileCoord;

        public event Action Closed;
        public event Action Submitted;

        /// <summary>
        /// A count of 3 is shown as "x3".
        /// </summary>
        public void SetEnergyCount(int count) => _energyCount.text = $"x{count}";
        
        /// <summary>
        /// Assigns the texture reference itself, so the preview reflects any later rendering into
        /// the same RenderTexture.
        /// </summary>
        public void SetPreviewTileImage(RenderTexture texture) => _tilePreviewImage.texture = texture;

        public void SetTileCoord(Vector2Int coord) => _tileCoord = coord;
        
        public void SetActive(bool isActive) => gameObject.SetActive(isActive);

        private void Awake() => AddEventHandlersToButtons();

        private void AddEventHandlersToButtons()
        {
            _closeButton.onClick.AddListener(TilePopupOnCloseButtonClicked);
            _submitButton.onClick.AddListener(TilePopupOnSubmitButtonClicked);
        }

        private void TilePopupOnCloseButtonClicked() => Closed?.Invoke();

        private void TilePopupOnSubmitButtonClicked() => Submitted?.Invoke();
    }
}
