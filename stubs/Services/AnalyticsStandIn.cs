// Stand-in for the analytics service: each tracked event is written to the log.
using UnityEngine;
using System.Collections.Generic;

public class AnalyticsStandIn : IAnalyticsAdapter
{
    public override void TrackEvent(eEvent e, bool timed = false)
    {
        Debug.Log("Analytics: " + e);
    }

    public override void TrackEvent(eEvent e, Dictionary<string, string> par, bool timed = false)
    {
        string text = "Analytics: " + e;
        foreach (KeyValuePair<string, string> p in par)
            text += " " + p.Key + "=" + p.Value;
        Debug.Log(text);
    }
}
