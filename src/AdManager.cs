/*
 * Puts three ad networks behind one singleton that is created the first time it is used. Init
 * builds the AdMob wrapper and persistent Vungle and AppLovin components, and routes their
 * completion events into one result callback set through SetShowResultAction. Banners use AdMob
 * only. Interstitials and rewarded videos walk priority arrays from the game-boost data and play
 * on the first network that reports ready. A stage-clear counter gates interstitials and is reset
 * only when one is actually shown. Banner and interstitial show calls return early while the
 * remove-ads flag is set; rewarded video does not check it.
 */
using UnityEngine;
using UnityEngine.Events;
using GoogleMobileAds.Api;

public class AdManager
{
    static AdManager instance;

    public static AdManager Instance
    {
        get
        {
            // Created on first access, but Init must still run before any other member, because
            // the network fields stay null until then.
            if (instance == null) instance = new AdManager();
            return instance;
        }
    }

    AdmobManager admob;
    AdVungleManager advungle;
    ApplovinManager applovin;
    public bool isNotShowPauseAd { get; set; }
    public int m_interstitial_stage_clear_count { get; set; }

    UnityAction<bool> m_action_show_result;
    

    public void Init()
    {
        admob = new AdmobManager();

        // vungle
        GameObject vungle = new GameObject("Vungle");
        // The Vungle and AppLovin managers are MonoBehaviours, so each gets its own GameObject
        // that is kept across scene loads, letting their callbacks survive the switch from Intro
        // to Main.
        GameObject.DontDestroyOnLoad(vungle);
        advungle = vungle.AddComponent<AdVungleManager>();

        GameObject applovin = new GameObject("ApplovinManager");
        GameObject.DontDestroyOnLoad(applovin);
        this.applovin = applovin.AddComponent<ApplovinManager>();

        admob.Init();
        advungle.Init();
        this.applovin.Init();

        // Both networks report into RewardedResult, which forwards to whatever callback was last
        // set; AdMob is not hooked up here, so its interstitial results never reach that callback.
        this.applovin.SetShowResultAction(RewardedResult);
        advungle.SetShowResultAction(RewardedResult);
    }

    public void Release()
    {
        admob.Release();
    }

    public void ShowBanner()
    {
        if(DataManager.Instance.isRemoveAD)
        {
            return;
        }
        admob.ShowBanner();
    }
    public void HideBanner()
    {
        admob.HideBanner();
    }

    public void ShowBigBanner()
    {
        if(DataManager.Instance.isRemoveAD)
        {
            return;
        }
        admob.ShowBigBanner();
    }
    public void HideBigBanner()
    {
        admob.HideBigBanner();
    }

    public void ShowInterstitial()
    {
        if(DataManager.Instance.isRemoveAD)
        {
            return;
        }

        // Walks the mediation array in priority order and stops at the first network with a loaded
        // ad; for example, an array of VUNGLE then GOOGLE shows AdMob only when Vungle is not
        // ready. An unrecognized entry reports false to the result callback and the loop moves on
        // to the next entry.
        for (int i = 0, imax = DataManager.Instance.gameboost.gameboostData.mediationArray.Length; i < imax; i++)
        {
            
            if(DataManager.Instance.gameboost.gameboostData.mediationArray[i] == GAMEBOOST_AD_TYPE.APPLOVIN)
            {
                if(applovin.IsInterstitialLoaded())
                {
                    applovin.ShowInterstitial();
                    InitInterstitialCondition();
                    break;
                }
            }
            else if (DataManager.Instance.gameboost.gameboostData.mediationArray[i] == GAMEBOOST_AD_TYPE.VUNGLE)
            {
                if(advungle.isReadyShow())
                {
                    advungle.ShowInterstitial();
                    InitInterstitialCondition();
                    break;
                }
            }
            else if (DataManager.Instance.gameboost.gameboostData.mediationArray[i] == GAMEBOOST_AD_TYPE.GOOGLE)
            {
                if(admob.IsInterstitialLoaded())
                {
                    admob.ShowInterstitial();
                    InitInterstitialCondition();
                    break;
                }
            }
            else
            {
                if(m_action_show_result != null)
                {
                    m_action_show_result(false);
                }
            }
        }
        // Set whether or not any network showed an ad, including when none was ready.
        isNotShowPauseAd = true;
    }


    public bool IsShowRewarded()
    {
        bool isShowRewardedVideo = false;
        // Checks only Vungle and AppLovin, regardless of the order or content of the video
        // mediation array.
        if (advungle.isReadyShow() || applovin.isReadyShow())
        {
            isShowRewardedVideo = true;
        }

        return isShowRewardedVideo;
    }

    public void ShowRewarded()
    {
        // Set before the loop, so it is true even when no network is ready.
        isNotShowPauseAd = true;

        // Uses the same first-ready walk as interstitials, over the video array; there is no AdMob
        // branch, so a GOOGLE entry falls to the else branch and reports false.
        for (int i = 0, imax = DataManager.Instance.gameboost.gameboostData.videomediArray.Length; i < imax; i++)
        {
            
            if (DataManager.Instance.gameboost.gameboostData.videomediArray[i] == GAMEBOOST_AD_TYPE.APPLOVIN)
            {
                if(applovin.isReadyShow())
                {
                    applovin.ShowAd();
                    break;
                }
            }
            else if (DataManager.Instance.gameboost.gameboostData.videomediArray[i] == GAMEBOOST_AD_TYPE.VUNGLE)
            {
                if(advungle.isReadyShow())
                {
                    advungle.ShowAd();
                    break;
                }
            }
            else
            {
                if(m_action_show_result != null)
                {
                    m_action_show_result(false);
                }
            }
        }
    }

    /// <summary>
    /// Holds a single listener: a later call replaces the earlier one, and passing null silences
    /// results.
    /// </summary>
    public void SetShowResultAction(UnityAction<bool> action_show_result)
    {
        m_action_show_result = action_show_result;
    }

    void RewardedResult(bool isSuccess)
    {
        if(m_action_show_result != null)
        {
            m_action_show_result(isSuccess);
        }
    }

    public void AddConditionAd_StageClear()
    {
        m_interstitial_stage_clear_count += 1;
    }

    public void CheckShowInterstitial()
    {
        // Example: with adshowplaycount 3, the third stage clear makes this true; if no network is
        // ready the count is not reset, so each later check tries again.
        if (m_interstitial_stage_clear_count >= DataManager.Instance.gameboost.gameboostData.adshowplaycount)
        {
            ShowInterstitial();
        }
    }

    void InitInterstitialCondition()
    {
        m_interstitial_stage_clear_count = 0;
    }
}
