/*
 * Animated view for a reset-position button that raises Clicked.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace Game.Scripts.Game.CustomViews
{
    public interface IResetPositionButtonView : IAnimatedView
    {
        event Action Clicked;
    }
}
