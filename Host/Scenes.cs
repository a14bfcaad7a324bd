using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part that scene files and animation clips would play: builds each scene's objects
/// when it loads (blank-filling what no scene data holds) and turns clip ends into the game's
/// animation events.
/// </summary>
public static class Scenes
{
	static System.Collections.Generic.List<Component> s_added = new System.Collections.Generic.List<Component>();

	public static void Init()
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
		Engine.onAnimationEnd = OnAnimationEnd;
		Engine.onBlankFilled = OnBlankFilled;
	}

	/// <summary>The scene's objects are made under an inactive root, wired, filled, then woken together.</summary>
	static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		string name = scene.name;
		System.Console.WriteLine("[Scene] " + name + " loaded");
		GameObject root = new GameObject(name);
		root.SetActive(false);
		switch (name)
		{
			case "InitScene":
				Add<InitScene>(root.transform);
				break;

			case "Intro":
				Intro intro = Add<Intro>(root.transform);
				Fill();
				intro.termofUse.gameObject.SetActive(false);
				break;

			case "Main":
				Add<Main>(root.transform);
				UIManager ui = Add<UIManager>(root.transform);
				GameManager game = Add<GameManager>(root.transform);
				Add<TextImageManager>(root.transform);
				game.event_system = Add<EventSystem>(root.transform);
				ui.m_trans_scene_root = Child("SceneRoot", root.transform);
				ui.m_trans_popup_root = Child("PopupRoot", root.transform);
				ui.m_trans_back = Child("PopupBack", ui.m_trans_popup_root);
				ui.m_trans_back.gameObject.SetActive(false);
				ui.scene_in_game = Add<SceneInGame>(ui.m_trans_scene_root);
				ui.scene_in_game.gameObject.SetActive(false);
				Transform board = ui.scene_in_game.transform;
				game.mapmanager = Add<GameMapManager>(board);
				game.blockmanager = Add<GameBlockManager>(board);
				game.inGameUI = Add<InGameUI>(board);
				game.hintEffect = Add<HintEffect>(board);
				break;
		}
		Fill();
		root.SetActive(true);
	}

	static Transform Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.transform;
	}

	static T Add<T>(Transform parent) where T : Component
	{
		T c = Child(typeof(T).Name, parent).gameObject.AddComponent<T>();
		s_added.Add(c);
		return c;
	}

	/// <summary>Blank-fills the components added since the last fill, once each.</summary>
	static void Fill()
	{
		foreach (Component c in s_added) Assets.Fill(c);
		s_added.Clear();
	}

	/// <summary>A dice object carries its roll animation and waits hidden, as its prefab would.</summary>
	static void OnBlankFilled(Component c)
	{
		if (c is DiceAnimation && c.GetComponent<Animator>() == null)
		{
			c.gameObject.AddComponent<Animator>();
			c.gameObject.SetActive(false);
		}
	}

	/// <summary>A popup's "open"/"close" clips end in its animation events; a dice's default clip is the roll.</summary>
	static void OnAnimationEnd(Animator animator, string clip)
	{
		if (clip == "")
		{
			DiceAnimation dice = animator.GetComponent<DiceAnimation>();
			if (dice != null) dice.Complete();
			return;
		}
		for (Transform t = animator.transform; t != null; t = t.parent)
		{
			PopupBase popup = t.GetComponent<PopupBase>();
			if (popup == null) continue;
			if (clip == "open") popup.OnCompleteOpenAnimation();
			else if (clip == "close") popup.OnCompleteCloseAnimation();
			return;
		}
	}
}
