using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial shown over the classic stages 1-1 and 1-2 (GameManager.CheckTutorial). While it shows,
/// the in-game back key waits; closing it marks the stage's tutorial as seen and removes it.
/// </summary>
public class TutorialClassic : MonoBehaviour
{
	public Button m_btn_close = null;

	//=========================================================

	// PlayerPrefs flag of the stage this tutorial belongs to
	private string m_key_tutorial = null;

	//=========================================================

	void Awake()
	{
		m_key_tutorial = Singleton<DataManager>.Instance.stage.m_select_stage_index == 1 ? "TUTORIAL_CLASSIC_FIRST" : "TUTORIAL_CLASSIC_SECOND";

		// shown on top of the popups
		transform.SetParent(MonoSingleTon<UIManager>.Instance.m_trans_popup_root);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.SetAsLastSibling();

		Singleton<DataManager>.Instance.uidata.m_is_tutorial = true;

		m_btn_close.onClick.AddListener(OnClickClose);
	}

	private void OnClickClose()
	{
		SoundManager.Instance.PlayUISound(SoundManager.SOUND_UI_TYPE.OK);

		PlayerPrefs.SetInt(m_key_tutorial, 1);

		Singleton<DataManager>.Instance.uidata.m_is_tutorial = false;

		Destroy(gameObject);
	}
}
