// Stand-ins for the analytics and ad plugins (Prime31 Flurry, Chartboost, Vungle, Applifier Impact, SponsorPay): nothing is
// sent or shown; each call that would show something is logged with Debug.Log.
using System;
using UnityEngine;

public static class FlurryAndroid
{
    public static void onStartSession(string apiKey, bool initializeInMainThread, bool enableTestAds, bool enableLogging)
    {
        Debug.Log("Flurry: session started");
    }

    public static void logEvent(string eventName, bool isTimed)
    {
        Debug.Log("Flurry: event '" + eventName + "'");
    }
}

public static class Chartboost
{
    public static event Action<string> didCacheInterstitialEvent;
    public static event Action didCacheMoreAppsEvent;
    public static event Action<string> didFailToCacheInterstitialEvent;
    public static event Action didFailToCacheMoreAppsEvent;
    public static event Action<string> didFinishInterstitialEvent;
    public static event Action<string> didFinishMoreAppsEvent;

    /// <summary>
    /// Empty here, and no event above is ever raised, so no interstitial is ever reported cached or
    /// finished as with Chartboost.
    /// </summary>
    public static void init(string appId, string appSignature, string appId2, string appSignature2, bool shouldRequestInterstitialsInFirstSession)
    {
    }

    public static void showInterstitial(string location)
    {
        Debug.Log("Chartboost: interstitial shown");
    }
}

public static class VungleAndroid
{
    internal static bool s_Initialized;

    public static void init(string appId) { s_Initialized = true; }
    /// <summary>
    /// True as soon as init has run; Vungle reports a video only once an ad has been downloaded.
    /// </summary>
    public static bool isVideoAvailable() { return s_Initialized; }
    public static void displayAdvert() { Debug.Log("Vungle: video ad shown"); }
}

// Campaigns can be shown once an instance is active with a gameId.
public class ApplifierImpactMobile : MonoBehaviour
{
    static ApplifierImpactMobile s_Instance;

    public string gameId;

    void Awake()
    {
        s_Instance = this;
    }

    public static bool canShowCampaigns()
    {
        return s_Instance != null && s_Instance.gameObject.activeInHierarchy && !string.IsNullOrEmpty(s_Instance.gameId);
    }

    public static bool canShowImpact() { return canShowCampaigns(); }
    public static void showImpact() { Debug.Log("Applifier: impact shown"); }
}

public class SponsorPayPluginMonoBehaviour : MonoBehaviour
{
    public static readonly SponsorPayPlugin PluginInstance = new SponsorPayPlugin();
}

public class SponsorPayPlugin
{
    public void LaunchOfferWall(string currencyName) { Debug.Log("SponsorPay: offer wall shown"); }
}

internal static class PluginState
{
    internal static void Reset()
    {
        VungleAndroid.s_Initialized = false;
        PlayGameServices.Reset();
        GoogleIAB.Reset();
    }
}
