/*
 * Groups a player's block energy and paid coins. IsFirstRun counts the state as new only while
 * both dates are still DateTime.MinValue, meaning neither has ever been set.
 */
using System;
using Newtonsoft.Json;

namespace Assets.Core.LorleNia.Scripts.Meta
{
    [JsonObject]
    public class GameWealth
    {
        public BlockEnergy BlockEnergy;
        public PaidCoins PaidCoins;

        public GameWealth()
        {
            BlockEnergy = new BlockEnergy();
            PaidCoins = new PaidCoins();
        }

        public bool IsFirstRun()
            => PaidCoins.LastAccumulationCoinsDate == DateTime.MinValue &&
            BlockEnergy.UpdateDate == DateTime.MinValue;
    }
}
