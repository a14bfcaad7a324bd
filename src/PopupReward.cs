/*
 * Shows the hint-reward popup. On enable it parks the hint panel offscreen and hidden, picks the
 * number sprite for StaticData.hint_reward_AD, subscribes to language changes and plays the hint
 * sound. The OK button and the hint panel go live only after the open animation completes. Close
 * removes both the language listener and the button listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupReward : PopupBase {
    public Text m_text_top;
    public Text m_text_bottom;
    public Button m_btn_ok;
    public GameObject m_obj_hint;
    public Transform m_trans_hint;
    public Image m_img_light;
    public Image m_img_num;
    public Sprite[] m_sprite_num;

    public override void AndroidBackKey()
    {
        // Back presses are ignored until the open animation has finished, so the popup cannot be
        // closed partway through opening.
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE) {
            return;
        }
        base.AndroidBackKey();
        Close();
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        m_trans_hint.localPosition = new Vector3(700, 0, 0);
        m_img_light.color = new Color(1, 1, 1, 0);
        m_obj_hint.SetActive(false);
        // The sprite array is indexed by the reward amount itself, so m_sprite_num needs at least
        // hint_reward_AD + 1 entries.
        m_img_num.sprite = m_sprite_num[StaticData.hint_reward_AD];

        Singleton<DataManager>.Instance.m_event_change_language.AddListener(SetLanguage);
        SetLanguage();
        SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.HINT_GET);
    }
    public override void Close()
    {
        base.Close();
        Singleton<DataManager>.Instance.m_event_change_language.RemoveListener(SetLanguage);
        RemoveButtonEvent();
    }
    public override void OnCompleteOpenAnimation()
    {
        base.OnCompleteOpenAnimation();
        AddButtonEvent();
        m_obj_hint.SetActive(true);
    }



    private void AddButtonEvent()
    {
        m_btn_ok.onClick.AddListener(OnClickOK);
    }
    private void RemoveButtonEvent()
    {
        m_btn_ok.onClick.RemoveListener(OnClickOK);
    }
    private void OnClickOK()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);
        Close();
    }
    private void SetLanguage()
    {
        m_text_top.text = Singleton<TranslateManager>.Instance.GetLanguageText("In Game_Reward_Sample_1");
        m_text_bottom.text = string.Format("<color=#f4fc1f>{0}</color>", Singleton<TranslateManager>.Instance.GetLanguageText("In Game_Reward_Sample_2"));
    }
}
