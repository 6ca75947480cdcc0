/*
 * Reports one step of an in-app purchase, such as opening, approval or failure. The caller fills
 * the public fields before Data is read. Data adds the purchase details to the common fields under
 * keys that match the field names.
 */
using System.Collections.Generic;

/// <summary>
/// Used to send an in_app_purchase event to the data server
/// </summary>
public class AnalyticsEventInAppPurchase : AnalyticsEventBase
{
    public int adNumber;
    public string ActionType;
    public string ErrorMessage;
    public string ItemType;
    public decimal ItemPrice;
    public string PriceCurrency;
    public string TriggeredBy;
    public string CurrentSale;
    public string TransactionId;
    public string UserToken;
    public string Receipt;
    public string PurchaseType;
    public string ItemTypeAmount;

    public override string EventName => "InApp_Purchase";

    public override Dictionary<string, object> Data
    {
        get 
        {
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add("ActionType", ActionType);
            dataDictionary.Add("ErrorMessage", ErrorMessage);
            dataDictionary.Add("ItemType", ItemType);
            // ItemPrice is stored as a boxed decimal, not converted to double.
            dataDictionary.Add("ItemPrice", ItemPrice);
            dataDictionary.Add("TriggeredBy", TriggeredBy);
            dataDictionary.Add("CurrentSale", CurrentSale);
            dataDictionary.Add("PriceCurrency", PriceCurrency);
            dataDictionary.Add("TransactionId", TransactionId);
            dataDictionary.Add("UserToken", UserToken);
            dataDictionary.Add("PurchaseType", PurchaseType);
            dataDictionary.Add("ItemTypeAmount", ItemTypeAmount);
            return dataDictionary;
        }
    }

    /// <summary>
    /// String values for ActionType, placed in the dictionary unchanged.
    /// </summary>
    public class AnalyticsPurchaseActionType
    {
        public const string Open = "Open";
        public const string Approved = "Approved";
        public const string Failed = "Failed";
    }
}
