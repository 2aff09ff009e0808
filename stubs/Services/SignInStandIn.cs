// Stand-in for the sign-in services (Google Play games and Facebook): nobody is ever signed in,
// a login is refused, there are no scores (GetScores answers null) and nothing is submitted,
// reported or shared.
using UnityEngine;
using System;

public class SignInStandIn : ISocialAdapter
{
    public override void Login(eSocialAdapter adapter)
    {
        Debug.Log("Sign-in: login to " + adapter + " refused");
    }

    public override void Share(eSocialAdapter adapter, string caption, string message, Action onShared)
    {
        Debug.Log("Sign-in: not signed in to " + adapter + ", nothing shared");
    }
}
