/*
 * Animated back button view that raises Clicked.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using System;

namespace Game.Scripts.UI.Game
{
    public interface ITileBackButtonView : IAnimatedView
    {
        event Action Clicked;
    }
}
