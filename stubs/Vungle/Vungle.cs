// Stand-in for the Vungle ads SDK (global class Vungle): an ad is always available, "plays" at
// once and reports a completed view through onAdFinishedEvent.
using System;
using UnityEngine;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    static string s_app_id;

    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string android_app_id, string ios_app_id, string windows_app_id)
    {
        s_app_id = android_app_id;
    }

    public static bool isAdvertAvailable()
    {
        return s_app_id != null;
    }

    public static void playAd(bool incentivized, string user, int orientation)
    {
        Debug.Log(string.Format("[Vungle] {0} ad of app {1} played", incentivized ? "rewarded" : "interstitial", s_app_id));
        if (onAdFinishedEvent != null) onAdFinishedEvent(new AdFinishedEventArgs { IsCompletedView = true });
    }

    public static void onPause()
    {
    }

    public static void onResume()
    {
    }
}
