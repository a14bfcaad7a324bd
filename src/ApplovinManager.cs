using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// AppLovin host: keeps one interstitial and one rewarded video loaded and reports whether a
/// rewarded video was watched through the result action.
/// </summary>
public class ApplovinManager : MonoBehaviour
{
    string sdk_key;

    UnityAction<bool> m_action_show_result;

    // Set when the network approves the reward, read when the video is closed.
    bool m_is_reward_approved = false;

    public void SetIds()
    {
        SDKSetting setting = Resources.Load<SDKSetting>("SDK/SDKSetting");
        sdk_key = setting.AppLovin_SDK_Key;
    }

    public void Init()
    {
        SetIds();

        AppLovin.SetSdkKey(sdk_key);
        AppLovin.InitializeSdk();
        AppLovin.SetUnityAdListener(OnAppLovinEventReceived);

        AppLovin.PreloadInterstitial();
        AppLovin.LoadRewardedInterstitial();
    }

    public void SetShowResultAction(UnityAction<bool> action_show_result)
    {
        m_action_show_result = action_show_result;
    }

    public bool IsInterstitialLoaded()
    {
        return AppLovin.HasPreloadedInterstitial();
    }

    public void ShowInterstitial()
    {
        AppLovin.ShowInterstitial();
    }

    public bool isReadyShow()
    {
        return AppLovin.IsIncentInterstitialReady();
    }

    public void ShowAd()
    {
        m_is_reward_approved = false;
        AppLovin.ShowRewardedInterstitial();
    }

    void OnAppLovinEventReceived(string ev)
    {
        switch (ev)
        {
            case "HIDDENINTER":
                // The next interstitial is loaded as soon as one is closed.
                AppLovin.PreloadInterstitial();
                break;
            case "REWARDAPPROVEDINFO":
                m_is_reward_approved = true;
                break;
            case "HIDDENREWARDED":
                AppLovin.LoadRewardedInterstitial();
                if (m_action_show_result != null)
                {
                    m_action_show_result(m_is_reward_approved);
                }
                break;
        }
    }
}
