/*
 * JSON-serialized root of a player's saved progress: stars, subscription flags, the last map and
 * day played, wealth, tile and world persistence, and reward video records.
 */
#region

using System.Collections.Generic;
using Core.LorleNia.Scripts.Engine;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

#endregion

namespace Assets.Core.LorleNia.Scripts.Meta
{
    [JsonObject]
    public class PlayerProgressData
    {
        public int StarsCollected;
        public bool IsSubscribed;
        public string LastMapPlayed = "1_OutDoor";
        public string LastDayPlayed;
        public GameWealth GameWealth;
        public ColorGarden.TilesPersistency TilesPersistency;
        public WorldsPersistence WorldsPersistence;
        public bool IsNotifyMe;
        public bool RateUsAppeared;
        public List<RewardVideoData> RewardVideoDates;
        
        public bool IsSubscribeProcessing;
        public double CachedId;

        /// <summary>
        /// Creates each nested container so that a fresh save has no null wealth, tiles, worlds or
        /// video list; LastMapPlayed starts as 1_OutDoor.
        /// </summary>
        public PlayerProgressData()
        {
            GameWealth = new GameWealth();
            TilesPersistency = new ColorGarden.TilesPersistency();
            RewardVideoDates = new List<RewardVideoData>();
            WorldsPersistence = new WorldsPersistence();
        }
    }
}
