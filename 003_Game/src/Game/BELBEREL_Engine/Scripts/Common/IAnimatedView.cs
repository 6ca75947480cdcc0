/*
 * IView extension whose activation can be animated rather than immediate.
 */
namespace Game.BELBEREL_Engine.Scripts.Common
{
    public interface IAnimatedView : IView
    {
        void SetActiveAnimated(bool isActive);
    }
}
