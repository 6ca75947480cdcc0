/*
 * One entry in the block selector. It shows the block name, a price and the completed and selected
 * marks. The two marks' active flags are the only stored state, and the getters read them back.
 * Initialize copies the block data and sets the GameObject name.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ColorGarden.TileBuilder
{
    public class BlockButton : MonoBehaviour
    {
        [SerializeField] private Button _button;
        [SerializeField] private TextMeshProUGUI _nameLabel;
        [SerializeField] private TextMeshProUGUI _priceLabel;
        [SerializeField] private GameObject _completedMark;
        [SerializeField] private GameObject _selectedMark;

        public event Action Clicked;

        public BlockData BlockData { get; private set; }

        public bool IsCompleted
        {
            get => _completedMark.activeSelf;
            set => _completedMark.SetActive(value);
        }

        public bool IsSelected
        {
            get => _selectedMark.activeSelf;
            set => _selectedMark.SetActive(value);
        }

        private void Awake()
        {
            _button.onClick.AddListener(() => Clicked?.Invoke());
        }

        public void Initialize(BlockButtonInfo info)
        {
            BlockData = info.BlockData;
            name = info.BlockData.Name;
            _nameLabel.text = info.BlockData.Name;
            // A price of 0 or less shows nothing; a price of 25 shows "25".
            _priceLabel.text = info.Price > 0 ? info.Price.ToString() : string.Empty;
            IsCompleted = info.IsCompleted;
            // Selection always starts off, leaving the selector's SelectButton to set it.
            IsSelected = false;
        }
    }
}
