using UnityEngine;

public class ICoreAdapter {

    public ICoreAdapter() {
        Init();
    }
    public virtual void Init()
    {}
    // The saved game last loaded from the cloud, null or empty when there is none.
    public virtual string GetCloudData()
    {
        return null;
    }
    public virtual void LoadCloudData()
    {
    }
    public virtual void SaveCloudData(string data)
    {
    }
    public virtual void SendLocalNotification(int secondsFromNow, string text)
    {
    }
    public virtual void AskForReview(int launchesUntilPrompt, float hoursUntilFirstPrompt, float hoursBetweenPrompts, string title, string message)
    {
    }
    public virtual void ReviewNow()
    {
    }
    public virtual bool IsCracked()
    {
        return false;
    }
}
