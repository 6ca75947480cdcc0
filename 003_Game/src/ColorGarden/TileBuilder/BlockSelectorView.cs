/*
 * Builds one BlockButton per info and re-raises each click as BlockButtonClicked with the block's
 * id. It updates selection and completion by block id. PressBlockWithId raises the same event with
 * no button involved.
 */
using System;
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;

namespace ColorGarden.TileBuilder
{
    public class BlockSelectorView : AnimatedView, IBlockSelector, IBlockSelectorTutorial
    {
        [SerializeField] private BlockButton _blockButtonPrefab;
        [SerializeField] private Transform _buttonsContainer;

        private readonly List<BlockButton> _buttons = new List<BlockButton>();

        public event Action<int> BlockButtonClicked;

        public void SetButtons(List<BlockButtonInfo> buttonsInfos)
        {
            // Clears first, so repeated calls replace the buttons instead of adding to them.
            Clean();
            foreach (var info in buttonsInfos)
            {
                var button = Instantiate(_blockButtonPrefab, _buttonsContainer);
                button.Initialize(info);
                // The lambda keeps this pass's info; the subscription goes away with the button
                // when Clean destroys it.
                button.Clicked += () => BlockButtonClicked?.Invoke(info.BlockData.Id);
                _buttons.Add(button);
            }
        }

        public void SelectButton(int blockId)
        {
            foreach (var button in _buttons)
            {
                // Every button with the id is selected and all others are deselected; an unknown
                // id deselects all.
                button.IsSelected = button.BlockData.Id == blockId;
            }
        }

        public void MarkCompleted(int blockId)
        {
            foreach (var button in _buttons)
            {
                // Only ever sets the mark; nothing here clears it.
                if (button.BlockData.Id == blockId)
                {
                    button.IsCompleted = true;
                }
            }
        }

        public void Clean()
        {
            foreach (var button in _buttons)
            {
                Destroy(button.gameObject);
            }
            // Destroy takes effect later in the frame, but the list is emptied at once.
            _buttons.Clear();
        }

        public void PressBlockWithId(int blockId) => BlockButtonClicked?.Invoke(blockId);

        /// <summary>
        /// Returns the live list, not a copy, so callers see later changes.
        /// </summary>
        public List<BlockButton> GetTileButtons() => _buttons;
    }
}
