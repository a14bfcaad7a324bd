/*
 * Starts the Main scene by collecting garbage, starting background music and opening the title UI,
 * then initializes the game manager one frame later. Each frame it routes the Escape key to the UI
 * manager's Android back handling.
 */
using UnityEngine;

public class Main : MonoBehaviour
{
    // Use this for initialization
    System.Collections.IEnumerator Start()
    {
        System.GC.Collect();
        SoundManager.Instance.PlayBGM();

        MonoSingleTon<UIManager>.Instance.Init();
        MonoSingleTon<UIManager>.Instance.OpenScene(UIManager.SCENE_TYPE.TITLE);

        yield return null;

        MonoSingleTon<GameManager>.Instance.Init();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MonoSingleTon<UIManager>.Instance.AndroidBackKey();
        }
    }
}
