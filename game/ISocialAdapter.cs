/*
 * Base social adapter: login checks answer not logged in, GetScores gives null, and every show,
 * submit, report and share call does nothing, so a subclass overrides what its platform supports.
 * The constructor calls the virtual Init, so a subclass's override runs before that subclass's
 * constructor body. The argument-free ShowLeaderboards forwards to the adapter stored by
 * SetDefaultAdapter. Until SetDefaultAdapter is called, that adapter is default(eSocialAdapter).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ISocialAdapter {

    protected eSocialAdapter defaultAdapter;

    public event Action<eSocialAdapter> OnLoggedIn;

    public ISocialAdapter() {
        Init();
    }
    public virtual void Init()
    {}
    public virtual void SetDefaultAdapter(eSocialAdapter adapter)
    {
        defaultAdapter = adapter;
    }
    public virtual bool IsLoggedIn(eSocialAdapter adapter)
    {
        return false;
    }
    public virtual void Login(eSocialAdapter adapter)
    {
    }
    public virtual void Logout(eSocialAdapter adapter)
    {
    }
    public void ShowLeaderboards()
    {
        ShowLeaderboards(defaultAdapter);
    }
    public virtual void ShowLeaderboards(eSocialAdapter adapter)
    {
    }
    public virtual void ShowAchievements(eSocialAdapter adapter)
    {
    }
    public virtual void SubmitScore(eLeaderboard leaderboard, long score)
    {
    }
    // percent: 0 to 100
    public virtual void ReportAchievement(eAchievement achievement, float percent)
    {
    }
    // The friends' scores on the leaderboard, null when there are none.
    public virtual List<Score> GetScores(eLeaderboard leaderboard)
    {
        return null;
    }
    // Posts the message; onShared runs once the post went through.
    public virtual void Share(eSocialAdapter adapter, string caption, string message, Action onShared)
    {
    }
}
