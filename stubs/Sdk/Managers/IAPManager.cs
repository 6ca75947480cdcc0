// Stand-in for the game's billing manager: checks the VIP subscription with the billing stand-in, which answers unpaid.
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour
{
    public static IAPManager instance;

    public static event Action<bool> IsSubscribed;

    [SerializeField]
    private string _subscriptionProductId = "";

    public bool IsSubscribeChecked { get; private set; }

    public bool IsSubscribedAfterInit { get; set; }

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        InitIAP();
    }

    public void InitIAP()
    {
        IsSubscribedAfterInit = CodelessIAPStoreListener.Instance.GetProduct(_subscriptionProductId).receipt != null;
        IsSubscribeChecked = true;
        IsSubscribed?.Invoke(IsSubscribedAfterInit);
    }
}
