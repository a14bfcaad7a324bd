/*
 * Shows a hint reward count from uidata drawn with digit sprites, alongside an ImageNumber counter
 * updated from the hint-count event while the popup is open. On each enable the hint group is
 * hidden and placed at its starting offset, then shown once the open animation completes, when the
 * OK button is also wired; Close removes the button and data listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupNoticeHintShop : PopupBase
{
    [SerializeField]
    public Button m_btn_ok = null;

    [SerializeField]
    public Text m_text_contents_top = null;
    [SerializeField]
    public Text m_text_contents_bottom = null;

    [SerializeField]
    public ImageNumber m_num_current_hint = null;

    [SerializeField]
    public GameObject m_obj_hint = null;

    [SerializeField]
    public Transform m_trans_hint = null;

    [SerializeField]
    public Image m_img_light = null;

    [SerializeField]
    public Image[] m_array_img_hint_count = null;

    [SerializeField]
    public Sprite[] m_array_sprite_num = null;
    
    public override void AndroidBackKey()
    {
        if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
            return;

        base.AndroidBackKey();
        Close();
    }

    protected override void Awake()
    {
        base.Awake();

        m_num_current_hint.Init();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        Singleton<DataManager>.Instance.m_event_hint_count.AddListener(SetUIHint);
        Singleton<DataManager>.Instance.m_event_change_language.AddListener(SetLanguage);

        // These starting values, hint group at x = 700 and a fully transparent light, are restored
        // on every enable so each showing starts from the same state.
        m_trans_hint.localPosition = new Vector3(700.0f, 0.0f, 0.0f);
        m_img_light.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        m_obj_hint.SetActive(false);
        SetUI();
        SetLanguage();
    }

    public override void OnCompleteOpenAnimation()
    {
        base.OnCompleteOpenAnimation();

        m_obj_hint.SetActive(true);
        AddButtonEvent();
    }    

    public override void Close()
    {
        base.Close();

        RemoveButtonEvent();

        Singleton<DataManager>.Instance.m_event_hint_count.RemoveListener(SetUIHint);
        Singleton<DataManager>.Instance.m_event_change_language.RemoveListener(SetLanguage);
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

    private void SetUI()
    {
        // The reward count is split into hundreds, tens and ones, e.g. 125 gives 1, 2, 5; the
        // split assumes a count from 0 to 999, since each digit indexes m_array_sprite_num.
        int first = Singleton<DataManager>.Instance.uidata.m_reward_hint_count / 100;
        int second = (Singleton<DataManager>.Instance.uidata.m_reward_hint_count / 10) % 10;
        int third = Singleton<DataManager>.Instance.uidata.m_reward_hint_count % 10;

        // Leading zeros are dropped by filling the images from the left: 125 uses three images, 25
        // uses two with 2 and 5, and 5 or 0 uses only the first.
        if(first != 0)
        {
            m_array_img_hint_count[0].sprite = m_array_sprite_num[first];
            m_array_img_hint_count[1].sprite = m_array_sprite_num[second];
            m_array_img_hint_count[2].sprite = m_array_sprite_num[third];

            m_array_img_hint_count[0].gameObject.SetActive(true);
            m_array_img_hint_count[1].gameObject.SetActive(true);
            m_array_img_hint_count[2].gameObject.SetActive(true);
        }
        else if(first == 0 && second != 0)
        {
            m_array_img_hint_count[0].sprite = m_array_sprite_num[second];
            m_array_img_hint_count[1].sprite = m_array_sprite_num[third];

            m_array_img_hint_count[0].gameObject.SetActive(true);
            m_array_img_hint_count[1].gameObject.SetActive(true);
            m_array_img_hint_count[2].gameObject.SetActive(false);
        }
        else
        {
            m_array_img_hint_count[0].sprite = m_array_sprite_num[third];

            m_array_img_hint_count[0].gameObject.SetActive(true);
            m_array_img_hint_count[1].gameObject.SetActive(false);
            m_array_img_hint_count[2].gameObject.SetActive(false);
        }
    }

    private void SetLanguage()
    {
        m_text_contents_top.text = Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Store_pop up_Sample_1");

        // A reward of exactly 2 hints uses a different bottom text key; every other count uses the
        // store text.
        if (Singleton<DataManager>.Instance.uidata.m_reward_hint_count == 2)
            m_text_contents_bottom.text = string.Format("<color=#f4fc1f>{0}</color>", Singleton<TranslateManager>.Instance.GetLanguageText("In Game_Reward_Sample_2"));
        else
            m_text_contents_bottom.text = string.Format("<color=#f4fc1f>{0}</color>", Singleton<TranslateManager>.Instance.GetLanguageText("Sub_Store_pop up_Sample_2"));
    }

    private void SetUIHint(int hint_count)
    {
        m_num_current_hint.SetNumber(hint_count);
        // The hint-get sound plays on every hint-count event received while the popup is
        // subscribed, not on enable.
        SoundManager.Instance.PlayEffectSound(SoundManager.SOUND_EFFECT_TYPE.HINT_GET);
    }
}
