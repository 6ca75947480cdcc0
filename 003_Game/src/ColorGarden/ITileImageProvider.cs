/*
 * Contract that returns a RenderTexture for a map id and tile coordinates.
 */
using UnityEngine;

namespace ColorGarden
{
    public interface ITileImageProvider
    {
        RenderTexture GetTileImage(string mapId, Vector2Int coords);
    }
}
