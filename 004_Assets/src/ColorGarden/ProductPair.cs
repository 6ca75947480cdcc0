/*
 * Serializable pairing of a product identifier with its reward amount.
 */
#region

using System;

#endregion

namespace ColorGarden
{
    [Serializable]
    public class ProductPair
    {
        public string ProducId;

        public int ProductReward;
    }
}
