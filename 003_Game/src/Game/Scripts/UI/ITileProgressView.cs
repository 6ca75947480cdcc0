/*
 * View for tile star progress: set a progress fraction or add stars, optionally animated.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace Game.Scripts.UI
{
    public interface ITileProgressView : IView
    {
        void SetStarsProgress(float value);
        void AddStars(int amount, bool animate = false);
    }
        
}
