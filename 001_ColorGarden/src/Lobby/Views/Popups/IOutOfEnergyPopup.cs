/*
 * Popup view contract that combines IView and IPopup without adding members.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IOutOfEnergyPopup : IView, IPopup
    {
    }
}
