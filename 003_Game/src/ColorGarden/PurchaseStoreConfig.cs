/*
 * A ScriptableObject asset holding the coin and pack quantities for the small, medium and large
 * store purchases, with a separate set of values for VIP. Coin amounts are long and pack amounts
 * are int.
 */
using UnityEngine;

namespace ColorGarden
{
    /// <summary>
    /// CreateAssetMenu lets these assets be created from the editor's Assets/Create menu.
    /// </summary>
    [CreateAssetMenu(fileName = "Store Purchase Config")]
    public class PurchaseStoreConfig : ScriptableObject
    {
        public long  SmallCoinsAmount;
        public long  MediumCoinsAmount;
        public long  LargeCoinsAmount;

        public int  SmallPacksAmount;
        public int  MediumPacksAmount;
        public int  LargePacksAmount;

        public long VipSmallCoinsAmount;
        public long VipMediumCoinsAmount;
        public long VipLargeCoinsAmount;

        public int VipSmallPacksAmount;
        public int VipMediumPacksAmount;
        public int VipLargePacksAmount;
    }
}
