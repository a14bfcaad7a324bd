/*
 * Runs a black screen fade. Alpha rises from 0 to 1 over fadetime seconds, the fade-in callback
 * runs, and then alpha falls back to 0 before the fade-out callback runs. UIManager's m_fade_type
 * tracks the phase and is reset to NONE before the object deactivates itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FadeInOut : MonoBehaviour {

	public Image img_fade;

	public void ShowFadeInOut (float fadetime, UnityEngine.Events.UnityAction onCompleteFadeIn, UnityEngine.Events.UnityAction onCompleteFadeOut) {
		gameObject.SetActive (true);
		StartCoroutine (PlayFadeInOut(fadetime, onCompleteFadeIn, onCompleteFadeOut));
	}

	IEnumerator PlayFadeInOut (float fadetime, UnityEngine.Events.UnityAction onCompleteFadeIn, UnityEngine.Events.UnityAction onCompleteFadeOut) {

		MonoSingleTon<UIManager>.Instance.m_fade_type = UIManager.FADE_TYPE.FADE_IN;

		// Fade In
		float time = 0;
		while (time < 1) {
			// With fadetime 0.5 at 60 fps, each frame adds about 0.033, so a phase takes about 30
			// frames; alpha can overshoot 1 slightly, and the fade-out starts from that value.
			time += Time.deltaTime / fadetime;
			img_fade.color = new Color (0, 0, 0, time);
			yield return null;
		}

		if (onCompleteFadeIn != null) {
			onCompleteFadeIn ();
		}

		// Fade Out
		MonoSingleTon<UIManager>.Instance.m_fade_type = UIManager.FADE_TYPE.FADE_OUT;
		yield return null;

		while (time > 0) {
			time -= Time.deltaTime / fadetime;
			img_fade.color = new Color (0, 0, 0, time);
			yield return null;
		}

		if (onCompleteFadeOut != null) {
			onCompleteFadeOut ();
		}

		MonoSingleTon<UIManager>.Instance.m_fade_type = UIManager.FADE_TYPE.NONE;

		gameObject.SetActive (false);
	}
}
