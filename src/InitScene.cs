/*
 * Keeps the screen awake, sets 720x1280 full screen and allows one touch. It waits two frames,
 * then loads Intro.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InitScene : MonoBehaviour
{
	private void Awake()
	{
		Screen.sleepTimeout = -1;

		Screen.SetResolution(720, 1280, true);

		Input.multiTouchEnabled = false;
	}

	private IEnumerator Start()
	{
		yield return null;
		yield return null;

		SceneManager.LoadScene("Intro");
	}
}
