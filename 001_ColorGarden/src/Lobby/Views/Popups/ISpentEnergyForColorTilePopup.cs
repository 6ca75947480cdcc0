/*
 * Popup for spending energy on a tile: callers supply the energy count, the tile's grid coordinate
 * and a rendered preview image.
 */
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ISpentEnergyForColorTilePopup : IView, IPopup
    {
        void SetEnergyCount(int count);

        void SetTileCoord(Vector2Int coord);

        void SetPreviewTileImage(RenderTexture texture);
    }
}
