using System;
using Assets.Core.LorleNia.Scripts.Meta;

/// <summary>
/// Object Type: InAppItem,
/// Detailed Information: item type like Vip,Regular,Subscription
/// </summary>
public enum PurchaseStoreType
{
    VipStore,
    SubscriptionStore,
    RegularStore
}
