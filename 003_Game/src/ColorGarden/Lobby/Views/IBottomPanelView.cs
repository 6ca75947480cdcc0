/*
 * Lobby bottom panel contract exposing the gallery button rect and LobbyButtons, with toggles for
 * lobby buttons and activity.
 */
using UnityEngine;

namespace ColorGarden.Lobby.Views
{
    public interface IBottomPanelView
    {
        RectTransform GalleryButton { get; }
        LobbyButtons Buttons { get; }

        void UpdateLobbyButtons(bool show);
        void SetActive(bool value);
    }
}
