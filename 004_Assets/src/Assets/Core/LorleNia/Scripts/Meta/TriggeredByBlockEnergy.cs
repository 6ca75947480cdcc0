/*
 * String constants naming the triggers behind block energy changes; most use a slash-separated
 * category path such as FreeEconomy/EnergyByFreeTimerReward.
 */
namespace Assets.Core.LorleNia.Scripts.Meta
{
    public class TriggeredByBlockEnergy
    {
        public const string OfflineUpdateEnergyTrigger = "FreeEconomy/OfflineCollectedBlockEnergies";
        public const string VipEnergyPacksInstantlyTrigger = "Purchase/VipEnergyPacksInstantly";
        public const string AcquireTileAccessTrigger = "TileAccess";
        public const string FreeTimerRewardEnergyTrigger = "FreeEconomy/EnergyByFreeTimerReward";
        public const string RVEnergyTrigger = "RV_Completed";
        public const string PurchasePackageTrigger = "Purchase/PurchaseStore/Package";
        /// <summary>
        /// Unlike the others, this one is a readable phrase rather than a path.
        /// </summary>
        public const string FirstLaunchEnergyTrigger = "Initialize First Launch Block Energy Amount";
    }
}
