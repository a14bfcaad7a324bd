/*
 * Shows the exit confirmation popup. Quit ends the application, cancel closes the popup, and the
 * third button opens StaticData.companyPageURL. While the popup is open, the big banner ad
 * replaces the regular banner: OnEnable swaps them in and OnCompleteCloseAnimation swaps them
 * back. Buttons respond only after the open animation, and labels follow language changes until
 * Close.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupQuit : PopupBase
{
    public Button m_btn_quit;
    public Button m_btn_cancel;
	public Button m_btn_more_game;

    public Text m_text_explain;

	public override void AndroidBackKey()
	{
		if(m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE)
		{
			return;
		}

		base.AndroidBackKey ();
		Close ();
	}

    protected override void OnEnable()
    {
        base.OnEnable();

        // The banner swap lasts for the life of the popup. The regular banner comes back only once
        // the close animation has finished.
        AdManager.Instance.ShowBigBanner();
        AdManager.Instance.HideBanner();

        // 언어 셋팅변경 전파 받기
        DataManager.Instance.m_event_change_language.AddListener(SetLanguage);

        // UI 사용언어 변경
        SetLanguage();
    }
	
	public override void OnCompleteOpenAnimation()
	{
		base.OnCompleteOpenAnimation ();
		
		AddButtonEvent ();
	}

    public override void Close()
    {
		base.Close ();

        // 언어 셋팅변경 전파 제거
        DataManager.Instance.m_event_change_language.RemoveListener(SetLanguage);
		RemoveButtonEvent ();
	}

    /// <summary>
    /// The swap is reversed here rather than in Close, so the big banner stays visible during the
    /// close animation.
    /// </summary>
    public override void OnCompleteCloseAnimation()
    {
        base.OnCompleteCloseAnimation();

        AdManager.Instance.ShowBanner();
        AdManager.Instance.HideBigBanner();
    }

    void AddButtonEvent()
	{
		m_btn_quit.onClick.AddListener(OnClickQuit);
		m_btn_cancel.onClick.AddListener(OnClickCancel);
		m_btn_more_game.onClick.AddListener(OnClickMoreGame);
	}

	void RemoveButtonEvent()
	{
		m_btn_quit.onClick.RemoveListener(OnClickQuit);
		m_btn_cancel.onClick.RemoveListener(OnClickCancel);
		m_btn_more_game.onClick.RemoveListener(OnClickMoreGame);
	}

	/// <summary>
	/// Quit does not close the popup first; the application exit is requested directly.
	/// </summary>
	void OnClickQuit()
	{
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		Application.Quit();
	}

	void OnClickCancel()
	{
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.CANCEL);

		Close ();
	}

	void OnClickMoreGame()
	{		
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		Application.OpenURL (StaticData.companyPageURL);
	}

    // UI에 사용하는 문자열 번역
    void SetLanguage()
    {
        m_text_explain.text = TranslateManager.Instance.GetLanguageText ("Sub_Exit_Sample");
    }
}
