/*
 * Paid coin balance, its per-minute accrual rate and the time of the last accrual.
 */
using System;
using Newtonsoft.Json;

namespace Assets.Core.LorleNia.Scripts.Meta
{
    [JsonObject]
    public class PaidCoins
    {
        public double Amount;

        public double CoinsPerMin;

        public DateTime LastAccumulationCoinsDate;
    }
}
