using UnityEngine;
using System;

/// <summary>
/// The game's way to its outside services. The adapters are the plain stand-ins of
/// stubs/Services: no ads, no products, nobody signed in.
/// </summary>
public class PluginManager
{
    public static IAdsAdapter ads = new AdsStandIn();
    public static IIAPAdapter iap = new BillingStandIn();
    public static ISocialAdapter social = new SignInStandIn();
    public static IAnalyticsAdapter analytics = new AnalyticsStandIn();
    public static ICoreAdapter core = new DeviceServicesStandIn();

    // The coins a rewarded video pays.
    public static event Action<int> OnEarnedVirtualCurrency;
}
