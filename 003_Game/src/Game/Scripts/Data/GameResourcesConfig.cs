using UnityEngine;

namespace Game.Scripts.Data
{
    /// <summary>
    /// A ScriptableObject of tuning values for energy, coins, sharing and RV, edited in the asset.
    /// This class sets no defaults and does no checks. The period and multiplier fields are floats,
    /// RVRespawnTimeHours is a double, and the rest are ints.
    /// </summary>
    public class GameResourcesConfig : ScriptableObject
    {
        public float EnergyTimerPeriod;
        public int EnergyRewardPerDuration;
        public int MaxEnergyAmount;
        public int StartEnergy;
        public float HarvestingCoinsPeriod;
        public float HarvestingCoinsUpdateUIPeriod;
        public float OfflinePaidCoinsMultiplier;
        public int StartCoinsForNewUsers;
        public int StartCoinsPerPeriod;
        public float CollectCoinsRVMultiplier;
        public int SharePrizeAmount;
        public double RVRespawnTimeHours;
        public int AddEnergyPerRV;
        public int EnergyRVLimitPerDay;
    }
}
