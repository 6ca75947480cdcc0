/*
 * View contract for the loading panel that adds nothing to IView.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Initialization.View
{
    public interface ILoadingPanelView : IView
    {
    }
}
