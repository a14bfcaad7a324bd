/*
 * Wraps the Vungle plugin as a component that persists across scenes. Init reads the app id from
 * the SDKSetting resource, starts the SDK and subscribes to ad-finished events, which reach the
 * callback set through SetShowResultAction as a completed-view flag. Rewarded and interstitial
 * plays differ only in the first playAd argument, and application pause and resume are passed
 * through to the plugin.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class AdVungleManager : MonoBehaviour
{
    string app_id;

    UnityAction<bool> m_action_show_result;
   

    public void SetIds()
    {
        SDKSetting setting = Resources.Load<SDKSetting>("SDK/SDKSetting");
        app_id = setting.Vungle_Adroid_App_ID;
    }

    public void Init()
    {
        SetIds();

        Vungle.init(app_id, "", "");

        Vungle.onAdFinishedEvent += ShowResult;
    }

    public void SetShowResultAction(UnityAction<bool> action_show_result)
    {
        m_action_show_result = action_show_result;
    }

    public bool isReadyShow()
    {
        return Vungle.isAdvertAvailable();
    }

    public void ShowAd()
    {
        Vungle.playAd(true, "", 6);
    }

    public void ShowInterstitial()
    {
        Vungle.playAd(false, "", 6);
    }

    void ShowResult(AdFinishedEventArgs result)
    {
        if (m_action_show_result != null)
        {
            m_action_show_result(result.IsCompletedView);
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
    }
}
