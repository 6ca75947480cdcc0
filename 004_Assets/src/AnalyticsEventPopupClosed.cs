using System.Collections.Generic;

/// <summary>
/// Used to send an popup_closed event to the data server
/// </summary>
public class AnalyticsEventPopupClosed : AnalyticsEventBase
{
    // global event vars.
    public int popupNumber;
    public string PopupActionTaken;
    public string CurrentSale;
    public string TriggeredBy;

    public override string EventName 
    {
        get { return "Popup_Closed"; }
    }

    /// <summary>
    /// Generates a dictionary containing the data needed for the popup_closed event to be sent
    /// </summary>
    public override Dictionary<string, object> Data 
	{
        get 
		{
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add ("popupNumber", popupNumber);
            dataDictionary.Add ("PopupActionTaken", PopupActionTaken);
            dataDictionary.Add ("CurrentSale", CurrentSale);
            dataDictionary.Add ("TriggeredBy", TriggeredBy);
            return dataDictionary;
        }
    }
}
