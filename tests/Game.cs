using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;

// Engine and game state is static: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One player's device: a fresh persistent-data folder, the start (Host.dll) run on it as a child
/// process fed typed lines, and its saves and prefs read and written through the game's own
/// FileInOut/TextCrypt and data classes.
/// </summary>
sealed class Game : IDisposable
{
	static readonly string Bin = AppContext.BaseDirectory;
	public readonly string Dir = Directory.CreateTempSubdirectory("hexblock-").FullName;
	public string Lang = "en_US.UTF-8";

	public const string TapBonus = "tap PopupDailyBonus.m_btn_ok";

	/// <summary>
	/// Boots, types the lines, then ends input (the start quits). Returns what was printed: [0] the
	/// boot, [i] after line i. A line the start can't carry out fails the test unless it starts with '?'.
	/// </summary>
	public string[] Run(params string[] lines)
	{
		var info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		info.ArgumentList.Add(Path.Combine(Bin, "Host.dll"));
		info.Environment["GAME_DATA_PATH"] = Dir;
		info.Environment["GAMEBOOST_URL"] = new Uri(Path.Combine(Bin, "GameBoost", "config.json")).AbsoluteUri;
		info.Environment["LANG"] = Lang;
		info.Environment.Remove("LC_ALL");
		using Process p = Process.Start(info);
		var output = p.StandardOutput.ReadToEndAsync();
		var error = p.StandardError.ReadToEndAsync();
		foreach (string line in lines) p.StandardInput.WriteLine(line.TrimStart('?'));
		p.StandardInput.Close();
		if (!p.WaitForExit(60000)) { p.Kill(true); Assert.Fail("the game did not end:\n" + output.Result); }
		string text = output.Result + error.Result;
		Assert.DoesNotContain("Error:", text);
		Assert.DoesNotContain("Exception", text);
		string[] steps = ("\n" + text).Split("\n> ");
		for (int i = 1; i < steps.Length; i++)
			Assert.True(lines[i - 1].StartsWith('?') || !steps[i].Contains("\ncannot: "), text);
		return steps;
	}

	// ---- prefs (the engine stand-in's prefs.txt: key TAB value a line) and save files

	string PrefsFile => Path.Combine(Dir, "prefs.txt");

	public int Pref(string key)
	{
		foreach (string line in File.ReadAllLines(PrefsFile))
			if (line.StartsWith(key + "\t")) return int.Parse(line.Substring(key.Length + 1));
		return 0;
	}

	public void SetPrefs(params (string key, int value)[] values)
	{
		File.AppendAllLines(PrefsFile, values.Select(v => v.key + "\t" + v.value));
	}

	string SaveFile(string name) => Path.Combine(Dir, "Data", name);

	public T Load<T>(string name) => JsonConvert.DeserializeObject<T>(FileInOut.ReadFile(SaveFile(name), true));

	public void Save(string name, object data) => FileInOut.WriteFile(SaveFile(name), JsonConvert.SerializeObject(data), true);

	/// <summary>Today's daily bonus already taken (and today's missions drawn).</summary>
	public Game BonusTaken(params DailyMissionSaveData[] missions)
	{
		Save("daily.data", new DailySaveData { time = DateTime.Today, time_daily_bonus = DateTime.Today, array_dailys = missions });
		return this;
	}

	/// <summary>A returning player: today's daily bonus taken, the classic tutorials seen.</summary>
	public Game Returning(params (string key, int value)[] prefs)
	{
		BonusTaken();
		SetPrefs(("TUTORIAL_CLASSIC_FIRST", 1), ("TUTORIAL_CLASSIC_SECOND", 1));
		SetPrefs(prefs);
		return this;
	}

	/// <summary>A theme's save with its first `cleared` stages cleared (their 20th-stage bonus taken) and the next open.</summary>
	public void SaveTheme(int mode, int theme, int cleared)
	{
		ThemeSaveData save = new ThemeSaveData(theme) { isOpen = true };
		save.stages = Theme(mode, theme).stages.Select(s => new StageSaveData(s.index)
			{ isOpen = s.index <= cleared + 1, isClear = s.index <= cleared, isHintItem = s.index % 20 == 0 && s.index > cleared }).ToArray();
		Save(string.Format("theme{0}{1:D2}.data", mode, theme), save);
	}

	// ---- the tables, and the drags that solve a stage

	public static TableTheme Theme(int mode, int theme) =>
		JsonConvert.DeserializeObject<TableTheme>(File.ReadAllText(Path.Combine(Bin, "Resources", "Tables", "mode_" + mode, "theme_" + theme + ".json")));

	/// <summary>
	/// Drags every piece with a hint position there, in table order (the game lifts a dragged piece
	/// 150 px above the pointer and centres it on it; placed pieces come first among the GameBlocks).
	/// </summary>
	public static string[] Solve(int mode, int theme, int stage)
	{
		TableStage data = Theme(mode, theme).stages.First(s => s.index == stage);
		TableManager t = TableManager.Instance;
		float gx = t.m_tile_gap_x, gy = t.m_tile_gap_y;
		float root_x = data.isEvenMap ? t.m_even_map_x : t.m_odd_map_x, root_y = data.isEvenMap ? t.m_even_map_y : t.m_odd_map_y;
		List<string> lines = new List<string>();
		for (int k = 0; k < data.blocks.Length; k++)
		{
			TableBlock b = data.blocks[k];
			if (b.hint_posi_x < 0) continue;
			float[] xs = b.tiles.Select(c => gx * c.x).ToArray();
			float[] ys = b.tiles.Select(c => gy * c.y + (c.x % 2 == 0 ? 0 : gy / 2)).ToArray();
			float x = root_x + gx * b.hint_posi_x + (xs.Min() + xs.Max()) / 2;
			float y = root_y + gy * b.hint_posi_y + (b.hint_posi_x % 2 == 0 ? 0 : gy / 2) + (ys.Min() + ys.Max()) / 2 - 150;
			lines.Add(FormattableString.Invariant($"drag GameBlock#{k} {x} {y}"));
		}
		lines.Add("wait 2");
		return lines.ToArray();
	}

	/// <summary>From the title into a stage of the first theme in the mode's list.</summary>
	public static string[] Enter(string mode_button, int stage) =>
		new[] { "tap SceneTitle." + mode_button, "tap ScrollThemeItem#0.m_btn_theme", "tap StageItem#" + (stage - 1) + ".m_btn_stage", "wait 1" };

	public static string[] Lines(params object[] parts) =>
		parts.SelectMany(p => p as string[] ?? new[] { (string)p }).ToArray();

	public void Dispose()
	{
		try { Directory.Delete(Dir, true); } catch (IOException) { }
	}
}
