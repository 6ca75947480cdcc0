/*
 * Analytics event class for GDPR acceptance, with a fixed event name.
 */
namespace Core.LorleNia.Scripts.Engine.Analytics
{
    /// <summary>
    /// EventName GDPR
    /// </summary>
    public class AnalyticsEventAcceptGDPR : AnalyticsEventBase
    {
        public override string EventName => "GDPR";
    }
}
