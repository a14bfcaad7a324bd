/*
 * Holds one completion callback; Complete runs it, if one is set, and then deactivates the dice
 * object.
 */
using UnityEngine;

public class DiceAnimation : MonoBehaviour {

	UnityEngine.Events.UnityAction m_action_complete;

	public void SetCompleteAction (UnityEngine.Events.UnityAction action_complete) {
		m_action_complete = action_complete;
	}

	public void Complete () {
		if (m_action_complete != null) {
			m_action_complete ();
		}
		gameObject.SetActive (false);
	}
}
