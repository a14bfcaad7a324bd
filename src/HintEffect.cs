using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The hint item: shown at its resting place, it flies to the given position (in this object's
/// space, which lies on the board root), hides, and runs the completion action.
/// </summary>
public class HintEffect : MonoBehaviour
{
	public TweenPosition	m_twp_item;

	Vector3			m_vec_start;
	UnityAction		m_action_complete;

	void Awake()
	{
		m_vec_start = m_twp_item.transform.localPosition;
		m_twp_item.gameObject.SetActive(false);
	}

	public void ShowHintItem(Vector3 position, UnityAction onComplete)
	{
		// A hint still in flight lands at once, so its piece is shown too.
		CompleteItem();

		m_action_complete				= onComplete;
		m_twp_item.m_from				= m_vec_start;
		m_twp_item.m_to					= position;
		m_twp_item.m_action_complete	= CompleteItem;
		m_twp_item.gameObject.SetActive(true);
		m_twp_item.Play();
	}

	void CompleteItem()
	{
		m_twp_item.gameObject.SetActive(false);

		UnityAction action	= m_action_complete;
		m_action_complete	= null;
		if (action != null)
		{
			action();
		}
	}
}
