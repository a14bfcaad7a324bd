/*
 * Base popup lifecycle: enabling fires the open trigger, and Close fires the close trigger. The
 * two completion callbacks advance m_popup_anim_state, and the close completion hands the popup
 * back through UIManager.EndClose. Subclasses read the state to gate input.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour {

	public enum POPUP_ANIMATION_STATE {
		NONE,
		OPEN_ANIMATION,
		OPEN_COMPLETE,
		CLOSE_ANIMATION,
		CLOSE_COMPLETE,
	}

	public Animator m_anim_popup;

	protected POPUP_ANIMATION_STATE m_popup_anim_state;

	protected virtual void Awake () {
		// Falls back to an Animator on the same object when none is assigned.
		if (m_anim_popup == null) {
			m_anim_popup = GetComponent<Animator> ();
		}
	}

	protected virtual void OnEnable () {
		m_popup_anim_state = POPUP_ANIMATION_STATE.OPEN_ANIMATION;
		m_anim_popup.SetTrigger ("open");
	}

	public virtual void Close () {
		m_popup_anim_state = POPUP_ANIMATION_STATE.CLOSE_ANIMATION;
		m_anim_popup.SetTrigger ("close");
	}

	public virtual void AndroidBackKey () {
	}
		
	public virtual void OnCompleteOpenAnimation () {
		m_popup_anim_state = POPUP_ANIMATION_STATE.OPEN_COMPLETE;
	}

	public virtual void OnCompleteCloseAnimation () {
		m_popup_anim_state = POPUP_ANIMATION_STATE.CLOSE_COMPLETE;
		MonoSingleTon<UIManager>.Instance.EndClose (this);
	}
}
