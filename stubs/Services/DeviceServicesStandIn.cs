// Stand-in for the device services (cloud save, local notifications, store review, licence
// check): there is no cloud data and nothing is saved there, a local notification is written to
// the log, a review request does nothing, and IsCracked refuses (answers true).
using UnityEngine;

public class DeviceServicesStandIn : ICoreAdapter
{
    public override void SendLocalNotification(int secondsFromNow, string text)
    {
        Debug.Log("Notification in " + secondsFromNow + " s: " + text);
    }

    public override bool IsCracked()
    {
        return true;
    }
}
