/*
 * Reports the store popup opening or closing. The action, the store type and the trigger are fixed
 * at construction, and the action alone decides the event name.
 */
using System.Collections.Generic;

public class AnalyticsEventPurchaseStorePopup : AnalyticsEventBase
{
    private readonly AnalyticsPurchaseStorePopupAction _popupAction;
    private readonly PurchaseStoreType _storeType;
    private readonly string _triggeredBy;

    public override string EventName
    {
        get
        {
            // Only Open maps to Store_Open; every other action value gives Store_Closed.
            switch (_popupAction)
            {
                case AnalyticsPurchaseStorePopupAction.Open:
                    return "Store_Open";
                
                default:
                    return "Store_Closed";
            }
        }
    }

    public override Dictionary<string, object> Data
    {
        get
        {
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add("TriggeredBy", _triggeredBy);
            // The store type is sent as the enum member's name, not its number.
            dataDictionary.Add("StoreType", _storeType.ToString());
            return dataDictionary;
        }
    }

    public AnalyticsEventPurchaseStorePopup(AnalyticsPurchaseStorePopupAction popupAction, PurchaseStoreType storeType, string triggeredBy)
    {
        _popupAction = popupAction;
        _storeType = storeType;
        _triggeredBy = triggeredBy;
    }
}
