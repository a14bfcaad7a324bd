/*
 * Drives each job of the game end to end through the Game harness. A test builds a Game, may seed
 * preferences (Returning, BonusTaken) or save files (SaveTheme, Save), runs a script of taps,
 * drags, waits and key presses, and then checks the printed output and the stored preferences and
 * files. Run puts the boot's print in o[0], so command k of a script shows in o[k], and a command
 * the harness refuses prints a "cannot:" line. Lines flattens strings and command arrays into one
 * script, and a later Run on the same Game boots the device again over the same storage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Game;

/// <summary>
/// One test a job, played through the start as a player would (o[i] is what line i printed), each
/// on a device of its own.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Reads mission.data back as stored and picks the achievement with the given index; First
	/// throws if that index is absent, which fails the test.
	/// </summary>
	static AchievementSaveData Quest(Game g, int index) => g.Load<AchievementSaveData[]>("mission.data").First(q => q.index == index);

	[Fact]
	public void Boot_ReachesTitle_BackOpensQuit()
	{
		using Game g = new Game();
		// With o[0] the boot, the two bonus taps are o[1] and o[2], the first back opens PopupQuit
		// in o[3], cancel closes it in o[4], and the second back and the quit tap fill o[5] and
		// o[6].
		string[] o = g.Run(TapBonus, TapBonus, "back", "tap PopupQuit.m_btn_cancel", "back", "tap PopupQuit.m_btn_quit", "wait 1");
		Assert.Contains("scene: Main / TITLE\npopups: PopupDailyBonus", o[0]);
		Assert.Contains("[Ads] banner admob-banner (320x50, Bottom) shown", o[0]);
		Assert.Contains("SceneTitle/m_num_classic_theme_max: 3", o[0]);
		Assert.Contains("popups: PopupQuit", o[3]);
		Assert.Contains("popups: none", o[4]);
		Assert.Equal(7, o.Length);      // the quit ends the game: "wait 1" is never read
		// Reaching the title with no agreement taps still leaves this preference at 1.
		Assert.Equal(1, g.Pref("KEY_CHECK_TERM_USE"));
	}

	[Fact]
	public void Terms_KoreanDeviceBootsOnlyAfterBothAgreements()
	{
		using Game g = new Game { Lang = "ko_KR.UTF-8" };
		// The wait lets the intro bring up the terms popup (o[1]); it stays up after the first
		// agreement (o[2]), and only the second agreement reaches the title in o[3].
		string[] o = g.Run("wait 3", "tap PopupTermsofUse.m_btnTermUse", "tap PopupTermsofUse.m_btnPrivacy");
		Assert.Contains("scene: Intro\npopups: PopupTermsofUse", o[1]);
		Assert.Contains("scene: Intro\npopups: PopupTermsofUse", o[2]);
		Assert.Contains("scene: Main / TITLE", o[3]);
		Assert.Equal(1, g.Pref("KEY_CHECK_TERM_USE"));
		// A second boot of the same device goes straight to the title, so the agreement was
		// stored.
		Assert.Contains("scene: Main / TITLE", g.Run()[0]);
	}

	[Fact]
	public void Unlock_ModeThemeAndStage_ByStars_StoreAnswersUnpaid()
	{
		using Game g = new Game().Returning(("KEY_GET_STAR_COUNT", 10));
		string[] o = g.Run("tap SceneTitle.btn_double", "tap PopupNotice.m_btn_yes", "tap PopupNotice.m_btn_ok",
			"tap SceneTitle.btn_trick", "tap PopupNotice.m_btn_unlock",
			"tap SceneTitle.btn_classic", "tap ScrollThemeItem#1.m_btn_theme", "tap PopupNoticeTheme.m_btn_yes", "tap PopupNoticeTheme.m_btn_ok",
			"tap ScrollThemeItem#2.m_btn_theme", "tap PopupNoticeTheme.m_btn_unlock",
			"tap ScrollThemeItem#0.m_btn_theme", "?tap StageItem#1.m_btn_stage",
			"tap SceneStageList.m_btn_back", "tap SceneThemeList.btn_back", "tap SceneTitle.btn_double", "tap ScrollThemeItem#1.m_btn_theme", "tap PopupNoticeTheme.m_btn_unlock");
		Assert.Contains("5 stars used", o[2]);
		Assert.Contains("You need <color=#78FD56FF>3</color> more stars", o[4]);
		Assert.Contains("[Store] purchase hb_mode_trick: declined (unpaid)", o[5]);
		Assert.Contains("popups: none", o[5]);
		Assert.Contains("scene: Main / THEME_LIST", o[6]);
		Assert.Contains("popups: PopupNoticeTheme", o[8]);
		Assert.Contains("popups: PopupNoticeTheme", o[10]);
		Assert.Contains("You need <color=#78FD56FF>6</color> more stars", o[10]);
		Assert.Contains("scene: Main / STAGE_LIST", o[12]);
		// StageItem#1 is the second stage of the theme opened by item #0, still closed; the
		// ?-prefixed command 13 prints the refusal.
		Assert.Contains("cannot: button StageItem#1.m_btn_stage is inactive or disabled", o[13]);
		// Commands 16 to 18 pick DOUBLE's theme item #1, whose unlock reaches the store as
		// hb_theme_double_5.
		Assert.Contains("[Store] purchase hb_theme_double_5: declined (unpaid)", o[18]);
		Assert.Equal(2, g.Pref("KEY_GET_STAR_COUNT"));
		ModeSaveData[] modes = g.Load<ModeSaveData[]>("mode.data");
		Assert.True(modes.First(m => m.mode == MODE_TYPE.DOUBLE).isOpen);
		Assert.False(modes.First(m => m.mode == MODE_TYPE.TRICK).isOpen);
		// Classic theme items #1 and #2 are saved as theme102 and theme103.
		Assert.True(g.Load<ThemeSaveData>("theme102.data").isOpen);
		Assert.False(g.Load<ThemeSaveData>("theme103.data").isOpen);
		Assert.False(g.Load<ThemeSaveData>("theme205.data").isOpen);
	}

	[Fact]
	public void StageClear_GivesStarOnFirstClear_OpensNextStage_AndSaves()
	{
		using Game g = new Game().Returning(("KEY_GET_LOAD_CLEAR_DATA", 0));
		// Enter fills commands 1 to 4 (o[4] is the board) and the drag is 5; the inline indices
		// give the rest: restart 9, wait 10, next 14, wait 15.
		string[] o = g.Run(Lines(Enter("btn_classic", 1),
			"drag GameBlock#1 150 410",         // onto an empty cell: back to wait
			Solve(1, 1, 1),                     // 6..8
			"tap PopupResultClearStage.m_btn_restart", "wait 1",
			Solve(1, 1, 1),                     // 11..13
			"tap PopupResultClearStage.m_btn_next", "wait 1"));
		Assert.Contains("scene: Main / INGAME", o[4]);
		Assert.Contains("GameBlock#1 at (444.0, 348.0)", o[5]);
		Assert.Contains("popups: PopupResultClearStage", o[8]);
		Assert.Contains("m_text_stage: 1", o[8]);
		Assert.Contains("popups: PopupResultClearStage", o[13]);
		// The two outputs are joined, so the check holds whether stage 2's start prints on the
		// next tap (14) or on the wait after it (15).
		Assert.Contains("start_stage {mode=CLASSIC, theme=1, stage=2}", o[14] + o[15]);
		// Two clears of stage 1 give one star, so only the first clear pays.
		Assert.Equal(1, g.Pref("KEY_GET_STAR_COUNT"));
		ThemeSaveData save = g.Load<ThemeSaveData>("theme101.data");
		// Stage 1 is cleared, stage 2 is opened but not cleared, and stage 3 is still closed.
		Assert.True(save.stages[0].isClear && save.stages[1].isOpen && !save.stages[1].isClear && !save.stages[2].isOpen);
	}

	[Fact]
	public void Play_ResetHintAndPause()
	{
		using Game g = new Game().Returning(("KEY_GET_HINT_COUNT", 1));
		// Trace: Enter 1..4, drag 5, reset 6, hint taps 7 and 8, shop back 9, back 10, pause yes
		// 11, pause and resume 12 and 13, key back 14, pause no 15, wait 16.
		string[] o = g.Run(Lines(Enter("btn_classic", 1), "drag GameBlock#0 402 602", "tap InGameUI.m_btn_reset",
			"tap InGameUI.m_btn_hint", "tap InGameUI.m_btn_hint", "tap PopupShop.m_btn_back",
			"tap InGameUI.m_btn_back", "tap PopupPause.m_btn_yes", "pause", "resume", "back", "tap PopupPause.m_btn_no", "wait 1"));
		// Dropped at (402, 602), the piece is reported at (402.0, 704.0); after the reset in o[6]
		// it is no longer there.
		Assert.Contains("GameBlock#0 at (402.0, 704.0)", o[5]);
		Assert.DoesNotContain("(402.0, 704.0)", o[6]);
		Assert.Contains("GameBlock#2 at", o[7]);               // the hint's copy of the piece...
		Assert.Contains("at (402.0, 704.0)", o[7]);            // ...where it belongs
		Assert.Contains("InGameUI/m_num_hint_count: 0", o[7]);
		Assert.Contains("popups: PopupShop", o[8]);            // no hints left: the shop
		Assert.Contains("popups: PopupPause", o[10]);
		// Pausing's m_btn_yes returns to play with no popup, while m_btn_no (15) leads to the
		// stage list in o[16].
		Assert.Contains("scene: Main / INGAME\npopups: none", o[11]);
		Assert.Contains("scene: Main / INGAME", o[13]);
		Assert.Contains("popups: PopupPause", o[14]);
		Assert.Contains("scene: Main / STAGE_LIST", o[16]);
		// The one seeded hint went to the first hint tap.
		Assert.Equal(0, g.Pref("KEY_GET_HINT_COUNT"));
	}

	[Fact]
	public void Rewards_20thStageHintAndThemeClear()
	{
		using Game g = new Game().Returning(("KEY_GET_STAR_COUNT", 19));
		g.SaveTheme(1, 1, 19);
		string[] o = g.Run(Lines(Enter("btn_classic", 20), Solve(1, 1, 20),
			"tap PopupResultClearHintStage.m_btm_ok", "wait 1", "tap PopupResultClearTheme.m_btm_ok", "wait 1"));
		// Enter is 4 commands and Solve k more, so o[n] is the last solving step; the hint popup's
		// ok and wait are n+1 and n+2, and the theme popup's ok and wait are n+3 and n+4.
		int n = Solve(1, 1, 20).Length + 4;
		Assert.Contains("popups: PopupResultClearHintStage", o[n]);
		Assert.Contains("popups: PopupResultClearTheme", o[n + 2]);
		Assert.Contains("scene: Main / THEME_LIST\npopups: none", o[n + 4]);
		// The 19 seeded stars plus the star for the stage 20 clear.
		Assert.Equal(20, g.Pref("KEY_GET_STAR_COUNT"));
		Assert.Equal(StaticData.hint_reward_clear_stage_20th + StaticData.hint_reward_clear_theme, g.Pref("KEY_GET_HINT_COUNT"));
		ThemeSaveData theme = g.Load<ThemeSaveData>("theme101.data");
		// The 20th stage is index 19; its isHintItem flag is false once the reward is given.
		Assert.True(theme.isClear && theme.isGetReward && !theme.stages[19].isHintItem);
		Assert.Equal(1, Quest(g, 4).current);
	}

	[Fact]
	public void Daily_OpenByStars_PlayAndReward_ThenNewDayRotation()
	{
		using Game g = new Game().Returning(("KEY_GET_STAR_COUNT", 2));
		// EASY starts open and JUNIOR closed; JUNIOR (theme 1, stage 3, 2 hints) is
		// ScrollDailyItem#1 and is opened with the 2 seeded stars.
		g.BonusTaken(new DailyMissionSaveData { type = DAILY_MISSION_TYPE.EASY, isOpen = true, mode = MODE_TYPE.CLASSIC, theme_index = 1, stage_index = 5, hint_count = 1 },
			new DailyMissionSaveData { type = DAILY_MISSION_TYPE.JUNIOR, mode = MODE_TYPE.CLASSIC, theme_index = 1, stage_index = 3, hint_count = 2 });
		string[] o = g.Run(Lines("tap SceneTitle.btn_daily", "tap ScrollDailyItem#1.m_btn_daily", "tap PopupNoticeDaily.m_btn_yes", "tap PopupNoticeDaily.m_btn_ok",
			"tap ScrollDailyItem#1.m_btn_daily", "wait 1", Solve(1, 1, 3), "tap PopupClearDaily.m_btm_ok", "wait 1", "tap ScrollDailyItem#1.m_btn_daily"));
		Assert.Contains("scene: Main / DAILY_LIST", o[1]);
		Assert.Contains("popups: PopupNoticeDaily", o[2]);
		Assert.Contains("popups: PopupNoticeDaily", o[3]);
		Assert.Contains("scene: Main / INGAME", o[6]);
		// Indices count from the end because Solve's length sits mid-script: the last solving
		// step, then ok, then the wait back to the list, then the re-tap.
		Assert.Contains("popups: PopupClearDaily", o[o.Length - 4]);
		Assert.Contains("scene: Main / DAILY_LIST\npopups: none", o[o.Length - 2]);
		Assert.Contains("popups: PopupNoticeDaily", o[o.Length - 1]);     // already cleared today
		// Opening JUNIOR used both stars, and its clear leaves the hint count at JUNIOR's
		// hint_count of 2.
		Assert.Equal(0, g.Pref("KEY_GET_STAR_COUNT"));
		Assert.Equal(2, g.Pref("KEY_GET_HINT_COUNT"));
		DailySaveData daily = g.Load<DailySaveData>("daily.data");
		DailyMissionSaveData junior = daily.array_dailys.First(d => d.type == DAILY_MISSION_TYPE.JUNIOR);
		Assert.True(junior.isOpen && junior.isClear && junior.isGetReward);

		// Backdating the save by a day and booting again makes the day roll over.
		daily.time = DateTime.Today.AddDays(-1);
		g.Save("daily.data", daily);
		g.Run();
		daily = g.Load<DailySaveData>("daily.data");
		junior = daily.array_dailys.First(d => d.type == DAILY_MISSION_TYPE.JUNIOR);
		Assert.Equal(DateTime.Today, daily.time);
		// JUNIOR stays open, but its clear and reward flags reset and it gets a new hint count
		// from 1 to 3.
		Assert.True(junior.isOpen && !junior.isClear && !junior.isGetReward);
		Assert.InRange(junior.hint_count, 1, 3);
		Assert.All(daily.array_dailys, d => Assert.Equal((MODE_TYPE.CLASSIC, 1), (d.mode, d.theme_index)));   // the only open theme
	}

	[Fact]
	public void DailyBonus_RollsHintsOncePerDay()
	{
		using Game g = new Game();
		// The first bonus tap shows the roll in o[1], and the second closes the popup (o[2]).
		string[] o = g.Run(TapBonus, TapBonus);
		int hints = int.Parse(Regex.Match(o[1], @"You got (\d+) hints!").Groups[1].Value);
		Assert.InRange(hints, 1, 6);
		Assert.Contains("popups: none", o[2]);
		Assert.Equal(hints, g.Pref("KEY_GET_HINT_COUNT"));
		Assert.Equal(1, Quest(g, 1).current);
		Assert.Equal(DateTime.Today, g.Load<DailySaveData>("daily.data").time_daily_bonus);
		// A later boot on the same day shows no bonus popup.
		Assert.DoesNotContain("PopupDailyBonus", string.Concat(g.Run("wait 2")));
	}

	[Fact]
	public void Achievement_ClaimsRewardOfReachedGoal()
	{
		using Game g = new Game().Returning();
		// Achievement 1 at 3 of 3 is ready to claim.
		g.Save("mission.data", new[] { new AchievementSaveData { index = 1, current = 3, max = 3 } });
		string[] o = g.Run("tap SceneTitle.btn_quest", "tap ScrollAchievementItem#0.m_btn_itme", "tap PopupAchievementReward.m_btn_ok",
			"tap ScrollAchievementItem#0.m_btn_itme");
		Assert.Contains("scene: Main / QUEST_LIST", o[1]);
		Assert.Contains("popups: PopupAchievementReward", o[2]);
		Assert.Contains("popups: none", o[4]);                  // the next goal is not reached
		Assert.Equal(1, g.Pref("KEY_GET_HINT_COUNT"));
		AchievementSaveData visit = Quest(g, 1);
		// The claim counts once and moves the goal from 3 to 6 while current stays 3, so the
		// second tap (o[4]) opens nothing.
		Assert.Equal((1, 3, 6), (visit.clear_count, visit.current, visit.max));
	}

	[Fact]
	public void Options_SoundLanguageSignInAndLoadClearData()
	{
		using Game g = new Game().Returning();
		string[] o = g.Run("tap SceneTitle.btn_option", "tap PopupOption.m_btn_bgm", "tap PopupOption.m_btn_sfx", "tap PopupOption.m_btn_result",
			"tap PopupOption.m_btn_language", "tap PopupOption.m_btn_login", "tap PopupOption.m_btn_back");
		Assert.Contains("popups: PopupOption", o[1]);
		Assert.Contains("PopupOption/m_textVersion: Android ver 1.0.0", o[1]);
		// The BGM label read after the result tap (o[4]) must be gone after the language tap
		// (o[5]).
		string bgm = Regex.Match(o[4], "m_text_bgm: .*").Value;
		Assert.DoesNotContain(bgm, o[5]);                       // the language changed the texts
		Assert.Contains("[Social] signed in", o[6]);
		Assert.Contains("popups: none", o[7]);
		// After one tap each, BGM, SFX and load-clear-data read 0, and the sign-in leaves the
		// login preference at 1.
		Assert.Equal((0, 0, 0, 1), (g.Pref("KEY_GET_BGM_ON"), g.Pref("KEY_GET_SFX_ON"), g.Pref("KEY_GET_LOAD_CLEAR_DATA"), g.Pref("KEY_GOOGLE_LOGIN_ENABLE")));
		Assert.Equal((int)UnityEngine.SystemLanguage.Korean, g.Pref("KEY_GET_LANGUAGE"));
	}

	[Fact]
	public void ShopAndAds_StoreUnpaid_VideosPayHints()
	{
		using Game g = new Game().Returning();
		// Trace: shop 1, hint_10 2, remove_ad 3, hint_3 4, ok 5, back 6, Enter 7..10, ad 11.
		string[] o = g.Run(Lines("tap SceneTitle.btn_shop", "tap PopupShop.m_btn_hint_10", "tap PopupShop.m_btn_remove_ad", "tap PopupShop.m_btn_hint_3",
			"tap PopupNoticeHintShop.m_btn_ok", "tap PopupShop.m_btn_back", Enter("btn_classic", 1), "tap InGameUI.m_btn_ad"));
		Assert.Contains("[Store] purchase hb_hint_1: declined (unpaid)", o[2]);
		Assert.Contains("[Store] purchase hb_removead: declined (unpaid)", o[3]);
		Assert.Contains("popups: PopupShop, PopupNoticeHintShop", o[4]);
		Assert.Contains("popups: PopupReward", o[11]);
		// Two video rewards of hint_reward_AD each, and the declined store buys add nothing;
		// achievement 2 counts both videos.
		Assert.Equal(2 * StaticData.hint_reward_AD, g.Pref("KEY_GET_HINT_COUNT"));
		Assert.Equal(0, g.Pref("KEY_GET_REMOVE_AD"));
		Assert.Equal(2, Quest(g, 2).current);
	}

	[Fact]
	public void Interstitial_ShowsAfterConfiguredClearCount()
	{
		using Game g = new Game().Returning();
		string next = "tap PopupResultClearStage.m_btn_next";
		string[] o = g.Run(Lines(Enter("btn_classic", 1), Solve(1, 1, 1), next, "wait 1", Solve(1, 1, 2), next, "wait 1", Solve(1, 1, 3), next));
		// Every output but the last is checked, so the ad must come on the third next tap and not
		// before.
		Assert.DoesNotContain("interstitial", string.Concat(o.Take(o.Length - 1)));
		Assert.Contains("[AppLovin] interstitial", o[o.Length - 1]);   // adshowplaycount 3, AppLovin first in order
	}

	[Fact]
	public void Tutorial_ShownOnceOnClassicFirstTwoStages()
	{
		using Game g = new Game().BonusTaken();
		// Enter fills 1..4 with the tutorial up at o[4], the covered drag is 5, close is 6, Solve
		// is 7..9, and next and wait (10, 11) bring stage 2's tutorial; after leaving (13..15),
		// replaying stage 1 at 16 and 17 shows none.
		string[] o = g.Run(Lines(Enter("btn_classic", 1), "?drag GameBlock#0 402 602", "tap TutorialClassic.m_btn_close", Solve(1, 1, 1),
			"tap PopupResultClearStage.m_btn_next", "wait 1", "tap TutorialClassic.m_btn_close",
			"tap InGameUI.m_btn_back", "tap PopupPause.m_btn_no", "wait 1", "tap StageItem#0.m_btn_stage", "wait 1"));
		Assert.Contains("popups: TutorialClassic", o[4]);
		Assert.Contains("cannot: GameBlock#0 is covered", o[5]);
		Assert.Contains("popups: TutorialClassic", o[11]);
		Assert.Contains("scene: Main / INGAME\npopups: none", o[17]);
		Assert.Equal((1, 1), (g.Pref("TUTORIAL_CLASSIC_FIRST"), g.Pref("TUTORIAL_CLASSIC_SECOND")));
	}

	[Fact]
	public void Saves_ReadBackBySecondBoot()
	{
		using Game g = new Game().Returning(("KEY_GET_STAR_COUNT", 5));
		// First boot: DOUBLE is unlocked with the 5 stars, then stage 1 of theme 1 is solved.
		g.Run(Lines("tap SceneTitle.btn_double", "tap PopupNotice.m_btn_yes", "tap PopupNotice.m_btn_ok", Enter("btn_classic", 1), Solve(1, 1, 1)));
		// Second boot: DOUBLE opens its theme list with no notice, Enter for stage 2 is commands
		// 3..6, and 7..11 leave and replay stage 1.
		string[] o = g.Run(Lines("tap SceneTitle.btn_double", "tap SceneThemeList.btn_back", Enter("btn_classic", 2),
			"tap InGameUI.m_btn_back", "tap PopupPause.m_btn_no", "wait 1", "tap StageItem#0.m_btn_stage", "wait 1"));
		Assert.Contains("scene: Main / THEME_LIST\npopups: none", o[1]);      // DOUBLE stays open
		Assert.Contains("start_stage {mode=CLASSIC, theme=1, stage=2}", o[5]);
		// The star earned by the first boot's clear.
		Assert.Contains("InGameUI/m_num_star: 1", o[6]);
		Assert.Contains("at (402.0, 704.0)", o[11]);                          // cleared 1-1 reloads solved
		Assert.Contains("at (318.0, 752.0)", o[11]);
	}
}
