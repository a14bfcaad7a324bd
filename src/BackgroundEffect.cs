/*
 * Places a background element at a random x in [-250, 251] at start and after each tween
 * completion, and first plays the tween after a random 0–10 s delay.
 */
using UnityEngine;
using System.Collections;

public class BackgroundEffect : MonoBehaviour {

	public TweenPosition m_tween_posi;

	private IEnumerator Start () {

		OnCompleteTween ();
		m_tween_posi.m_action_complete = OnCompleteTween;

		yield return new WaitForSeconds (Random.Range (0.0f, 10.0f));

		m_tween_posi.Play ();
	}

	void OnCompleteTween () {
		transform.localPosition = new Vector3 (Random.Range (-250.0f, 251.0f), 0.0f, 0.0f);
	}
}
