// Stands in for the engine's device services: Application (data folder, locale, version, OpenURL,
// Quit), Screen, PlayerPrefs (a file in the data folder) and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.Events;

namespace UnityEngine
{
	public static class Application
	{
		static bool s_cancel_quit;

		/// <summary>The folder named by GAME_DATA_PATH, else ./data.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? "data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>From LC_ALL or LANG (ko_KR.UTF-8 gives Korean); English when unknown.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				string locale = Environment.GetEnvironmentVariable("LC_ALL");
				if (string.IsNullOrEmpty(locale)) locale = Environment.GetEnvironmentVariable("LANG") ?? "";
				switch (locale.Length >= 2 ? locale.Substring(0, 2).ToLowerInvariant() : "")
				{
					case "ko": return SystemLanguage.Korean;
					case "es": return SystemLanguage.Spanish;
					case "ru": return SystemLanguage.Russian;
					case "zh": return SystemLanguage.ChineseSimplified;
					case "de": return SystemLanguage.German;
					case "ja": return SystemLanguage.Japanese;
					case "fr": return SystemLanguage.French;
					case "id": return SystemLanguage.Indonesian;
					case "pt": return SystemLanguage.Portuguese;
					default: return SystemLanguage.English;
				}
			}
		}

		public static string version { get { return "1.0.0"; } }

		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

		/// <summary>Writes the prefs and sends OnApplicationQuit; the quit stands unless a receiver cancels it.</summary>
		public static void Quit()
		{
			s_cancel_quit = false;
			PlayerPrefs.Save();
			Engine.Broadcast("OnApplicationQuit");
			Engine.hasQuit = !s_cancel_quit;
		}

		public static void CancelQuit() { s_cancel_quit = true; }
	}

	public static class Screen
	{
		public static int sleepTimeout { get; set; }
		public static float dpi { get { return 320f; } }

		/// <summary>Nothing is drawn, so the resolution has no effect.</summary>
		public static void SetResolution(int width, int height, bool fullscreen) { }
	}

	/// <summary>Kept in prefs.txt under the data folder: one "key<TAB>value" a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;
		static string s_path;

		static Dictionary<string, string> Values
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "prefs.txt");
				if (s_values != null && s_path == path) return s_values;
				s_path = path;
				s_values = new Dictionary<string, string>();
				if (File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) s_values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				return s_values;
			}
		}

		public static int GetInt(string key, int default_value = 0)
		{
			string value;
			return Values.TryGetValue(key, out value) ? int.Parse(value, CultureInfo.InvariantCulture) : default_value;
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values) lines.Add(pair.Key + "\t" + pair.Value);
			File.WriteAllLines(s_path, lines);
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; private set; }
		internal Scene(string name) { this.name = name; }
	}

	public static class SceneManager
	{
		internal static Scene s_active = new Scene("");

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>Loads at the end of the frame: every root not kept by DontDestroyOnLoad is destroyed, then sceneLoaded is raised.</summary>
		public static void LoadScene(string name) { Engine.s_pending_scene = name; }

		public static Scene GetActiveScene() { return s_active; }

		internal static void RaiseLoaded() { if (sceneLoaded != null) sceneLoaded(s_active, LoadSceneMode.Single); }
	}
}
