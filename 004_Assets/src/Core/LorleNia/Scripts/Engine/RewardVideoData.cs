/*
 * Per-map counters and next available times for coin and energy reward videos.
 */
using System;
using Newtonsoft.Json;

namespace Core.LorleNia.Scripts.Engine
{
    [JsonObject]
    public class RewardVideoData
    {
        public string MapId;

        public int CoinsRVCounter;

        public int EnergyRVCounter;

        public DateTime NextEnergyRVDate;

        public DateTime NextCoinsRVDate;
    }
}
