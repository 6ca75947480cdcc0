/*
 * Animated block picker: SetButtons fills it from button infos, clicks report a block id, and ids
 * can be selected or marked completed, plus Clean.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using System;
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Data;

namespace ColorGarden.TileBuilder
{
    public interface IBlockSelector : IAnimatedView
    {
        event Action<int> BlockButtonClicked;

        void SetButtons(List<BlockButtonInfo> buttonsInfos);
        void SelectButton(int blockId);
        void MarkCompleted(int blockId);
        void Clean();
    }
}
