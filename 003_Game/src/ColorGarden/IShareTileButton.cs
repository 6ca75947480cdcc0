/*
 * Animated share button that raises Clicked and takes write-only interactable and reward values.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using System;

namespace ColorGarden
{
    public interface IShareTileButton : IAnimatedView
    {
        event Action Clicked;
            
        bool IsInteractable { set; }
        long ShareReward { set; }
    }
}
