using System.Collections.Generic;

/// <summary>
/// Used to send an level_up event to the data server
/// </summary>
public class AnalyticsEventLevelUp : AnalyticsEventBase
{
    // global event vars.
    public int level;

    public override string EventName {
        get { return "Level_Up"; }
    }

    /// <summary>
    /// Generates a dictionary containing the data needed for the level_up event to be sent
    /// </summary>
    public override Dictionary<string, object> Data {
        get {
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add ("Level", level);
            return dataDictionary;
        }
    }
}
