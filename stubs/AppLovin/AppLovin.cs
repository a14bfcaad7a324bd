// Stand-in for the AppLovin ads SDK (global class AppLovin): interstitials and rewarded videos
// load at once, "play" at once and report their close ("HIDDENINTER"; "REWARDAPPROVEDINFO" then
// "HIDDENREWARDED" for a completed rewarded view) to the listener.
using System;
using UnityEngine;

public static class AppLovin
{
    static string s_sdk_key;
    static bool s_is_inter_loaded;
    static bool s_is_rewarded_loaded;
    static Action<string> s_listener;

    public static void SetSdkKey(string sdk_key)
    {
        s_sdk_key = sdk_key;
    }

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(Action<string> listener)
    {
        s_listener = listener;
    }

    public static void PreloadInterstitial()
    {
        s_is_inter_loaded = s_sdk_key != null;
    }

    public static bool HasPreloadedInterstitial()
    {
        return s_is_inter_loaded;
    }

    public static void ShowInterstitial()
    {
        if (!s_is_inter_loaded) return;
        s_is_inter_loaded = false;
        Debug.Log(string.Format("[AppLovin] interstitial of key {0} played", s_sdk_key));
        Send("HIDDENINTER");
    }

    public static void LoadRewardedInterstitial()
    {
        s_is_rewarded_loaded = s_sdk_key != null;
    }

    public static bool IsIncentInterstitialReady()
    {
        return s_is_rewarded_loaded;
    }

    public static void ShowRewardedInterstitial()
    {
        if (!s_is_rewarded_loaded) return;
        s_is_rewarded_loaded = false;
        Debug.Log(string.Format("[AppLovin] rewarded video of key {0} played", s_sdk_key));
        Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }

    static void Send(string ev)
    {
        if (s_listener != null) s_listener(ev);
    }
}
