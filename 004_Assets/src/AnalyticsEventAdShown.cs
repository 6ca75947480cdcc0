using System.Collections.Generic;


/// <summary>
/// Used to send an ad_shown event to the data server
/// </summary>
public class AnalyticsEventAdShown : AnalyticsEventBase
{
	// global event vars.
	public int adNumber;
	public string adType;

	public override string EventName {
		get { return "Ad_Shown"; }
	}

	/// <summary>
	/// Generates a dictionary containing the data needed for the ad_shown event to be sent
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
