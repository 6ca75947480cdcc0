/*
 * Asset holding VIP tuning values: instant energy and multipliers for energy, coin boosts and
 * store rewards.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Vip Subscription Config")]
public class VipSubscriptionConfig : ScriptableObject
{
  public int EnergyInstantly = 5;
  public int VipEnergyPerDurationMultiplier = 2;
  public float BoostCoinsPerMinMultiplier = 1.2f;
  public float StoreRewardMultiplier = 2;
}
