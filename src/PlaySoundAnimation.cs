/*
 * Plays the theme-clear effect sound each time PlaySound is called.
 */
using UnityEngine;

public class PlaySoundAnimation : MonoBehaviour {

	public void PlaySound () {
		SoundManager.Instance.PlayEffectSound (SoundManager.SOUND_EFFECT_TYPE.THEME_CLEAR);
	}
}
