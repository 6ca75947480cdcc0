/*
 * Serializable holder for a daily limit and an amount, with no behavior.
 */
using System;

namespace Game.Scripts.Game.RVSystem
{
    [Serializable]
    public class CoinsRVSystem
    {
        public int CoinsRVLimitPerDay;
        public int CoinsRVAmount;
    }
}
