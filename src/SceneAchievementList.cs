/*
 * Runs the achievement list scene. On enable it takes DataManager's achievement array and serves
 * it to a Custom_Scrollrect through ICustom_Scrollrect. It then scrolls to the index returned by
 * getEnableRewardIndex. It listens for star-count, achievement-change and reward-availability
 * events, and OnDisable removes those listeners. Tapping a cleared row claims its reward and opens
 * the reward popup, while back fades out to the previous scene.
 */
using UnityEngine;
using NaBase;
using UnityEngine.UI;
using UnityEngine.Events;

public class SceneAchievementList : SceneBase, ICustom_Scrollrect {
    public Custom_Scrollrect m_scroll_rect;
    public ScrollAchievementItem m_scroll_item;
    public AchievementData[] m_achieve_data;
    public Button m_btn_back;
    public Transform m_trans_star;
    public ImageNumber m_number_star;
    public GameObject m_obj_enable_reward;

    public override void AndroidBackKey()
    {
        // Back presses are ignored while a fade runs, so a second press cannot start another
        // transition.
        if (MonoSingleTon<UIManager>.Instance.m_fade_type != UIManager.FADE_TYPE.NONE) {
            return;
        }
        base.AndroidBackKey();
        OnClickBack();
    }

    void Awake()
    {
        m_number_star.Init();
    }

    void OnEnable()
    {
        // The array reference is re-read on every enable, and the item-count and GetItem callbacks
        // both index this field.
        m_achieve_data = Singleton<DataManager>.Instance.achievement.m_achievement_datas;
        AddButtonEvent();
        SetScroll();

        Singleton<DataManager>.Instance.m_event_star_count.AddListener(ChangeStarCount);
        Singleton<DataManager>.Instance.achievement.m_event_change_achievement.AddListener(ReloadData);
        Singleton<DataManager>.Instance.achievement.m_event_enable_reward.AddListener(SetEnableAchievementReward);

        SetEnableAchievementReward(Singleton<DataManager>.Instance.achievement.CheckEnableReward());
        ChangeStarCount(Singleton<DataManager>.Instance.m_star_count);
        Singleton<AnalyticsManager>.Instance.SendViewScene(ANALYTICS_SCENE_TYPE.QUEST);
    }
    void OnDisable()
    {
        Singleton<DataManager>.Instance.m_event_star_count.RemoveListener(ChangeStarCount);
        Singleton<DataManager>.Instance.achievement.m_event_change_achievement.RemoveListener(ReloadData);
        Singleton<DataManager>.Instance.achievement.m_event_enable_reward.RemoveListener(SetEnableAchievementReward);

        RemoveButtonEvent();
    }

    private void AddButtonEvent()
    {
        m_btn_back.onClick.AddListener(OnClickBack);
    }
    private void RemoveButtonEvent()
    {
        m_btn_back.onClick.RemoveListener(OnClickBack);
    }

    private void OnClickBack()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.CANCEL);
        MonoSingleTon<UIManager>.Instance.ShowFadeInOut(0.5f, () => { MonoSingleTon<UIManager>.Instance.OpenScene(MonoSingleTon<UIManager>.Instance.m_scene_pre); });
    }

    private void SetScroll()
    {
        // The controller is set before ReloadData so the scroller queries this class. The jump
        // comes after the reload, once the item count is known.
        m_scroll_rect.Set_Controller(this, true);
        ReloadData();
        m_scroll_rect.JumpToDataIndex(Singleton<DataManager>.Instance.achievement.getEnableRewardIndex());
    }
    private void ReloadData()
    {
        m_scroll_rect.ReloadData();
    }
    private void ChangeStarCount(int star_count)
    {
        m_number_star.SetNumber(star_count);
        float width = m_number_star.GetTotalWidth();
        // The star icon shifts left by the number's width; for example, a width of 40 gives x = 70
        // - 40 = 30.
        m_trans_star.localPosition = new Vector3(70 - width, 0, 0);
    }

    private void OnClickAchievement(AchievementData select_data)
    {
        // Only rows in the CLEAR state react. The selection is stored before GetReward so the
        // reward popup can use it.
        if (select_data.state == ACHIEVEMENT_STATE.CLEAR) {
            Singleton<DataManager>.Instance.achievement.SetSelectAchievementData(select_data.index);
            Singleton<DataManager>.Instance.achievement.GetReward(select_data.index);
            MonoSingleTon<UIManager>.Instance.OpenPopup(UIManager.POPUP_TYPE.POPUP_ACHIEVEMENT_REWARD);
        }
    }

    private void SetEnableAchievementReward(bool isEnable)
    {
        m_obj_enable_reward.SetActive(isEnable);
    }

    int ICustom_Scrollrect.Custom_Scrollrect_GetItemCount(Custom_Scrollrect scroller)
    {
        return m_achieve_data.Length;
    }

    float ICustom_Scrollrect.Custom_Scrollrect_GetItemSize(Custom_Scrollrect scroller, int dataIndex)
    {
        // Every row has the same fixed height of 180.
        return 180;
    }

    Custom_Scrollrect_Item ICustom_Scrollrect.GetItem(Custom_Scrollrect scroller, int dataIndex, int cellIndex)
    {
        // The item returned by Add_Item is cast to ScrollAchievementItem. dataIndex picks the data
        // entry, and cellIndex is not used.
        ScrollAchievementItem item = scroller.Add_Item(m_scroll_item) as ScrollAchievementItem;

        item.SetData(m_achieve_data[dataIndex]);
        item.SetSelectAction(OnClickAchievement);
        return item;
    }
}
