/*
 * JSON-serializable upgrade levels for speed, mass and earnings, each starting at 1.
 */
#region

using Newtonsoft.Json;

#endregion

namespace Assets.Core.LorleNia.Scripts.Engine
{
    [JsonObject]
    public class UpgradesData
    {
        public int SpeedLevel = 1;
        public int MassLevel = 1;
        public int EarningsLevel = 1;
    }
}
