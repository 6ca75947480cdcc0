/*
 * Map unlock popup exposing a world name label that callers can read and write.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IMapUnlockPopup : IView, IPopup
    {
        string WorldNameLabel { get; set; }
    }
}
