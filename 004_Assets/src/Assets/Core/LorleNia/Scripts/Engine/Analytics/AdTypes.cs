/*
 * Names the two ad kinds: Interstitial and RV.
 */
namespace Assets.Core.LorleNia.Scripts.Engine.Analytics
{
    public enum AdTypes
    {
        Interstitial,
        RV
    }
}
