/*
 * Extends the view contract with parameterless Submitted and Closed events for popups.
 */
using System;
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface IPopup : IView
    {
        event Action Submitted;
        event Action Closed;
    }
}
