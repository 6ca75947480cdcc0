// Stand-in for the game's ad manager: interstitials show at once (and are tapped), rewarded-video SDK events are reported as shown and completed.
using System;
using UnityEngine;

public class IronSourceManager : MonoBehaviour
{
    public static IronSourceManager instance;

    public static event Action AdShown;
    public static event Action AdClicked;
    public static event Action RVShown;
    public static event Action RVCompleted;

    public bool Deliver = true;

    private void Awake()
    {
        instance = this;
        IronSourceEvents.onRewardedVideoAdOpenedEvent += () => RVShown?.Invoke();
        IronSourceEvents.onRewardedVideoAdRewardedEvent += placement => RVCompleted?.Invoke();
    }

    public void ShowInterstitial()
    {
        if (!Deliver)
        {
            return;
        }
        Debug.Log("[ads] interstitial");
        AdShown?.Invoke();
        AdClicked?.Invoke();
    }
}
