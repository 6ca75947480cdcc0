using System.Collections.Generic;


/// <summary> 
/// Used to send an rv_completed event to the data server
/// </summary>
public class AnalyticsEventRVCompleted : AnalyticsEventBase
{
	// global event vars.
	public int adNumber;
	public string adType;

	public override string EventName {
		get { return "RV_Completed"; }
	}

	/// <summary>
	/// Generates a dictionary containing the data needed for the rv_completed event to be sent
	/// </summary>
	public override Dictionary<string, object> Data {
		get {
			Dictionary<string, object> dataDictionary = base.Data;
			dataDictionary.Add("Ad_Type", adType);
			dataDictionary.Add("Ad_Number", adNumber);
			return dataDictionary;
		}
    }
}
