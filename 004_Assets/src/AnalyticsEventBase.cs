/*
 * Holds the fields shared by every analytics event and turns them into a string-keyed dictionary.
 * Each subclass supplies EventName and overrides Data. The override calls base.Data first, then
 * adds its own keys to the new dictionary that base.Data returns. GetData is a separate dump of
 * all public properties, built by reflection.
 */
using System;
using System.Collections.Generic;

public abstract class AnalyticsEventBase
{
    public int EventID { get; set; }
    public int PlayerLevel { get; set; }
    public int SessionID { get; set; }
    public string Version { get; set; }
    public string GameID { get; set; }
    public string JellyID { get; set; }
    public string IP { get; set; }
    public string UDID { get; set; }
    public string IDFA { get; set; }
    public string AppsFlyerID { get; set; }
    public string OS { get; set; }
    public string ApplicationPlatrofm { get; set; }
    public int EnergyBalance { get; set; }
    public double CoinsBalance { get; set; }
    public int StarBalance { get; set; }
    public double CoinsPerMinute { get; set; }

    public abstract string EventName { get; }

    /// <summary>
    /// Keys here are the C# property names, not the wire names used by Data. Public fields that
    /// subclasses declare are not properties, so they are left out. Because EventName and Data are
    /// public properties too, their getters run inside this loop.
    /// </summary>
    public Dictionary<string, object> GetData()
    {
        Type type = GetType();
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        foreach (var property in type.GetProperties())
        {
            dictionary.Add(property.Name, property.GetValue(this));
        }
        return dictionary;
    }

    public virtual Dictionary<string, object> Data
    {
        get
        {
            // A new dictionary is built on each read, so subclasses can add to it freely. Subclass
            // keys must not repeat these keys, since Dictionary.Add throws on a duplicate key.
            // Several wire names differ from the property names, e.g. EventID is sent as
            // EventNumber, SessionID as SessionNumber and OS as OperatingSystem.
            Dictionary<string, object> dataJson = new Dictionary<string, object>();
            dataJson.Add("GameID", GameID);
            dataJson.Add("JellyID", JellyID);
            dataJson.Add("EventNumber", EventID);
            dataJson.Add("PlayerLevel", PlayerLevel);
            dataJson.Add("SessionNumber", SessionID);
            dataJson.Add("OperatingSystem", OS);
            dataJson.Add("ApplicationPlatform", ApplicationPlatrofm);
            dataJson.Add("Version", Version);
            dataJson.Add("UDID", UDID);
            dataJson.Add("IDFA", IDFA);
            dataJson.Add("AppsflyerID", AppsFlyerID);
            dataJson.Add("IP", IP);
            dataJson.Add("EnergyBalance", EnergyBalance);
            dataJson.Add("CoinsBalance", CoinsBalance);
            dataJson.Add("StarBalance", StarBalance);
            dataJson.Add("CoinsPerMinutes", CoinsPerMinute);

            return dataJson;
        }
    }
}
