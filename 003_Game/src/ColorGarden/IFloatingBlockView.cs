/*
 * Fading view contract with an optional completion callback, immediate and loading flags, and an
 * exposed fade time.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using System;

namespace ColorGarden
{
    public interface IFloatingBlockView
    {
        void Show(Action onDone = null, bool immediate = false, bool isLoading = true);

        void Hide();

        float FadeTime { get; }
    }
}
