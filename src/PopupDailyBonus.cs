/*
 * Daily bonus popup driven by DAILY_BONUS_STATE. In OPEN the idle dice shows, and OK moves to
 * PLAY_DICE, which restarts the dice animation. The animation's completion callback moves to
 * END_DICE to show the face, and after 0.5 s RESULT shows the count; a second OK then closes. The
 * hint count is rolled and granted in OnCompleteOpenAnimation, before the dice is thrown, so the
 * animation only reveals a result already stored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PopupDailyBonus : PopupBase {

	public enum DAILY_BONUS_STATE {
		OPEN, 
		PLAY_DICE, 
		END_DICE, 
		RESULT
	}

	public Sprite[] m_array_sprite_num;
	public Sprite[] m_array_sprite_dice;

	public Image m_img_num;
	public GameObject m_obj_reward_back_effect;
	public Animator m_anim_hide_dice;
	public Animator m_anim_updown_dice;
	public GameObject m_obj_dice_default;
	public Image m_img_dice;
	public Image m_img_dice_shadow;
	public DiceAnimation m_dice_anim;

	public Button m_btn_ok;
	public Text m_text_top;

	/// <summary>
	/// Current step; it also gates OK presses and the back key.
	/// </summary>
	private DAILY_BONUS_STATE daily_state;
	/// <summary>
	/// Rolled count from 1 to 6, reused as the index into both sprite arrays.
	/// </summary>
	private int m_get_hint_count;

	public override void AndroidBackKey () {
		// Back only works on the result screen, after the open animation has finished.
		if (daily_state != DAILY_BONUS_STATE.RESULT) {
			return;
		}
		if (m_popup_anim_state != POPUP_ANIMATION_STATE.OPEN_COMPLETE) {
			return;
		}
		base.AndroidBackKey ();
		Close ();
	}

	protected override void OnEnable () {
		base.OnEnable ();
		m_img_dice.transform.localScale = Vector3.one;
		// Set on every enable; the dice keeps only the latest callback.
		m_dice_anim.SetCompleteAction (OnCompleteDiceAnimation);
		ChangeState (DAILY_BONUS_STATE.OPEN);
		Singleton<DataManager>.Instance.m_event_change_language.AddListener (SetLanguage);
		SetLanguage ();
	}

	public override void OnCompleteOpenAnimation() {
		base.OnCompleteOpenAnimation ();
		AddButtonEvent ();
		// Because the reward is granted here and not on OK, it is stored even if the dice is never
		// thrown.
		SetGetHintResult ();
	}

	public override void Close() {
		base.Close ();
		RemoveButtonEvent ();
		Singleton<DataManager>.Instance.m_event_change_language.RemoveListener (SetLanguage);
	}

	void AddButtonEvent () {
		m_btn_ok.onClick.AddListener (OnClickOK);
	}

	void RemoveButtonEvent () {
		m_btn_ok.onClick.RemoveListener (OnClickOK);
	}

	void OnClickOK () {
		SoundManager.Instance.PlayUISound (SoundManager.SOUND_UI_TYPE.OK);
		// OK is acted on only in OPEN and RESULT; during the dice steps the button is hidden.
		switch (daily_state) {
		case DAILY_BONUS_STATE.OPEN:
			ChangeState (DAILY_BONUS_STATE.PLAY_DICE);
			break;
		case DAILY_BONUS_STATE.RESULT:
			Close ();
			break;
		}
	}

	void SetGetHintResult () {
		m_get_hint_count = getHintCount ();

		Singleton<DataManager>.Instance.daily.GetDailyBonus (m_get_hint_count);
	}

	void PlayDice () {
		daily_state = DAILY_BONUS_STATE.PLAY_DICE;
	}

	void OnCompleteDiceAnimation () {
		ChangeState (DAILY_BONUS_STATE.END_DICE);
	}

	void ChangeState (DAILY_BONUS_STATE state) {
		daily_state = state;
		switch (daily_state) {
		case DAILY_BONUS_STATE.OPEN:
			m_anim_updown_dice.enabled = true;
			m_btn_ok.gameObject.SetActive (true);
			m_anim_hide_dice.enabled = false;
			m_obj_reward_back_effect.SetActive (false);
			m_obj_dice_default.SetActive (true);
			m_img_dice.gameObject.SetActive (false);
			m_img_dice_shadow.gameObject.SetActive (true);
			m_text_top.text = Singleton<TranslateManager>.Instance.GetLanguageText ("Daily_Gift_Sample_3");
			m_img_dice.sprite = m_array_sprite_dice [0];
			m_img_dice_shadow.color = Color.white;
			m_img_dice.color = Color.white;
			break;

		case DAILY_BONUS_STATE.PLAY_DICE:
			m_btn_ok.gameObject.SetActive (false);
			SoundManager.Instance.PlayEffectSound (SoundManager.SOUND_EFFECT_TYPE.CAST_DICE);
			m_obj_reward_back_effect.SetActive (false);
			m_img_dice_shadow.gameObject.SetActive (false);
			m_obj_dice_default.SetActive (false);
			m_img_dice.gameObject.SetActive (false);
			m_text_top.text = string.Empty;
			// Switched off and then on so the dice object is freshly activated on each throw.
			m_dice_anim.gameObject.SetActive (false);
			m_dice_anim.gameObject.SetActive (true);
			break;

		case DAILY_BONUS_STATE.END_DICE:
			m_anim_updown_dice.enabled = false;
			m_btn_ok.gameObject.SetActive (false);
			m_obj_reward_back_effect.SetActive (false);
			m_obj_dice_default.SetActive (false);
			m_img_dice_shadow.gameObject.SetActive (true);
			m_img_dice.gameObject.SetActive (true);
			m_dice_anim.gameObject.SetActive (false);
			// Index 0 is the idle face set in OPEN, so faces 1–6 need at least seven sprites.
			m_img_dice.sprite = m_array_sprite_dice [m_get_hint_count];
			StartCoroutine (DelayEndDice ());
			break;

		case DAILY_BONUS_STATE.RESULT:
			m_obj_dice_default.SetActive (false);
			m_btn_ok.gameObject.SetActive (true);
			SoundManager.Instance.PlayEffectSound (SoundManager.SOUND_EFFECT_TYPE.HINT_GET);
			m_anim_hide_dice.enabled = true;
			m_obj_reward_back_effect.SetActive (true);
			m_text_top.text = string.Format (Singleton<TranslateManager>.Instance.GetLanguageText ("Daily_Gift_Sample_2"), m_get_hint_count);
			m_img_num.sprite = m_array_sprite_num [m_get_hint_count];
			break;
		}
	}

	IEnumerator DelayEndDice () {
		// This wait is dropped if the popup is disabled first, since a disabled object's
		// coroutines stop.
		yield return new WaitForSeconds (0.5f);
		ChangeState (DAILY_BONUS_STATE.RESULT);
	}

	void SetLanguage () {
	}

	int getHintCount () {
		// Random.Range with ints excludes the maximum, giving 0–99, so the odds are: 1 at 50%, 2
		// at 30%, 3 at 10%, 4 at 5%, 5 at 3% and 6 at 2%. For example, 93 falls in 90–94 and
		// returns 4.
		int random_num = Random.Range (0, 100);

		if (random_num < 50) {
			return 1;
		} else if (random_num < 80) {
			return 2;
		} else if (random_num < 90) {
			return 3;
		} else if (random_num < 95) {
			return 4;
		} else if (random_num < 98) {
			return 5;
		}
		return 6;
	}
}
