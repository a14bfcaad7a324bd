/*
 * Renders one row of the achievement list. SetData stores an AchievementData and redraws the
 * title, reward, progress numbers, clear count and state-dependent objects. The explain image
 * comes from a sprite array for most types, or from mode and img_name for CLEAR_THEME. The row
 * button, wired once in Start, plays a sound and passes the stored data to the action set by
 * SetSelectAction.
 */
using UnityEngine;
using UnityEngine.UI;
using NaBase;
using UnityEngine.Events;

public class ScrollAchievementItem : Custom_Scrollrect_Item {
    public Button m_btn_itme;
    public GameObject m_obj_complete;
    public GameObject m_obj_clear;
    public ImageNumber m_num_clear_count;

    public GameObject m_obj_unlock;
    public GameObject m_obj_lock;
    public ImageNumber m_num_hint;
    public GameObject m_obj_progress;
    public ImageNumber m_num_current;
    public ImageNumber m_num_max;
    public Transform m_trans_slash;
    public Image m_img_title;
    public Image m_img_explain;
    public RectTransform m_rect_explain;
    private AchievementData m_data;
    private UnityAction<AchievementData> m_action_select_data;

    protected override void Awake()
    {
        base.Awake();
        m_num_clear_count.Init();
        m_num_hint.Init();
        m_num_current.Init();
        m_num_max.Init();
    }
    protected override void Start()
    {
        base.Start();
        // Start runs once per component, so a row reused for other data still has a single click
        // listener.
        AddButtonEvent();
    }

    private void AddButtonEvent()
    {
        m_btn_itme.onClick.AddListener(OnClickAchievement);
    }
    private void OnClickAchievement()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        if (m_action_select_data != null) {
            m_action_select_data(m_data);
        }
    }

    public void SetSelectAction(UnityAction<AchievementData> action_select_data)
    {
        m_action_select_data = action_select_data;
    }
    public void SetData(AchievementData data)
    {
        m_data = data;
        SetUI();
    }
    private void SetUI()
    {
        // The title sprite array is indexed by the numeric value of type, so its order must match
        // ACHIEVEMENT_TYPE.
        m_img_title.sprite = MonoSingleTon<TextImageManager>.Instance.m_array_sprite_mission_title[(int)m_data.type];
        m_img_title.SetNativeSize();
        m_num_hint.SetNumber(m_data.reward);
        m_num_current.SetNumber(m_data.current);
        m_num_max.SetNumber(m_data.max);
        m_num_clear_count.SetNumber(m_data.clear_count);
        // State mapping: COMPLETE shows the lock and complete marks, CLEAR shows the clear mark,
        // and ENABLE shows the clear count. The unlock object shows for every state other than
        // COMPLETE.
        m_obj_unlock.SetActive(m_data.state != ACHIEVEMENT_STATE.COMPLETE);
        m_obj_lock.SetActive(m_data.state == ACHIEVEMENT_STATE.COMPLETE);
        m_obj_complete.gameObject.SetActive(m_data.state == ACHIEVEMENT_STATE.COMPLETE);
        m_obj_clear.gameObject.SetActive(m_data.state == ACHIEVEMENT_STATE.CLEAR);
        m_num_clear_count.gameObject.SetActive(m_data.state == ACHIEVEMENT_STATE.ENABLE);
        // CLEAR_THEME rows hide the progress numbers and keep a fixed explain position, so
        // SetTextPosition runs only for the other types.
        m_obj_progress.SetActive(m_data.type != ACHIEVEMENT_TYPE.CLEAR_THEME);

        switch (m_data.type) {
            case ACHIEVEMENT_TYPE.VISIT:
                m_img_explain.sprite = MonoSingleTon<TextImageManager>.Instance.m_array_sprite_mission_explain[(int)m_data.type];
                break;
            case ACHIEVEMENT_TYPE.VIEW_AD:
                m_img_explain.sprite = MonoSingleTon<TextImageManager>.Instance.m_array_sprite_mission_explain[(int)m_data.type];
                break;
            case ACHIEVEMENT_TYPE.GET_STAR:
                m_img_explain.sprite = MonoSingleTon<TextImageManager>.Instance.m_array_sprite_mission_explain[(int)m_data.type];
                break;
            case ACHIEVEMENT_TYPE.CLEAR_THEME:
                switch (m_data.mode) {
                    case MODE_TYPE.CLASSIC:
                        m_img_explain.sprite = MonoSingleTon<TextImageManager>.Instance.GetMissionText_Classic(m_data.img_name);
                        break;
                    case MODE_TYPE.DOUBLE:
                        m_img_explain.sprite = MonoSingleTon<TextImageManager>.Instance.GetMissionText_Double(m_data.img_name);
                        break;
                    case MODE_TYPE.TRICK:
                        m_img_explain.sprite = MonoSingleTon<TextImageManager>.Instance.GetMissionText_Trick(m_data.img_name);
                        break;
                }
                m_rect_explain.localPosition = new Vector3(-50, -35, 0);

                break;

        }
        // SetNativeSize must come before SetTextPosition, because that method reads
        // m_rect_explain.sizeDelta.x.
        m_img_explain.SetNativeSize();
        if (m_data.type != ACHIEVEMENT_TYPE.CLEAR_THEME) {
            SetTextPosition();
        }
    }
    private void SetTextPosition()
    {
        // Example: a current width of 20, a max width of 40 and an explain width of 100 give
        // width_all = 90, so the explain x is -5. With slash_width = 105 and num_Distance = 20,
        // the progress x is -(125)/2 - 50 = -112.5.
        float width_current = m_num_current.GetTotalWidth();
        float width_max = m_num_max.GetTotalWidth();
        float slash_width = m_rect_explain.sizeDelta.x + 5;

        float width_all = 30 + width_current + width_max;
        float num_Distance = width_max - width_current;

        m_rect_explain.localPosition = new Vector3(width_all / 2 - 50, -35, 0);
        m_obj_progress.transform.localPosition = new Vector3(-(slash_width + num_Distance) / 2 - 50, -35, 0);
    }
}
