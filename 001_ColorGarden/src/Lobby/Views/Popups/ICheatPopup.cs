/*
 * Exposes developer-entered tuning values for energy, harvesting and new-user coins as read-only
 * properties for consumers to read.
 */
using Game.BELBEREL_Engine.Scripts.Common;

namespace ColorGarden.Lobby.Views.Popups
{
    public interface ICheatPopup : IView, IPopup
    {
        /// <summary>
        /// Times and rates are floats, while counts and caps are integers.
        /// </summary>
        float EnergyRespawnTime { get; }
        int EnergyRewardCount { get; }
        int EnergyCap { get; }
        int InitHarvestingPerMin { get; }
        int HarvestingPerStar { get; }
        float HarvestingOfflineRate { get; }
        float HarvestingRewardPeriod { get; }
        float HarvestingUpdateUI { get; }
        int StartNewUserCoins { get; }
    }
}
