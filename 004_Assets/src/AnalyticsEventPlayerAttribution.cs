using System.Collections.Generic;

/// <summary>
/// Used to send an player_attribution event to the data server
/// </summary>
public class AnalyticsEventPlayerAttribution : AnalyticsEventBase
{
    public string RawData;

    public override string EventName {
        get { return "Player_Attribution"; }
    }
	
    public override Dictionary<string, object> Data {
        get {
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add("Raw_Data", RawData);
            return dataDictionary;
        }
    }
}
