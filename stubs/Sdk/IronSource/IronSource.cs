// Stand-in for the ironSource ads SDK: a rewarded video is always available and shows at once, reporting opened, rewarded and closed (only test code may skip the reward).
using System;
using UnityEngine;

public class IronSourcePlacement
{
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action onRewardedVideoAdClosedEvent;

    internal static bool Skipped;

    internal static void ShowRewardedVideo()
    {
        onRewardedVideoAdOpenedEvent?.Invoke();
        if (!Skipped)
        {
            onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement());
        }
        onRewardedVideoAdClosedEvent?.Invoke();
    }
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    public bool isRewardedVideoAvailable()
    {
        return true;
    }

    public void showRewardedVideo()
    {
        Debug.Log("[ads] rewarded video");
        IronSourceEvents.ShowRewardedVideo();
    }
}
