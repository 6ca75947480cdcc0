using System.Collections.Generic;

/// <summary>
/// Used to send an ad_clicked event to the data server
/// </summary>
public class AnalyticsEventAdClicked : AnalyticsEventBase
{
	// global event vars.
	public int adNumber;
	public string adType;

	public override string EventName {
		get { return "Ad_Clicked"; }
	}

	/// <summary>
	/// Generates a dictionary containing the data needed for the ad_clicked event to be sent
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
