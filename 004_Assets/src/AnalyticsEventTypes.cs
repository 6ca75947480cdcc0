/// <summary>
/// Contains all data related to events
/// </summary>
public class AnalyticsEventTypes
{
    /// <summary>
    /// SessionNumber is the key base Data uses for SessionID, not an event name.
    /// </summary>
    public const string SessionNumber = "SessionNumber";
    public const string LevelUp = "Level_Up";
    /// <summary>
    /// Both AnalyticsEventNotificationLanding and AnalyticsEventNotificationReturn report this
    /// name; only the Return event adds Type set to LocalNotification.
    /// </summary>
    public const string Notification = "Notification_Clicked";
    public const string AdShown = "Ad_Shown";
    public const string AdClicked = "Ad_Clicked";
    public const string RVShown = "RV_Shown";
    public const string PopupOpened = "Popup_Opened";
    public const string PopupClosed = "Popup_Closed";
    public const string InApp = "InApp_Purchase";
    public const string RVCompleted = "RV_Completed";
    public const string PlayerAttribution = "Player_Attribution";
    public const string EnergyUpdate = "Energy_Update";
    public const string MapUnlocked = "Map_Unlocked";
    public const string TilePlayed = "Tile_Played";
    public const string TileStarted = "Tile_Started";
    public const string TutorialFinished = "Tutorial_End";
    /// <summary>
    /// AnalyticsEventPurchaseStorePopup picks between StoreOpen and StoreClosed based on its
    /// action.
    /// </summary>
    public const string StoreOpen = "Store_Open";
    public const string StoreClosed = "Store_Closed";
    public const string AcceptGDPR = "GDPR";
}
