using System.Collections.Generic;


/// <summary>
/// Used to send an tutorial_finished event to the data server
/// </summary>
public class AnalyticsEventTutorialFinished : AnalyticsEventBase
{
    public override string EventName { get { return "Tutorial_End"; } }

    /// <summary>
    /// Generates a dictionary containing the data needed for the tutorial_finished event to be sent
    /// </summary>
    public override Dictionary<string, object> Data {
        get {
            Dictionary<string, object> dataDictionary = base.Data;
            dataDictionary.Add("TutorialEnd", true);
            return dataDictionary;
        }
    }
}
