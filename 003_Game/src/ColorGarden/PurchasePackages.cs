/*
 * Defines string constants naming purchasable products: coins and packs in small, medium and large
 * sizes, each also with a VIP variant.
 */
namespace ColorGarden
{
    public class PurchasePackages
    {
        public const string SMALL_COINS_ID = "colorgarden.coins.small";
        public const string MEDIUM_COINS_ID = "colorgarden.coins.medium";
        public const string LARGE_COINS_ID = "colorgarden.coins.large";
        public const string SMALL_PACKS_ID = "colorgarden.packs.small";
        public const string MEDIUM_PACKS_ID = "colorgarden.packs.medium";
        public const string LARGE_PACKS_ID = "colorgarden.packs.large";

        /// <summary>
        /// Each VIP id is the matching regular id with ".vip" appended, so the two sets stay paired
        /// by kind and size.
        /// </summary>
        public const string VIP_SMALL_COINS_ID = "colorgarden.coins.small.vip";
        public const string VIP_MEDIUM_COINS_ID = "colorgarden.coins.medium.vip";
        public const string VIP_LARGE_COINS_ID = "colorgarden.coins.large.vip";
        public const string VIP_SMALL_PACKS_ID = "colorgarden.packs.small.vip";
        public const string VIP_MEDIUM_PACKS_ID = "colorgarden.packs.medium.vip";
        public const string VIP_LARGE_PACKS_ID = "colorgarden.packs.large.vip";
    }
}
