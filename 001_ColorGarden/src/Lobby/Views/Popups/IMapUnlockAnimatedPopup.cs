/*
 * Animated map unlock popup: callers set the star text, play the opening animation, and can
 * observe when the animation starts.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using System;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IMapUnlockAnimatedPopup : IView, IPopup
    {
        event Action AnimationStarted;

        string StarsAmount { set; }

        void PlayOpenAnimation();
    }
}
