/*
 * Gives game code one singleton entry point for analytics events, passing most of them straight to
 * the Firebase analytics manager. Init, Release, OnPause and SendPurchase have empty bodies. Two
 * calls add logic before forwarding: SendUseHint drops zero counts, and SendQuitScene picks what
 * to report from the UI state.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class AnalyticsManager : Singleton<AnalyticsManager>
{
    /// <summary>
    /// Each member has an explicit integer value, so reordering the list does not change any
    /// member's number.
    /// </summary>
    public enum GET_HINT_PLACE
    {
        DAILY_LOGIN = 0,
        DAILY_MISSION = 1,
        SHOW_AD_SHOP = 2,
        SHOW_AD_INGAME = 3,
        CLEAR_STAGE_20TH = 4,
        CLEAR_THEME = 5,
        INAPP = 6,
        MISSION_LOGIN = 7,
        MISSION_SHOW_ADS = 8,
        MISSION_GET_STAR = 9,
        MISSION_CLEAR_THEME = 10,
    }

    public void Init()
    {
    }

    public void Release()
    {
    }

    public void OnPause(bool isPause)
    {
    }

    public void SendStartStage()
    {
        FirebaseAnayliticsManager.Instance.SendStartStage();
    }

    public void SendClearStage()
    {
        FirebaseAnayliticsManager.Instance.SendClearStage();
    }

    public void SendClearTime(int time)
    {
        FirebaseAnayliticsManager.Instance.SendClearTime(time);
    }
    public void SendUseHint(int hint_count)
    {
        // A zero count sends nothing; any other value, including a negative one, is forwarded.
        if (hint_count == 0) return;
        FirebaseAnayliticsManager.Instance.SendUseHint(hint_count);
    }

    public void SendGetHint(GET_HINT_PLACE hint_place, int count)
    {
        FirebaseAnayliticsManager.Instance.SendGetHint(hint_place, count);
    }

    public void SendPurchase(Product product)
    {
    }

    public void SendQuestTheme(MODE_TYPE mode, int theme_index)
    {
        FirebaseAnayliticsManager.Instance.SendQuestTheme(mode, theme_index);
    }

    public void SendQuestStar(int count)
    {
        FirebaseAnayliticsManager.Instance.SendQuestStar(count);
    }

    public void SendUseStar(MODE_TYPE mode, int theme_index)
    {
        FirebaseAnayliticsManager.Instance.SendUseStar(mode, theme_index);
    }

    public void SendViewScene(ANALYTICS_SCENE_TYPE scene)
    {
        FirebaseAnayliticsManager.Instance.SendViewScene(scene);
    }

    public void SendQuitScene(bool isnormal)
    {
        // A normal quit is reported on its own. Otherwise the report carries true when the shop
        // popup is open, or the current scene type when it is not; the shop check takes priority.
        if (isnormal)
        {
            FirebaseAnayliticsManager.Instance.SendQuitScene(isnormal);
            return;
        }

        if (MonoSingleTon<UIManager>.Instance.isOpenPopup(typeof(PopupShop)))
        {
            FirebaseAnayliticsManager.Instance.SendQuitScene(isnormal, true);
        }
        else
        {
            FirebaseAnayliticsManager.Instance.SendQuitScene(isnormal, MonoSingleTon<UIManager>.Instance.m_scene_current);
        }
    }
}
