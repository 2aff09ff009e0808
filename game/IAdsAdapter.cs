/*
 * Base ad adapter in which every query answers no and every show request does nothing. The
 * constructor calls the virtual Init, so a subclass's override runs before that subclass's own
 * constructor body.
 */
using UnityEngine;
using System;

public class IAdsAdapter {

    public event Action OnVideoStart;
    public event Action OnVideoFinished;
    public event Action OnVideoCancelled;

    public IAdsAdapter() {
        Init();
    }
    public virtual void Init()
    {}
    public virtual bool IsVideoAdAvailable()
    {
        return false;
    }
    public virtual void ShowVideoAd()
    {
    }
    public virtual void ShowFullscreenAd(string placement)
    {
    }
    public virtual void CacheMoreGames()
    {
    }
    public virtual void ShowMoreGames()
    {
    }
    public virtual bool IsImpressionVisible()
    {
        return false;
    }
}
