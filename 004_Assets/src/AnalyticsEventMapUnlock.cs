using System.Collections.Generic;

/// <summary>
/// Used to send an map_unlock event to the data server
/// </summary>
public class AnalyticsEventMapUnlock : AnalyticsEventBase
{
    // global event vars.
    public string MapId;

    public override string EventName
	{
        get { return "Map_Unlocked"; }
    }

    /// <summary>
    /// Generates a dictionary containing the data needed for the map_unlock event to be sent
    /// </summary>
    public override Dictionary<string, object> Data
	{
        get {
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add ("MapID", MapId);
            return dataDictionary;
        }
    }
}
