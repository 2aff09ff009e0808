/*
 * Analytics adapter base whose calls do nothing until overridden; only the error-tracking flag is
 * stored here.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAnalyticsAdapter {

    protected bool errorTracking;
    /// <summary>
    /// Init is virtual, so an override runs before the subclass constructor body.
    /// </summary>
    public IAnalyticsAdapter() {
        Init();
    }
    public virtual void Init()
    {}
    public virtual void SetErrorTracking(bool enable)
    {
        errorTracking = enable;
    }
    public virtual void TrackEvent(eEvent e, bool timed = false)
    {
    }

    public virtual void TrackEvent(eEvent e, Dictionary<string, string> par, bool timed = false)
    {
    }

    public virtual void PageView(ePageView p)
    {
    }
}
