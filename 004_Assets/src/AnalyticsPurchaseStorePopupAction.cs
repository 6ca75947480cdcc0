/// <summary>
/// Analytics values for a purchase store popup: opened or closed.
/// </summary>
public enum AnalyticsPurchaseStorePopupAction
{
    Open,
    Close
}
