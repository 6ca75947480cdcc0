/*
 * Named kinds of block energy events, covering purchases, packages, free timer rewards, offline
 * updates and tile access.
 */
namespace Assets.Core.LorleNia.Scripts.Meta
{
    public enum BlockEnergyType
    {
        RvOutOfEnergy,
        PurchasePackage,
        VipEnergyPacksInstantly,
        FreeTimerRewardEnergy,
        OfflineUpdateEnergy,
        Package,
        TileAccess,
        Link,
        FreeEconomy,
        Purchase,
        Free,
        Main
    }
}
