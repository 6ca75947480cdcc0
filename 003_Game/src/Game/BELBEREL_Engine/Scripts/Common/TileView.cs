/*
 * A map tile view with a raw texture, a VIP lock mark and a harvesting-coin icon. Placement stores
 * the grid x and z, with z held in the Vector2Int's y. Taps are always allowed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.BELBEREL_Engine.Scripts.Common
{
    public class TileView : DraggbleObject
    {
        public RawImage tileTexture;

        [SerializeField] private GameObject _vipLock;
        [SerializeField] private GameObject _harvestingCoinIcon;

        public Vector2Int Placement { get; private set; }
        public GameObject HarvestingCoinIcon => _harvestingCoinIcon;

        public void SetPlacement(int x, int z)
        {
            Placement = new Vector2Int(x, z);
        }

        public void SetVIPState(bool isLocked)
        {
            _vipLock.SetActive(isLocked);
        }

        public void SetHarvestingPinInfoVisible(bool isVisible)
        {
            _harvestingCoinIcon.SetActive(isVisible);
        }
    }
}
