/*
 * Shows the options popup, where the player toggles music, sound effects, a load-clear-data
 * setting, the language and GPGSManager login. The settings live outside the popup, in DataManager
 * and GPGSManager. Every click handler changes that state and then calls ChangeState, which
 * redraws the icons, check marks and login label from it. Button listeners are attached only after
 * the open animation finishes and are removed in Close. The language listener runs from OnEnable
 * to Close, so labels follow language changes while the popup is up.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupOption : PopupBase
{

    public Button m_btn_back;
    public Button m_btn_bgm;
    public Button m_btn_sfx;
    public Button m_btn_language;
    public Button m_btn_login;
    public Button m_btn_result;

    public Image m_img_bgm;
    public Image m_img_sfx;

    public Sprite[] m_array_sprite_bgm;
    public Sprite[] m_array_sprite_sfx;

    public GameObject m_obj_check_login;
    public GameObject m_obj_check_save;

    public Text m_text_bgm;
    public Text m_text_sfx;
    public Text m_text_language;
    public Text m_text_login;
    public Text m_text_save;
    public Text m_textVersion;

	/// <summary>
	/// The back key does nothing unless the state is OPEN_COMPLETE, so it cannot cut the open
	/// animation short.
	/// </summary>
	public override void AndroidBackKey()
	{
		if(m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
		{
			return;
		}

		base.AndroidBackKey ();
		Close ();
	}

    /// <summary>
    /// This runs on every activation, so labels and toggles are rebuilt from the current settings
    /// each time the popup is shown.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        // 언어 셋팅변경 전파 받기
        DataManager.Instance.m_event_change_language.AddListener(SetLanguage);

        // UI 사용언어 변경
        SetLanguage();
        ChangeState();
    }
	
	/// <summary>
	/// Buttons are wired only here, so clicks during the open animation do nothing.
	/// </summary>
	public override void OnCompleteOpenAnimation()
	{
		base.OnCompleteOpenAnimation ();
		
		AddButtonEvent ();
	}

	/// <summary>
	/// Close removes both the button listeners and the language listener. The next open can then
	/// add them again without leaving a second copy of each handler.
	/// </summary>
	public override void Close()
    {
		base.Close ();
		
		RemoveButtonEvent ();

        // 언어 셋팅변경 전파 제거
        DataManager.Instance.m_event_change_language.RemoveListener(SetLanguage);
	}

	void AddButtonEvent()
	{
		m_btn_back.onClick.AddListener (OnClickBack);
		
		m_btn_bgm.onClick.AddListener (OnClickBGM);
		m_btn_sfx.onClick.AddListener (OnClickSFX);
		m_btn_language.onClick.AddListener (OnClickLanguage);
		m_btn_login.onClick.AddListener (OnClickLogin);
        m_btn_result.onClick.AddListener (OnClickSaveData);
	}
	
	void RemoveButtonEvent()
	{
		m_btn_back.onClick.RemoveListener (OnClickBack);

        m_btn_bgm.onClick.RemoveListener (OnClickBGM);
        m_btn_sfx.onClick.RemoveListener (OnClickSFX);      
		m_btn_language.onClick.RemoveListener (OnClickLanguage);
        m_btn_login.onClick.RemoveListener (OnClickLogin);
        m_btn_result.onClick.RemoveListener (OnClickSaveData);
    }

	// UI 버튼 이벤트
	void OnClickBack()
	{		
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.CANCEL);

		Close ();
	}

	void OnClickBGM()
	{	
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);

        // Flips the stored BGM flag; ChangeState then reads it back to choose the icon.
        DataManager.Instance.SetBGMActive(!DataManager.Instance.isBGM_ON);
		
		ChangeState ();
	}
	
	void OnClickSFX()
	{		
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);
        
		DataManager.Instance.SetSFXActive(!DataManager.Instance.isSFX_ON);

		ChangeState ();
	}

	void OnClickLanguage()
	{		
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);

		// ChangeState redraws only the toggles and the login label. The other labels are rewritten
		// by SetLanguage whenever m_event_change_language fires.
		DataManager.Instance.ChangeLanguage ();

		ChangeState ();
	}
	
	void OnClickLogin()
	{		
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);

		// Acts as a toggle: when logged in, it logs out; otherwise it registers
		// CallBackLoginAction and starts login. The ChangeState below shows the state at this
		// moment, and the callback redraws again when login reports back.
		if(GPGSManager.Instance.IsLogin ())
		{
			GPGSManager.Instance.Logout();
		}
		else
		{	
			GPGSManager.Instance.SetLoginAction(CallBackLoginAction);
			GPGSManager.Instance.Login ();
		}

		ChangeState ();	
	}

	/// <summary>
	/// isSuccess is not read; the UI is redrawn from GPGSManager.IsLogin() either way.
	/// </summary>
	void CallBackLoginAction(bool isSuccess)
	{
		ChangeState();
	}

    void OnClickSaveData()
    {
        SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

        // Toggles DataManager.isLoadClearData, which ChangeState shows through m_obj_check_save.
        DataManager.Instance.SetLoadClearDataActive(!DataManager.Instance.isLoadClearData);

        ChangeState();
    }
	void ChangeState()
	{
		// Each sprite array is indexed by its flag, 1 for on and 0 for off, so both arrays need at
		// least two entries. For example, music on shows m_array_sprite_bgm[1].
		m_img_bgm.sprite = m_array_sprite_bgm [DataManager.Instance.isBGM_ON ? 1 : 0];
		m_img_sfx.sprite = m_array_sprite_sfx [DataManager.Instance.isSFX_ON ? 1 : 0];

		m_obj_check_save.SetActive (DataManager.Instance.isLoadClearData);
        m_obj_check_login.SetActive (GPGSManager.Instance.IsLogin ());

		ChangeLoginText ();
	}

	/// <summary>
	/// ChangeState and SetLanguage both call this, so the login label tracks both the login state
	/// and the current language.
	/// </summary>
	void ChangeLoginText()
	{
		if(GPGSManager.Instance.IsLogin ())
		{
			m_text_login.text = TranslateManager.Instance.GetLanguageText("Sub_Option_Sample_4");
		}
		else
		{
			m_text_login.text = TranslateManager.Instance.GetLanguageText("Sub_Option_Sample_5");
		}
	}

	// UI에 사용하는 문자열 번역
	void SetLanguage()
	{
		m_text_sfx.text = TranslateManager.Instance.GetLanguageText ("Sub_Option_Sample_1");
        m_text_bgm.text = TranslateManager.Instance.GetLanguageText("Sub_Option_Sample_2");
        m_text_language.text = TranslateManager.Instance.GetLanguageText("Sub_Option_Sample_3");
        m_text_save.text = TranslateManager.Instance.GetLanguageText("Sub_Option_Sample_6");
        // The version label is not translated; it is built from Application.version.
        m_textVersion.text = string.Format("Android ver {0}", Application.version);
        ChangeLoginText();
    }
}
