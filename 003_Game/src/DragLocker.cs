/*
 * Sizes a UI image to cover the area spanned by a set of tile views, plus a margin.
 */
using System.Collections.Generic;
using Game.BELBEREL_Engine.Scripts.Common;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image),typeof(RectTransform))]
public class DragLocker : MonoBehaviour
{
  [SerializeField] private float _lockArea;

  private void Start()
  {
    // Only pixels with an alpha of at least 0.01 take raycasts, so transparent parts let input
    // through.
    GetComponent<Image>().alphaHitTestMinimumThreshold = 0.01f;
  }

  public void calculateSizeOfLockArea(List<TileBlockView> tiles, Vector2Int tileSize)
  {
    // Bounds start at 0, so the origin is always inside them.
    var minX = 0f;
    var maxX = 0f;
    
    var minY = 0f;
    var maxY = 0f;

    foreach (var tile in tiles)
    {
      if (tile.transform.localPosition.x < minX)
        minX = tile.transform.localPosition.x;
      if (tile.transform.localPosition.x > maxX)
        maxX = tile.transform.localPosition.x;
      
      if (tile.transform.localPosition.y < minY)
        minY = tile.transform.localPosition.y;
      if (tile.transform.localPosition.y > maxY)
        maxY = tile.transform.localPosition.y;
    }
    
    // Example: tiles at x −100 and 200 with tile width 100 and _lockArea 20 give a width of 300 +
    // 100 + 20 = 420. The height adds only half a tile, using integer division.
    GetComponent<RectTransform>().sizeDelta = new Vector2(maxX - minX + tileSize.x + _lockArea, maxY - minY + tileSize.y/2 + _lockArea );
  }

}
