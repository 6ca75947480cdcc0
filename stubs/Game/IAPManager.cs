// Stand-in for the game's billing manager: hands its product rewards to analytics and checks the VIP subscription with the billing stand-in, which answers unpaid.
using System;
using ColorGarden;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour
{
    public static IAPManager instance;

    public static event Action<bool> IsSubscribed;

    [SerializeField]
    private string _subscriptionProductId = "";

    [SerializeField]
    private ProductPair[] _productPrices;

    public bool IsSubscribeChecked { get; private set; }

    public bool IsSubscribedAfterInit { get; set; }

    private void Awake()
    {
        instance = this;
        AnalyticsManager.CurrentProductPrices = _productPrices;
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
