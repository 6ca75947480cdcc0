/*
 * JSON-serialized table of amounts keyed by in-app item type.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Core.LorleNia.Scripts.Engine.Analytics
{
    [JsonObject]
    public class InAppItemTypeAmount
    {
        [JsonProperty]
        public readonly Dictionary<string, double> InAppItemTypeAmountDictionary = new Dictionary<string, double>();
        
        /// <summary>
        /// Sets rather than adds: a repeated key overwrites the earlier amount. For example, adding
        /// 5 and then 3 for one key leaves 3.
        /// </summary>
        public void AddInAppItemTypeAmount(string key, double amount)
        {
            if (InAppItemTypeAmountDictionary.ContainsKey(key))
            {
                InAppItemTypeAmountDictionary[key] = amount;
            }
            else
            {
                InAppItemTypeAmountDictionary.Add(key, amount);
            }
        }
    }
}
