/*
 * Reports a change in energy: the common fields plus the amount, the energy type and what
 * triggered it, all set by the caller on the public fields before Data is read.
 */
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsEventEnergyUpdate : AnalyticsEventBase
{
    public string EnergyType;
    public string TriggeredBy;
    public int EnergyAmount;
    
    public override string EventName => "Energy_Update";

    public override Dictionary<string, object> Data
    {
        get
        {
            Dictionary<string, object> dictionary = base.Data;
            dictionary.Add("EnergyAmount", EnergyAmount);
            dictionary.Add("EnergyType", EnergyType);
            dictionary.Add("TriggeredBy", TriggeredBy);
            return dictionary;
        }
    }
}
