/*
 * VIP offer view that reports when it closes and exposes a gradient color.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;

namespace ColorGarden.Lobby.Views
{
    public interface IVipPopupView : IView
    {
        event System.Action Closed;

        Color Gradient { get; }
    }
}
