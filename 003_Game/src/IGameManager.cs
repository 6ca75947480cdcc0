/*
 * Game manager contract for paid coins, block energy, VIP subscription state and its purchase
 * event, and adding stars.
 */
using System;
using Assets.Core.LorleNia.Scripts.Meta;

public interface IGameManager
{
    event Action VipPurchaseCompleted;
    PaidCoins GetPaidCoins();
    BlockEnergy GetBlockEnergy();
    void SetSubscription(bool subscribed);
    bool IsVIPSubscribed { get; }
    void AddStars(int amount);
}
