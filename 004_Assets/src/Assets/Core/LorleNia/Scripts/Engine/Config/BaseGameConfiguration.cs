/*
 * Designer-made ScriptableObject asset that holds game economy numbers; because serialization is
 * opt-in, only the JsonProperty fields go to JSON.
 */
#region

using Newtonsoft.Json;
using UnityEngine;

#endregion

namespace Assets.Core.LorleNia.Scripts.Engine.Config
{
    [CreateAssetMenu(fileName = "New basic hyper configuration", menuName = "LorleNia/New basic configuration file")]
    [JsonObject(MemberSerialization.OptIn)]
    public class BaseGameConfiguration : ScriptableObject
    {
        [JsonProperty] public int BonusCurrencyAmount = 1000;
        [JsonProperty] public int BonusDurationMinutes = 60;
        [JsonProperty] public int CollectiblePrice = 1000;
        
        /// <summary>
        /// Editor validation clamps each value to at least 1, so an entry of zero or a negative
        /// number becomes 1.
        /// </summary>
        private void OnValidate()
        {
            BonusCurrencyAmount = Mathf.Max(1, BonusCurrencyAmount);
            BonusDurationMinutes = Mathf.Max(1, BonusDurationMinutes);
            CollectiblePrice = Mathf.Max(1, CollectiblePrice);
        }
    }
}
