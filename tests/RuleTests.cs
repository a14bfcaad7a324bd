/*
 * Runs the game's rules against data each test builds itself: the shared data singleton, a small
 * board, the store, the stage list rows, the save files and the music option. The constructor
 * points saving at a fresh folder, re-initialises the singleton and installs small mode, theme,
 * achievement and ad tables. Tests then drive the managers and check both the in-memory state and
 * the JSON they wrote, which Load reads back from the folder's Data subfolder. The Theme, Quest,
 * Select and Board helpers keep each test's setup short.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Xunit;
using static MODE_TYPE;

/// <summary>
/// The rules the jobs rest on, run in this process on data built directly: the board's placement
/// and end, stars and opening, achievements, daily missions, the store's grants, the stage list's
/// rows, the save-file text. Each test has its own data folder (the engine stand-in's prefs follow GAME_DATA_PATH).
/// </summary>
public class RuleTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test gets its own empty folder, and
	/// Dispose deletes it and everything in it afterwards.
	/// </summary>
	readonly string m_dir = Directory.CreateTempSubdirectory("hexblock-rule-").FullName;
	/// <summary>
	/// One process-wide instance serves all tests, so the constructor must reset its state and
	/// tables each time rather than rely on what the last test left.
	/// </summary>
	static DataManager D => DataManager.Instance;

	public RuleTests()
	{
		// Set before any Init call so that everything after it reads and writes inside this test's
		// folder.
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", m_dir);
		DataNode.Init(D);
		D.Init();
		D.SetGameType(GAME_TYPE.NORMAL);
		// Only CLASSIC starts open. Its theme 1 is free with 20 stages and theme 2 costs 3 stars
		// with 22 stages. DOUBLE's theme costs 5 stars and TRICK's costs 8.
		D.stage.m_mode_data = new[] {
			new GameModeData(CLASSIC) { isOpen = true, themes = new[] { Theme(CLASSIC, 1, 0, 20), Theme(CLASSIC, 2, 3, 22) } },
			new GameModeData(DOUBLE) { themes = new[] { Theme(DOUBLE, 1, 5, 2) } },
			new GameModeData(TRICK) { themes = new[] { Theme(TRICK, 1, 8, 2) } } };
		// Goals and rewards are visit 3 for 1 hint, view ad 3 for 2, get star 5 for 2, and clear
		// theme 1 for 3. Only the clear-theme quest does not repeat.
		D.achievement.m_achievement_datas = new[] { Quest(1, ACHIEVEMENT_TYPE.VISIT, 3, 1), Quest(2, ACHIEVEMENT_TYPE.VIEW_AD, 3, 2),
			Quest(3, ACHIEVEMENT_TYPE.GET_STAR, 5, 2), Quest(4, ACHIEVEMENT_TYPE.CLEAR_THEME, 1, 3) };
		// A single in-house ad entry, which the stage list needs before it will add an ad row.
		D.gameboost.gameboostData = new GameBoostData { androad = new[] { new GameBoostInHouseData { adlink = "https://www.example.com/", adimgSprite = UnityEngine.Resources.Load<UnityEngine.Sprite>("banner") } } };
	}

	public void Dispose() => Directory.Delete(m_dir, true);

	/// <summary>
	/// A theme with no star cost starts open. Stage indices run from 1 to the stage count and only
	/// stage 1 starts open, so stages[i] holds stage i + 1.
	/// </summary>
	static GameThemeData Theme(MODE_TYPE mode, int index, int open, int stages) => new GameThemeData(mode, index)
	{
		open = open,
		save_data = new ThemeSaveData(index) { isOpen = open == 0, stages = Enumerable.Range(1, stages).Select(i => new StageSaveData(i) { isOpen = i == 1 }).ToArray() }
	};

	static AchievementData Quest(int index, ACHIEVEMENT_TYPE type, int max, int reward)
	{
		AchievementData quest = new AchievementData(new AchievementInfoData { index = index, sort = index });
		// The clear target always equals max, and repeat is true for every type except
		// CLEAR_THEME.
		quest.SetTableData(new AchievementTableData { index = index, type = type, mode = CLASSIC, theme = 1, max = max, clear = max,
			repeat = type != ACHIEVEMENT_TYPE.CLEAR_THEME, reward = reward }, "Very Easy");
		return quest;
	}

	/// <summary>
	/// Stage clearing, daily checks and purchases all act on whatever mode, theme and stage are
	/// selected here.
	/// </summary>
	static void Select(MODE_TYPE mode, int theme, int stage)
	{
		D.stage.SetSelectedMode(mode);
		D.stage.SetSelectedTheme(theme);
		D.stage.SetSelectedStage(stage);
	}

	/// <summary>
	/// Passing true reads the file in the unreadable form that WriteFile produces with true, as the
	/// file test shows, and the text is then parsed as JSON.
	/// </summary>
	T Load<T>(string name) => JsonConvert.DeserializeObject<T>(FileInOut.ReadFile(Path.Combine(m_dir, "Data", name), true));

	// ---- the board

	/// <summary>A 5 x 5 board whose listed cells can be covered.</summary>
	static MapManager Board(bool cleared, params (int x, int y)[] enabled)
	{
		// tiles is indexed [x][y] over 0 to 4 on both axes. Listed cells are ENABLE and every
		// other cell is EMPTY.
		TableStage stage = new TableStage { map = new TableMap { tiles = Enumerable.Range(0, 5).Select(x => Enumerable.Range(0, 5).Select(y =>
			new TableMapTile { x = x, y = y, type = enabled.Contains((x, y)) ? MAP_TILE_TYPE.ENABLE : MAP_TILE_TYPE.EMPTY }).ToArray()).ToArray() } };
		MapManager map = new MapManager();
		map.Init();
		// The saved isClear flag is what lets a cleared stage reload already covered.
		map.SetTableData(stage, new StageSaveData(1) { isClear = cleared });
		return map;
	}

	/// <summary>
	/// Pair is two piece cells side by side in columns 0 and 1, and One is a single cell.
	/// </summary>
	static readonly TableBlockTile[] Pair = { new TableBlockTile { x = 0, y = 0 }, new TableBlockTile { x = 1, y = 0 } };
	static readonly TableBlockTile[] One = { new TableBlockTile { x = 0, y = 0 } };

	[Fact]
	public void Board_PlacesByOddColumnRule_OnlyOnFreeCellsOfTheBoard()
	{
		MapManager map = Board(false, (1, 1), (2, 2), (3, 2), (3, 4));
		// An odd anchor column shifts the piece's odd columns a row down; an even one doesn't.
		Assert.True(map.IsEnablePutBlock(Pair, 1, 1));          // (1,1) (2,2)
		Assert.True(map.IsEnablePutBlock(Pair, 2, 2));          // (2,2) (3,2)
		Assert.False(map.IsEnablePutBlock(Pair, 2, 1));         // (2,1) is not a board cell
		// (0,0) lies on the grid but is EMPTY, so nothing can be placed there.
		Assert.False(map.IsEnablePutBlock(One, 0, 0));
		// Off the board, all or nothing: (3,4) is free but its pair (4,5) is below the board.
		Assert.False(map.IsEnablePutBlock(Pair, 3, 4));
		// Columns -1 and 5 lie just past either edge of the 0 to 4 range.
		Assert.False(map.IsEnablePutBlock(One, -1, 1));
		Assert.False(map.IsEnablePutBlock(One, 5, 1));
		Assert.True(map.IsEnablePutBlock(One, 3, 4));
		// A placed piece takes its cells until it is picked up again.
		map.PutBlockToMap(Pair, 1, 1);
		// (2,2) is now held by the pair placed at (1,1), while (3,2) stays free.
		Assert.False(map.IsEnablePutBlock(One, 2, 2));
		Assert.False(map.IsEnablePutBlock(Pair, 2, 2));
		Assert.True(map.IsEnablePutBlock(One, 3, 2));
		// Picking the pair up frees (1,1) and (2,2) again.
		map.SelectBlockOnTheMap(Pair, 1, 1);
		Assert.True(map.IsEnablePutBlock(Pair, 2, 2));
	}

	[Fact]
	public void Board_EndsWhenEveryCellIsCovered()
	{
		// Two pairs cover these four cells exactly, at (1,1)-(2,2) and (3,2)-(4,3).
		MapManager map = Board(false, (1, 1), (2, 2), (3, 2), (4, 3));
		Assert.False(map.IsEndGame());
		map.PutBlockToMap(Pair, 1, 1);
		Assert.False(map.IsEndGame());
		map.PutBlockToMap(Pair, 3, 2);                          // (3,2) (4,3)
		Assert.True(map.IsEndGame());
		map.SelectBlockOnTheMap(Pair, 3, 2);
		Assert.False(map.IsEndGame());
		map.PutBlockToMap(Pair, 3, 2);
		// Resetting clears every placed piece, so a full board is open again.
		map.ReSetAllBlocks();
		Assert.False(map.IsEndGame());
		// A cleared stage reloads covered with load-clear-data on, but not as a daily game.
		Assert.True(Board(true, (1, 1), (2, 2)).IsEndGame());
		// This changes only this test, because the next constructor sets NORMAL again.
		D.SetGameType(GAME_TYPE.DAILY);
		Assert.False(Board(true, (1, 1), (2, 2)).IsEndGame());
	}

	// ---- stars, opening, rewards

	[Fact]
	public void StageClear_StarOnFirstClearOnly_20thAndThemeRewardsOnce()
	{
		Select(CLASSIC, 1, 1);
		D.stage.ClearStage();
		// The second clear of the same stage adds no further star.
		D.stage.ClearStage();
		Assert.Equal(1, D.m_star_count);
		Assert.Equal(1, D.achievement.getAchievementByType(ACHIEVEMENT_TYPE.GET_STAR).current);
		// stages[1] is stage 2, opened in the saved theme file by clearing stage 1.
		Assert.True(Load<ThemeSaveData>("theme101.data").stages[1].isOpen);
		Assert.Equal(0, D.m_hint_count);
		// Stage 20 is the theme's last and a 20th stage: both bonuses, once.
		Select(CLASSIC, 1, 20);
		D.stage.ClearStage();
		Assert.True(D.uidata.m_is_show_bonus_stage_popup && D.uidata.m_is_show_bonus_theme_popup);
		D.stage.ClearStage();
		// The second clear of stage 20 does not pay again, so the hints equal one 20th-stage
		// reward plus one theme reward.
		Assert.Equal(StaticData.hint_reward_clear_stage_20th + StaticData.hint_reward_clear_theme, D.m_hint_count);
		// One star for stage 1 and one for stage 20.
		Assert.Equal(2, D.m_star_count);
		// Index 3 is the clear-theme quest, whose goal is 1.
		Assert.Equal(ACHIEVEMENT_STATE.CLEAR, D.achievement.m_achievement_datas[3].state);
		ThemeSaveData saved = Load<ThemeSaveData>("theme101.data");
		// stages[19] is stage 20.
		Assert.True(saved.isClear && saved.isGetReward && !saved.stages[19].isHintItem);
	}

	[Fact]
	public void Opening_ModeAndTheme_CostStarsOnlyWhenAffordable()
	{
		// 4 stars are below DOUBLE's cost of 5, so nothing opens and nothing is charged.
		D.SetStarCount(4);
		D.stage.OpenModeByStar(DOUBLE);
		Assert.False(D.stage.GetModeByType(DOUBLE).isOpen);
		D.SetStarCount(7);
		D.stage.OpenModeByStar(DOUBLE);
		// The repeated call on an open mode charges nothing, which leaves 7 - 5 = 2 stars.
		D.stage.OpenModeByStar(DOUBLE);
		Assert.True(D.stage.GetModeByType(DOUBLE).isOpen && D.stage.GetModeByType(DOUBLE).themes[0].save_data.isOpen);
		Assert.Equal(2, D.m_star_count);
		Assert.True(Load<ModeSaveData[]>("mode.data").First(m => m.mode == DOUBLE).isOpen);

		// With 2 stars left, theme 2's cost of 3 is out of reach.
		Assert.False(D.stage.OpenThemeEnable(CLASSIC, 2));      // costs 3
		Assert.False(D.stage.OpenThemeEnable(CLASSIC, 1));      // open already
		D.AddStarCount(1);
		Assert.True(D.stage.OpenThemeEnable(CLASSIC, 2));
		D.stage.OpenThemeByStar(CLASSIC, 2);
		// 3 - 3 = 0 stars.
		Assert.Equal(0, D.m_star_count);
		Assert.False(D.stage.OpenThemeEnable(CLASSIC, 2));
		Assert.True(Load<ThemeSaveData>("theme102.data").isOpen);
	}

	[Fact]
	public void Achievements_ClaimOnlyReachedGoals_RepeatMovesGoal_ThemeOnce()
	{
		AchievementData visit = D.achievement.m_achievement_datas[0], theme = D.achievement.m_achievement_datas[3];
		D.achievement.AddDailyLogin();
		D.achievement.AddDailyLogin();
		// Two visits are below the goal of 3, so claiming grants nothing.
		D.achievement.GetReward(1);
		Assert.Equal((ACHIEVEMENT_STATE.ENABLE, 0), (visit.state, D.m_hint_count));
		D.achievement.AddDailyLogin();
		Assert.True(D.achievement.CheckEnableReward());
		D.achievement.GetReward(1);
		// The claim pays 1 hint, counts one clear and raises the goal from 3 to 6, so the quest is
		// not ready again at current 3.
		Assert.Equal((ACHIEVEMENT_STATE.ENABLE, 3, 6, 1, 1), (visit.state, visit.current, visit.max, visit.clear_count, D.m_hint_count));
		Assert.False(D.achievement.CheckEnableReward());

		Assert.Equal(ACHIEVEMENT_STATE.ACTIVE, theme.state);
		D.achievement.ClearTheme(CLASSIC, 1);
		D.achievement.GetReward(4);
		D.achievement.ClearTheme(CLASSIC, 1);
		D.achievement.GetReward(4);
		// The theme quest pays its 3 hints only once, on top of the 1 from visiting, for 4, and
		// then stays COMPLETE.
		Assert.Equal((ACHIEVEMENT_STATE.COMPLETE, 1, 4), (theme.state, theme.current, D.m_hint_count));
		AchievementSaveData saved = Load<AchievementSaveData[]>("mission.data").First(q => q.index == 4);
		Assert.True(saved.complete && saved.current == 1);
	}

	[Fact]
	public void Daily_ClearsOnlyOpenMissions_OpenCostsStars()
	{
		// EASY costs 0 stars and JUNIOR costs 2, so only EASY starts open. Both target classic
		// theme 1, stage 3, for 2 hints.
		D.daily.m_daily_data = new[] { DAILY_MISSION_TYPE.EASY, DAILY_MISSION_TYPE.JUNIOR }.Select(type =>
			new DailyMissionData(new TableDaily { type = type, open = type == DAILY_MISSION_TYPE.EASY ? 0 : 2, themes = new[] { 101 } })
			{ mode = CLASSIC, theme_index = 1, stage_index = 3, hint_count = 2 }).ToArray();
		DailyMissionData easy = D.daily.m_daily_data[0], junior = D.daily.m_daily_data[1];
		Select(CLASSIC, 1, 3);
		Assert.True(D.daily.CheckClearDaily());
		// An already cleared mission does not clear again, and the closed JUNIOR one is skipped.
		Assert.False(D.daily.CheckClearDaily());
		Assert.True(easy.isClear && !junior.isClear);
		Assert.Equal(2, D.m_hint_count);

		// 1 star is short of JUNIOR's cost of 2.
		D.SetStarCount(1);
		D.daily.OpenDaily(DAILY_MISSION_TYPE.JUNIOR);
		Assert.False(junior.isOpen);
		D.AddStarCount(1);
		D.daily.OpenDaily(DAILY_MISSION_TYPE.JUNIOR);
		Assert.Equal((true, 0), (junior.isOpen, D.m_star_count));
		// The list row's clear marker shows a clear, not an opening.
		ScrollDailyItem row = ((UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("ScrollDailyItem"))).GetComponent<ScrollDailyItem>();
		row.SetData(junior);
		Assert.False(row.m_obj_clear.activeSelf);
		// JUNIOR is open now and the selection is still stage 3, so it clears and adds 2 hints,
		// making 4.
		Assert.True(D.daily.CheckClearDaily());
		row.SetData(junior);
		Assert.True(row.m_obj_clear.activeSelf);
		Assert.Equal(4, D.m_hint_count);
		// array_dailys[1] is JUNIOR.
		Assert.True(Load<DailySaveData>("daily.data").array_dailys[1].isClear);
	}

	// ---- the store

	[Fact]
	public void Store_PaidRowsGrantWhatTheySell_UnpaidGrantsNothing()
	{
		// As Intro: the shipped in-app table, then the store on its products.
		DataNode.Init(TableManager.Instance);
		// The table must be loaded before the store's Init, which sets up the products from it.
		TableManager.Instance.inapp.array_inapp = JsonConvert.DeserializeObject<TableInApp[]>(UnityEngine.Resources.Load<UnityEngine.TextAsset>("Tables/inapp").text);
		InAppManager.Instance.Init();
		TableInApp Row(int index) => TableManager.Instance.inapp.getInappDataByIndex(index);
		int completed = 0;
		// Counts only paid purchases, 3 by the end of the test.
		InAppManager.Instance.SetActionComplete(() => completed++);

		TableInApp pack = Row(1);
		Assert.True(pack.benefit_hint > 0);
		// With no paid purchase allowed, this grants nothing and the completion callback is not
		// called.
		InAppManager.Instance.Purchase(pack.id);
		Assert.Equal((0, 0), (D.m_hint_count, completed));
		// Each paid purchase in this test is preceded by its own call to this.
		UnityEngine.Purchasing.UnityPurchasing.LetNextPurchasePay();
		InAppManager.Instance.Purchase(pack.id);
		Assert.Equal((pack.hint + pack.benefit_hint, 1), (D.m_hint_count, completed));

		Select(TRICK, 1, 1);
		// Row 10 opens the selected mode. Row 11 below opens the selected theme.
		InAppManager.Instance.Purchase(Row(10).id);
		Assert.False(D.stage.GetModeByType(TRICK).isOpen);
		UnityEngine.Purchasing.UnityPurchasing.LetNextPurchasePay();
		InAppManager.Instance.Purchase(Row(10).id);
		Assert.True(D.stage.GetModeByType(TRICK).isOpen);
		Assert.True(Load<ModeSaveData[]>("mode.data").First(m => m.mode == TRICK).isOpen);

		Select(CLASSIC, 2, 1);
		UnityEngine.Purchasing.UnityPurchasing.LetNextPurchasePay();
		InAppManager.Instance.Purchase(Row(11).id);
		Assert.True(D.stage.GetModeByType(CLASSIC).GetThemeByIndex(2).save_data.isOpen);
		Assert.True(Load<ThemeSaveData>("theme102.data").isOpen);
		Assert.Equal(3, completed);
	}

	// ---- the stage list

	[Fact]
	public void StageList_FourStagesARow_AdRowAtThePlayableRow()
	{
		GameThemeData theme = D.stage.GetModeByType(CLASSIC).GetThemeByIndex(2);        // 22 stages
		Select(CLASSIC, 2, 1);
		// The list is captured before it is filled, so the checks rely on SetStageItemData
		// refilling this same list.
		List<StageScrollItemData> rows = D.uidata.m_list_stage_item_datas;
		D.uidata.SetStageItemData();
		// 22 stages at four per row take 6 rows, the last one half full.
		Assert.Equal(7, rows.Count);                           // 6 rows of stages and the ad row
		// Only stage 1 is playable, so the ad comes before its row.
		Assert.True(rows[0].isShowAds && rows[0].inhouseData != null);
		Assert.Equal(new[] { 1, 2, 3, 4 }, rows[1].stage_data.Select(s => s.index));

		// Clears stages 1 to 9 and opens stages 2 to 10, which makes stage 10 the one left to
		// play.
		for (int i = 0; i < 9; i++) theme.save_data.stages[i].isClear = theme.save_data.stages[i + 1].isOpen = true;
		D.uidata.SetStageItemData();
		// The rows are now [1-4], [5-8], the ad, and [9-12].
		Assert.Equal(new[] { false, false, true, false }, rows.Take(4).Select(r => r.isShowAds));
		Assert.Equal(9, rows[3].stage_data[0].index);           // stage 10's row follows the ad

		foreach (StageSaveData stage in theme.save_data.stages) stage.isClear = stage.isOpen = true;
		D.uidata.SetStageItemData();
		Assert.True(rows[5].isShowAds);                         // nothing left to play: before the last row
		// Empty slots in the last row are null.
		Assert.Equal(new int?[] { 21, 22, null, null }, rows[6].stage_data.Select(s => s?.index));

		// The game-boost server unreachable: no house ad, no ad row.
		D.gameboost.gameboostData = new GameBoostData();
		D.uidata.SetStageItemData();
		Assert.Equal(6, rows.Count);
		Assert.DoesNotContain(rows, r => r.isShowAds);
	}

	// ---- save files

	[Fact]
	public void TextCrypt_RoundTripsSaveText()
	{
		// The non-ASCII characters check that multi-byte text survives the round trip.
		string text = JsonConvert.SerializeObject(Theme(CLASSIC, 1, 0, 3).save_data) + " 별 ★";
		string hidden = TextCrypt.AESEncrypt256(text);
		Assert.DoesNotContain("isOpen", hidden);
		Assert.Equal(text, TextCrypt.AESDecrypt256(hidden));
		Assert.Equal(string.Empty, TextCrypt.AESEncrypt256(string.Empty));
		Assert.Equal(string.Empty, TextCrypt.AESDecrypt256(string.Empty));
	}

	[Fact]
	public void FileInOut_WritesAndReadsTextAndBinary()
	{
		// The test does not create the io subfolder before writing into it.
		string dir = m_dir + "/io/";
		FileInOut.WriteFile(dir + "a.txt", "a longer first text");
		// The shorter second write must not leave the tail of the first one behind.
		FileInOut.WriteFile(dir + "a.txt", "short");
		Assert.Equal("short", FileInOut.ReadFile(dir + "a.txt"));
		FileInOut.WriteFile(dir + "b.data", "{\"stars\":3}", true);
		Assert.DoesNotContain("stars", File.ReadAllText(dir + "b.data"));
		Assert.Equal("{\"stars\":3}", FileInOut.ReadFile(dir + "b.data", true));
		// A missing file reads as empty text, and a missing binary file reads as null.
		Assert.Equal(string.Empty, FileInOut.ReadFile(dir + "none.data", true));
		Dictionary<string, int> data = new Dictionary<string, int> { ["stars"] = 3, ["hints"] = 7 };
		FileInOut.WriteBinary(dir + "c.bin", data);
		Assert.Equal(data, FileInOut.ReadBinary<Dictionary<string, int>>(dir + "c.bin"));
		Assert.Null(FileInOut.ReadBinary<Dictionary<string, int>>(dir + "none.bin"));
	}

	// ---- options

	[Fact]
	public void Sound_MusicFollowsBgmOption()
	{
		SoundManager.Instance.PlayBGM();
		UnityEngine.AudioSource music = SoundManager.Instance.GetComponent<UnityEngine.AudioSource>();
		Assert.True(music.isPlaying);
		// Turning the option off stops music that is already playing, and turning it back on
		// restarts it.
		D.SetBGMActive(false);
		Assert.False(music.isPlaying);
		D.SetBGMActive(true);
		Assert.True(music.isPlaying);
	}
}
