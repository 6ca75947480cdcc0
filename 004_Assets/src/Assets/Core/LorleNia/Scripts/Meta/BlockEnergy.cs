/*
 * Serializable block energy amount together with the time it was last updated.
 */
using System;
using Newtonsoft.Json;

namespace Assets.Core.LorleNia.Scripts.Meta
{
    [JsonObject]
    public class BlockEnergy
    {
        public int Amount;

        public DateTime UpdateDate;
    }
}
