using System.Collections.Generic;

/// <summary>
/// Used to send an notification_landing event to the data server
/// </summary>
public class AnalyticsEventNotificationLanding : AnalyticsEventBase
{
	public int notificationID;
    public string text;

    public override string EventName {
		get { return "Notification_Clicked"; }
	}

	/// <summary>
	/// Generates a dictionary containing the data needed for the notification_landing event to be sent
	/// </summary>
	public override Dictionary<string, object> Data {
		get {
			Dictionary<string, object> dataDictionary = base.Data;
			dataDictionary.Add ("Notification_ID", notificationID);
			dataDictionary.Add ("Text", text);
			return dataDictionary;
		}
	}
}
