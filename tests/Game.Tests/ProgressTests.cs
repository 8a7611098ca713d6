/*
 * Tests levels, rooms, bonuses, daily missions, the offers timer, notifications, sound and
 * restarts by driving the host frame by frame and reading prefs and on-screen text. Launch starts
 * the host and waits for the slot scene; InRoom then enters a room and calls NoWin, which must run
 * after EnterRoom because it changes the selected slot game's symbol weights. Until steps the game
 * in 0.1 s frames and fails the test if its condition is still false at the end of the time limit.
 * PrefsWithTasks writes a mission group into a new prefs file before the host starts, so the game
 * loads those missions instead of drawing new ones. SetLevel writes the level counter directly,
 * and several tests then check what the game derives from it on its next frames.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BE;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Progress (issue 5): levels, the after-splash banners, rooms opening, the hourly and daily
/// bonus, daily missions, the offers timer, notifications, music and sound, and what a restart
/// keeps. The reels are set to lose (the machine's own symbol frequencies) so spins end quickly.
/// </summary>
public class ProgressTests
{
	/// <summary>
	/// Symbol indices for NoWin: the reels get 2, 3, 2, 3, 2 in turn, so no two neighbouring reels
	/// can show the same symbol.
	/// </summary>
	const int S1 = 2, S2 = 3;

	/// <summary>
	/// Runs frames (0.1 s a step) until the condition holds, at most seconds long.
	/// </summary>
	static void Until(GameHost host, Func<bool> condition, float seconds = 40f)
	{
		// The condition is checked before each step, so a condition that already holds costs no
		// frame; a timeout fails at the Assert instead of passing silently.
		for (float t = 0f; t < seconds && !condition(); t += 0.1f)
			host.Do("wait 0.1");
		Assert.True(condition());
	}

	/// <summary>
	/// The host started, past the loading screen, with the slot scene up.
	/// </summary>
	static GameHost Launch(string prefs = null)
	{
		GameHost host = TestHost.Start(prefs);
		// Waits up to 10 s for the slot scene object, then runs one more frame once it exists.
		Until(host, () => UnityEngine.Object.FindObjectOfType<SceneSlotGame>() != null, 10f);
		host.Do("wait 0.1");
		return host;
	}

	static void NoWin()
	{
		SlotGame game = SceneSlotGame.GetInstance().GetSelectedSlotGame();
		// Both controllers are suspended so they cannot override the weights set below with their
		// own results or wilds.
		game.mSlotGameProbabilityController.mServiceIsSuspended = true;
		game.mWildChanceController.mIsServiceSuspended = true;
		int[] reels = { S1, S2, S1, S2, S1 };
		// Each reel gives weight 1 to one symbol and 0 to all others; for example, reel 1 can only
		// land symbol 3 and reel 2 only symbol 2.
		for (int s = 0; s < game.Symbols.Count; ++s)
			for (int reel = 0; reel < reels.Length; ++reel)
				game.Symbols[s].frequency[reel] = s == reels[reel] ? 1f : 0f;
	}

	static GameHost InRoom(string prefs = null)
	{
		GameHost host = Launch(prefs);
		host.EnterRoom();
		NoWin();
		return host;
	}

	/// <summary>
	/// The level counter set the way the game's developer menu sets it: level plus experience.
	/// </summary>
	static void SetLevel(int level, int experience)
	{
		LevelSystem.GetInstance().SetCurrentLevelPlayingAndCorrespondingAchievments(level, experience);
	}

	/// <summary>
	/// A saved mission set (as TasksController saves one) in the prefs file, before the host starts:
	/// all missions, spin once, bet so much, spin so many times.
	/// </summary>
	static string PrefsWithTasks(int bet = 50, int spins = 2)
	{
		string prefs = TestHost.NewPrefsPath();
		Player.Reset();  // the last scene saves its missions as it goes
		Player.PrefsPath = prefs;
		// Rewards 1000, 400, 300 and 200 gold; the spin-once mission is row 1, the bet mission row
		// 2 and the spin-count mission row 3.
		Task[] tasks = { new Task_CompletedAllTasks(1000), new Task_TotalSpinsCount(400, 1), new Task_TotalBet(300, bet), new Task_TotalSpinsCount(200, spins) };
		string[] parts = new string[tasks.Length];
		for (int i = 0; i < tasks.Length; ++i)
		{
			// Each task's index is its position; a saved group whose ids are out of order is
			// refused on load.
			tasks[i].SetTaskIndex(i);
			var exporter = new SimpleXMLKeyValueExporter(true);
			tasks[i].Serialize(exporter);
			parts[i] = exporter.ToXML();
		}
		// The serialized tasks are joined with '#' into the one prefs value the game reads at
		// start.
		PlayerPrefsTasks.SetCurrentDailyTaskGroup(string.Join("#", parts));
		// Two hours ahead, so the group has not expired when the host starts and is not replaced
		// by a new set.
		PlayerPrefsTasks.SetDailyTasks_EndDate(DateTime.Now.AddHours(2));
		return prefs;
	}

	static Task TaskShown(int index)
	{
		// Reads the task bound to the banner's UI row, not the one at that position in the saved
		// string.
		return TaskInfoBanner.GetInstance().mTaskUIBlocks[index].GetAssignedTask();
	}

	static bool Collectable()
	{
		// The popup shows before its collect button is enabled, so waiting on the popup alone
		// would tap too early.
		return LevelPopUpController.GetInstance().IsActive() && LevelPopUpController.GetInstance().mLevelUp_PopUp_ButtonCollect.enabled;
	}

	// ---- J11: experience and level-up ----

	[Fact]
	public void J11_ASpinsBetRaisesTheLevelAndCollectPaysTheLevelGold()
	{
		GameHost host = Launch();
		SetLevel(2, 3990);  // 6990 of the 7000 that level 3 needs
		host.EnterRoom();
		NoWin();
		host.Do("tap SpinButton", "wait 0.5");
		// 6990 plus the 25 bet is 7015, at least the 7000 that level 3 needs, so the level rises
		// during the spin itself.
		Assert.Equal(7015, PlayerPrefsUtility.GetLong_LevelCounter());
		Assert.Equal("3", host.Shown("CurrentLevelIndex_Texts1"));
		Assert.False(LevelPopUpController.GetInstance().IsActive());  // only after the spin

		Until(host, Collectable);
		Assert.Equal("3", host.Shown("LevelIndex_Text"));
		// Level 3 pays 500 gold and unlocks bet 5; the "not opened" title stays hidden.
		Assert.Equal("500", host.Shown("BonusCoins_Text"));
		Assert.Equal("5", host.Shown("BetOpenedValue_Text"));
		Assert.Null(host.Shown("BetNotOpened_Title"));
		long gold = PlayerPrefsUtility.GetLong_Gold();
		host.Do("tap LevelUp_PopUp_ButtonCollect", "wait 0.1");
		// Collect pays exactly the 500 shown on the popup.
		Assert.Equal(gold + 500, PlayerPrefsUtility.GetLong_Gold());
		Assert.Null(host.Shown("LevelIndex_Text"));

		// The spin button comes back once the after-spin sequence ends; until then the bet buttons
		// are not tested.
		Until(host, () => SceneSlotGame.GetInstance().mSpinButton.interactable);
		host.Do("tap BetPlusButton", "tap BetPlusButton", "tap BetPlusButton");
		Assert.Equal("5", host.Shown("BetText"));  // 1, 3, then the bet level 3 unlocked
	}

	[Fact]
	public void LevelThresholdsAndExperienceScaling()
	{
		GameHost host = Launch();
		LevelSystem levels = LevelSystem.GetInstance();
		PlayerPrefsUtility.SetLong_LevelCounter(2999);
		levels.CheckLevelAchievement_and_MoveLevelProgressBar();
		// 2999 of the 3000 that level 2 needs: still level 1, and 99.97% is shown as 99%.
		Assert.Equal(1, PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE());
		Assert.Equal("99%", host.Shown("CurrentLevelProgress_Texts0"));
		levels.AddLevelExperience(1);
		Assert.Equal(2, PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE());
		// Level 2 runs from 3000 to 7000, so its bar starts again at 0%.
		Assert.Equal(3000, PlayerPrefsUtility.GetLong_LastAchievementCompare(0));
		Assert.Equal(7000, PlayerPrefsUtility.GetLong_NextAchievementCompare(0));
		Assert.Equal("0%", host.Shown("CurrentLevelProgress_Texts0"));

		// From level 5 on a bet counts by the level's width over its step: 7000 / 7000 at level 5.
		SetLevel(5, 0);
		// Level 5 with no extra experience puts the counter at that level's start, 18000.
		Assert.Equal(18000, PlayerPrefsUtility.GetLong_LevelCounter());
		levels.AddLevelExperience(1000);
		// 18000 + 1000 × 7000 / 7000 + 1 = 19001.
		Assert.Equal(19001, PlayerPrefsUtility.GetLong_LevelCounter());
		// Level 6: 8000 / 9234 of the bet, plus 1.
		SetLevel(6, 0);
		levels.AddLevelExperience(1000);
		// Level 6 starts at 25000; 1000 × 8000 / 9234 is 866.4, truncated to 866, then 1 is added.
		Assert.Equal(25000 + 1 + 866, PlayerPrefsUtility.GetLong_LevelCounter());

		// Below level 2 the counter is wiped; the level bonus follows the table.
		SetLevel(0, 500);
		// A level below 2 resets the counter to 0 and the level to 1, whatever experience was
		// passed.
		Assert.Equal(0, PlayerPrefsUtility.GetLong_LevelCounter());
		Assert.Equal(1, PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE());
		SetLevel(16, 0);
		// The level-up bonus at level 16 is 2000.
		Assert.Equal(2000, levels.GetGoldBonusPer_LevelPopUp());
	}

	// ---- J12: the after-splash sequence ----

	[Fact]
	public void J12_AfterTheSpinOffersLevelTasksFinalAndRoomShowOneAfterAnother()
	{
		// A bet of 25 and one spin let a single spin finish every mission, which brings the tasks
		// and final-won banners into the sequence.
		GameHost host = Launch(PrefsWithTasks(25, 1));
		// Level 3 starts at 7000, so the counter is 11990; the 25 bet brings it to 12015, past
		// level 4's 12000.
		SetLevel(3, 4990);  // 25 short of level 4, which opens room 1
		// Counts 29 spins without playing them, so the real spin is the 30th and starts the offers
		// timer.
		for (int i = 0; i < 29; ++i)
			AfterSplashBannersController.GetInstance().OnSpinEnded();  // the spins before this session's 30th
		host.EnterRoom();
		NoWin();
		host.Do("tap SpinButton");

		var offers = OffersTimerButtonController.GetInstance();
		var tasks = TaskInfoBanner.GetInstance();
		var after = AfterSplashBannersController.GetInstance();
		// The sequence runs offers, level-up, missions, all-missions reward, opened room; each
		// waits for the one before to be closed, and the spin button stays off throughout.
		Until(host, () => offers.IsOffersBannerActive());
		Assert.False(LevelPopUpController.GetInstance().IsActive());
		Assert.False(SceneSlotGame.GetInstance().mSpinButton.interactable);
		host.Do("tap OffersBanner_Close");

		Until(host, Collectable);
		Assert.False(tasks.IsShowingBanner());
		host.Do("tap LevelUp_PopUp_ButtonCollect");

		Until(host, () => tasks.IsShowingBanner());
		Until(host, () => TaskInfoBanner.GetInstance().mHideButtonRoot.activeSelf);
		// The all-missions row shows 3/3 because the other three missions finished on the same
		// spin.
		Assert.Equal("3/3", host.Shown("TaskUIBlocks0_ProgressInfoText"));
		Assert.False(after.mOpenedRoomBannerRootGO.activeSelf);
		host.Do("tap TaskInfoBanner_HideButton");

		Until(host, () => TaskFinalWonBanner.GetInstance().IsShowingBanner());
		host.Do("wait 3");
		// 1900 is the sum of all four rewards: 1000 + 400 + 300 + 200.
		Assert.Equal("$ 1900", host.Shown("TaskFinalWonBanner_GoldText"));
		Assert.False(after.mOpenedRoomBannerRootGO.activeSelf);

		Until(host, () => after.mOpenedRoomBannerRootGO.activeSelf);
		Assert.False(TaskFinalWonBanner.GetInstance().IsShowingBanner());
		Assert.False(SceneSlotGame.GetInstance().mSpinButton.interactable);
		host.Do("tap OpenedRoomBanner_Close", "wait 0.5");
		// Closing the room banner ends the sequence and gives the spin button back.
		Assert.False(after.IsInSequence());
		Assert.True(SceneSlotGame.GetInstance().mSpinButton.interactable);
		Assert.True(host.ButtonShown("SpinButton"));
	}

	[Fact]
	public void J12_WithNothingPendingTheSlotButtonsComeBackAtOnce()
	{
		GameHost host = InRoom();
		host.Do("tap SpinButton");
		// With no level-up, mission or offer due, one frame after the reels stop the sequence is
		// over and the spin button is usable.
		Until(host, () => SceneSlotGame.GetInstance().GetSelectedSlotGame().Spinable());
		host.Do("wait 0.1");
		Assert.False(AfterSplashBannersController.GetInstance().IsInSequence());
		Assert.True(SceneSlotGame.GetInstance().mSpinButton.interactable);
	}

	// ---- J2: rooms open as the level rises ----

	[Fact]
	public void J2_ALevelUpOpensTheNextRoomAndPlayLoadsIt()
	{
		GameHost host = Launch();
		SetLevel(3, 4990);
		host.Do("wait 6", "tap Room1", "wait 0.5");
		// Room 1 is still locked, so the tap shows its unlock level and selects no room.
		Assert.Equal("4 Level", host.Shown("Room1_LockText"));
		Assert.Null(SceneSlotGame.GetInstance().GetSelectedRoomType());
		host.Do("wait 2", "tap Room0", "wait 3");
		NoWin();
		host.Do("tap SpinButton", "wait 0.5");
		// The room opens during the spin, as soon as the bet raises the level to 4, before any
		// banner.
		Assert.True(PlayerPrefsRoomProgress.IsOpenedRoom(1));

		Until(host, Collectable);
		host.Do("tap LevelUp_PopUp_ButtonCollect");
		Until(host, () => AfterSplashBannersController.GetInstance().mOpenedRoomBannerRootGO.activeSelf);
		host.Do("tap OpenedRoomBanner_Play");
		// Play on the banner loads room 1 and selects its slot game.
		Until(host, () => SceneSlotGame.GetInstance().GetSelectedRoomType() == 1 && SceneSlotGame.GetInstance().IsSlotGameSelected());
		Assert.False(AfterSplashBannersController.GetInstance().mOpenedRoomBannerRootGO.activeSelf);
		Until(host, () => SceneSlotGame.GetInstance().mSpinButton.interactable);
	}

	[Fact]
	public void RoomsOpenOneAtATimeInOrder()
	{
		GameHost host = Launch();
		host.Do("wait 6");
		// Before any level-up, the first room after room 0 opens at level 4.
		Assert.Equal(4, PlayerPrefsRoomProgress.GetInt_OpenNextRoomLevel());
		SetLevel(4, 0);
		host.Do("wait 0.1");
		Assert.True(PlayerPrefsRoomProgress.IsOpenedRoom(1));
		Assert.False(PlayerPrefsRoomProgress.IsOpenedRoom(2));
		// The next room opens 3..10 levels further (by level), counted from the level it opened at.
		Assert.Equal(8, PlayerPrefsRoomProgress.GetInt_OpenNextRoomLevel());
		Assert.Equal(8, LobbyController.GetInstance().GetRoomOpenLevel(2));
		Assert.Equal(12, LobbyController.GetInstance().GetRoomOpenLevel(3));

		// A jump of many levels still opens only the next room; the one after counts from here.
		SetLevel(30, 0);
		host.Do("wait 0.1");
		// Jumping to level 30 opens room 2 only; room 3 now counts from 30 and opens at 36.
		Assert.True(PlayerPrefsRoomProgress.IsOpenedRoom(2));
		Assert.False(PlayerPrefsRoomProgress.IsOpenedRoom(3));
		Assert.Equal(36, PlayerPrefsRoomProgress.GetInt_OpenNextRoomLevel());
		host.Do("tap Room3", "wait 0.5");
		Assert.Equal("36 Level", host.Shown("Room3_LockText"));

		SetLevel(100, 0);
		// Two frames: one to open room 3 at level 100, one for the game to settle after it.
		host.Do("wait 0.1", "wait 0.1");
		Assert.True(PlayerPrefsRoomProgress.IsOpenedRoom(3));
		SetLevel(200, 0);
		host.Do("wait 0.1");
		Assert.True(PlayerPrefsRoomProgress.IsOpenedRoom(4));
		// With room 4 open no further room exists, so the open-all-rooms purchase button is
		// hidden.
		Assert.True(PlayerPrefsRoomProgress.Is_OpenNextRoomLevelNotPossible());
		Assert.False(host.ButtonShown("OpenAllRoomsPurchaseButtons0"));
	}

	// ---- J13: hourly and daily bonus ----

	[Fact]
	public void J13_CollectPaysBothBonusesWithACoinBurstThenTheCountdownShows()
	{
		GameHost host = Launch();
		host.Do("wait 6");
		Assert.True(host.ButtonShown("CollectBonuses_Button"));
		host.Do("tap CollectBonuses_Button", "wait 0.5");
		Assert.Equal("2000", host.Shown("GoldAchievedText"));  // level 1, first of the streak: 500 + 1500
		// Right after the tap the gold is still 3000; the 2000 is added over the next second,
		// during the coin burst.
		Assert.Equal(3000, PlayerPrefsUtility.GetLong_Gold());
		host.Do("wait 0.6");
		Assert.Equal(5000, PlayerPrefsUtility.GetLong_Gold());
		Assert.True(GoldCoinsPSCtrl.GetInstance().mGoldCoinsPS.isPlaying);
		// Both streak indices move from 0 to 1 on the first collect.
		Assert.Equal(1, PlayerPrefsUtility.GetInt_CurrHourlyBonusProgressIndex(0));
		Assert.Equal(1, PlayerPrefsUtility.GetInt_CurrDailyBonusProgressIndex(0));

		Assert.False(host.ButtonShown("CollectBonuses_Button"));
		// 23:59 or 23:58, depending on how the elapsed seconds fall on the frame.
		Assert.Matches(new Regex(@"^23:(59|58):\d\d$"), host.Shown("DailyBonusGroup_CountDownText"));
		host.Do("wait 6");  // the daily and hourly buttons take turns
		Assert.Matches(new Regex(@"^00:(59|58):\d\d$"), host.Shown("HourlyBonusGroup_CountDownText"));
		host.Do("tap HourlyBonusGroup_Bonus_Button");
		// The hourly info banner shows the level 1 hourly amount, 500.
		Assert.Equal("500 Coins", host.Shown("HourlyBonusGroup_InfoBannerGoldText"));
	}

	[Fact]
	public void BonusDueByTheStoredDatesPaysByLevelAndStreak()
	{
		GameHost host = Launch();
		host.Do("wait 6");
		RewardSystem reward = RewardSystem.GetInstance();
		// 59 minutes and 23 hours: neither bonus is due yet, so collect pays nothing and no index
		// moves.
		PlayerPrefsUtility.SetHourlyBonus_RewardedDate(DateTime.Now.AddMinutes(-59));
		PlayerPrefsUtility.SetDailyBonus_RewardedDate(DateTime.Now.AddHours(-23));
		Assert.False(reward.IsAnyDHBonusesActive());
		reward.OnButton_CollectBonuses();
		host.Do("wait 1.5");
		Assert.Equal(3000, PlayerPrefsUtility.GetLong_Gold());
		Assert.Equal(0, PlayerPrefsUtility.GetInt_CurrHourlyBonusProgressIndex(0));

		// Only the hourly is due; at level 7 the fifth light pays 2000, then the streak starts over.
		SetLevel(7, 0);
		// The stored hourly streak is set to 5 directly, so the next hourly collect is the fifth
		// light.
		PlayerPrefs.SetInt("CurrHourlyBonusProgressIndex_KeyIntV_X1", 5);
		PlayerPrefsUtility.SetHourlyBonus_RewardedDate(DateTime.Now.AddMinutes(-61));
		Assert.True(reward.IsAnyDHBonusesActive());
		host.Do("wait 0.1");
		Assert.True(host.ButtonShown("CollectBonuses_Button"));
		host.Do("tap CollectBonuses_Button", "wait 1.5");
		// 3000 + 2000 for the fifth hourly light at level 7; the hourly streak then goes back to
		// 0.
		Assert.Equal(5000, PlayerPrefsUtility.GetLong_Gold());
		Assert.Equal(0, PlayerPrefsUtility.GetInt_CurrHourlyBonusProgressIndex(0));
		// The daily date was not due, so its index stays 0.
		Assert.Equal(0, PlayerPrefsUtility.GetInt_CurrDailyBonusProgressIndex(0));

		// A killed daily date is due again: level 7, first light: 2000.
		reward.KillDailyBonusKey();
		Assert.True(reward.IsAnyDHBonusesActive());
		host.Do("wait 0.1", "tap CollectBonuses_Button", "wait 1.5");
		// 5000 + 2000 for the first daily light at level 7, after which neither bonus is due.
		Assert.Equal(7000, PlayerPrefsUtility.GetLong_Gold());
		Assert.False(reward.IsAnyDHBonusesActive());
	}

	// ---- J14: daily missions ----

	[Fact]
	public void J14_MissionsShowProgressPayOnceAndAreKeptAcrossARestart()
	{
		string prefs = PrefsWithTasks();
		GameHost host = InRoom(prefs);
		host.Do("tap TasksButton", "wait 0.1");
		Assert.Equal("Spin 1 times", host.Shown("TaskUIBlocks1_InfoText"));
		// The banner opens with every mission at zero, and while it is up the spin tap is blocked.
		Assert.Equal("0/1", host.Shown("TaskUIBlocks1_ProgressInfoText"));
		Assert.Equal("0/50", host.Shown("TaskUIBlocks2_ProgressInfoText"));
		Assert.Equal("+400", host.Shown("TaskUIBlocks1_GoldText"));
		Assert.Equal("0/3", host.Shown("TaskUIBlocks0_ProgressInfoText"));
		Assert.Contains("tap SpinButton: blocked", host.Run("tap SpinButton"));
		host.Do("tap TaskInfoBanner_HideButton", "wait 0.1");

		long gold = PlayerPrefsUtility.GetLong_Gold();
		host.Do("tap SpinButton");
		Until(host, () => TaskInfoBanner.GetInstance().mHideButtonRoot.activeSelf);
		Assert.Equal("1/1", host.Shown("TaskUIBlocks1_ProgressInfoText"));
		Assert.Equal("25/50", host.Shown("TaskUIBlocks2_ProgressInfoText"));
		Assert.Equal("1/2", host.Shown("TaskUIBlocks3_ProgressInfoText"));
		Assert.Equal("1/3", host.Shown("TaskUIBlocks0_ProgressInfoText"));
		// The spin costs the 25 bet and completes only the spin-once mission, which pays its 400
		// at once; bet 25/50 and spins 1/2 are not complete yet.
		Assert.Equal(gold - 25 + 400, PlayerPrefsUtility.GetLong_Gold());
		Assert.True(TaskShown(1).mIsGoldRewarded);
		host.Do("tap TaskInfoBanner_HideButton", "wait 1", "tap TasksButton", "wait 1.5");
		// Reopening the banner does not pay the finished mission again.
		Assert.Equal(gold - 25 + 400, PlayerPrefsUtility.GetLong_Gold());  // paid once
		host.Do("tap TaskInfoBanner_HideButton");

		host = Launch(prefs);
		host.Do("tap TasksButton", "wait 1.5");
		// A restart on the same prefs reads back both the progress and the rewarded flag.
		Assert.Equal("1/2", host.Shown("TaskUIBlocks3_ProgressInfoText"));
		Assert.True(TaskShown(1).mIsGoldRewarded);
		Assert.Equal(gold - 25 + 400, PlayerPrefsUtility.GetLong_Gold());
		host.Do("tap TaskInfoBanner_HideButton");

		// The period ends: a new set, all at zero, ending a day later.
		PlayerPrefsTasks.SetDailyTasks_EndDate(DateTime.Now.AddSeconds(-1));
		host.Do("wait 0.1");
		Assert.True(PlayerPrefsTasks.GetDailyTaks_EndDate() > DateTime.Now.AddHours(23));
		Assert.False(TaskShown(1).mIsGoldRewarded);
		Assert.StartsWith("0/", TaskShown(1).GetProgressInfo());
		Assert.Equal(4, TaskInfoBanner.GetInstance().mTaskUIBlocks.Count(b => b.mRoot.activeSelf));
	}

	[Fact]
	public void MissionProgressRewardOnceAndAllDone()
	{
		Launch(PrefsWithTasks());
		TasksController tasks = TasksController.GetInstance();
		Assert.False(tasks.ShouldBeginAwardSequence());
		// A free spin counts toward the spin missions just as a paid one does.
		tasks.OnSpinned(true);  // free spins count too
		tasks.OnBetPerformed(60);
		// Progress is shown beyond the target: 60/50.
		Assert.Equal("60/50", TaskShown(2).GetProgressInfo());
		Assert.True(tasks.ShouldBeginAwardSequence());
		Assert.True(tasks.HasIncompletedTask());
		tasks.OnSpinned(false);
		// The second spin finishes the spin-count mission, and with it the all-missions one.
		Assert.False(tasks.HasIncompletedTask());  // the all-missions task completes with the others
		Assert.True(TaskShown(0).CanPerformReward());

		tasks.RewardAccept(TaskShown(2), 0f);
		Assert.False(TaskShown(2).CanPerformReward());
		// A second reward for the same task throws instead of paying twice.
		Assert.ThrowsAny<Exception>(() => tasks.RewardAccept(TaskShown(2), 0f));
		// The reward is written into the saved group at once, with the 300 gold of the bet
		// mission.
		Assert.Contains("Task_IsRewardAchieved=\"true\" Task_GoldRewardKey=\"300\"", PlayerPrefs.GetString("DailyTasks_TaskGroup_v1"));

		// With every reward paid the missions button shows the "all done" banner.
		for (int i = 0; i < 4; ++i)
			if (TaskShown(i).CanPerformReward())
				tasks.RewardAccept(TaskShown(i), 0f);
		// Every completed mission is rewarded, so nothing is left unpaid and the missions button
		// shows the "all done" banner instead.
		Assert.False(tasks.HasUnrewardedTasks());
		tasks.ShowTasksInfoBanner_Or_NoTaskBanner();
		Assert.True(NoTasksBanner.GetInstance().IsShowingBanner());
		Assert.False(TaskInfoBanner.GetInstance().IsShowingBanner());
	}

	[Fact]
	public void AGroupOfFewerMissionsEmptiesTheSpareRow_ItPaysNoOldMissionAndHidesWithTheBanner()
	{
		GameHost host = InRoom(PrefsWithTasks(spins: 1));
		// The spin completes row 3's two-spin... row 3's one-spin mission, so it could be rewarded
		// before the group is replaced.
		TasksController.GetInstance().OnSpinned(false);
		Task old = TaskShown(3);
		Assert.True(old.CanPerformReward());
		TaskInfoBanner banner = TaskInfoBanner.GetInstance();
		TaskUIBlock spare = banner.mTaskUIBlocks[3];
		// Gives the spare row a checkbox tweener, so the hide path has something to animate on the
		// row the new group leaves empty.
		spare.mCheckboxTweeners = new UITweener[] { spare.mCheckboxRoot.AddComponent<TweenScale>() };
		// A three-task group leaves row 3 with no task; the old row-3 task is no longer shown.
		banner.AssignTasksToUIBlocks(TaskGroup.BuildNewTaskGroup(new Task[] { new Task_CompletedAllTasks(1000), new Task_TotalSpinsCount(400, 5), new Task_TotalBet(300, 500) }, 3));

		long gold = PlayerPrefsUtility.GetLong_Gold();
		host.Do("tap TasksButton", "wait 2", "tap TaskInfoBanner_HideButton");
		Assert.False(old.mIsGoldRewarded);
		// Opening and hiding the banner neither pays the old task nor changes the gold.
		Assert.Equal(gold, PlayerPrefsUtility.GetLong_Gold());
		Assert.False(banner.IsShowingBanner());
	}

	[Fact]
	public void ATaskGroupIsSavedAndReadBack()
	{
		Launch();
		var spins = new Task_TotalSpinsCount(400, 3);
		spins.OnSpinned(false);
		var bet = new Task_TotalBet(300, 100);
		bet.OnBetPerformed(100);
		bet.OnRewarded();
		// The spin-count task is at 1 of 3 and the bet task is complete and rewarded when the
		// group is saved.
		TaskGroup.BuildNewTaskGroup(new Task[] { new Task_CompletedAllTasks(1000), spins, bet }, 3).SerializeAndSave();

		TaskGroup read = PlayerPrefsTasks.GetCurrentDailyTaskGroup();
		Assert.Equal(new[] { Task.Type.CompletedAllTasks, Task.Type.TotalSpinsCount, Task.Type.TotalBet }, read.mTasks.Select(t => t.GetTaskType()));
		// Task ids are read back as their positions 0, 1 and 2.
		Assert.Equal(new[] { 0, 1, 2 }, read.mTasks.Select(t => t.mTaskId));
		Assert.Equal(new[] { 1000, 400, 300 }, read.mTasks.Select(t => t.mGoldReward));
		Assert.Equal("1/3", read.mTasks[1].GetProgressInfo());
		Assert.Equal("100/100", read.mTasks[2].GetProgressInfo());
		Assert.Equal(new[] { false, false, true }, read.mTasks.Select(t => t.mIsGoldRewarded));

		// Saved out of order: refused, kept. Unreadable: refused and removed, with its end date.
		string saved = PlayerPrefs.GetString("DailyTasks_TaskGroup_v1");
		// An id that does not match its position makes the load fail, but the saved value stays in
		// prefs.
		PlayerPrefsTasks.SetCurrentDailyTaskGroup(saved.Replace("Task_TaskIdKey=\"1\"", "Task_TaskIdKey=\"5\""));
		Assert.Null(PlayerPrefsTasks.GetCurrentDailyTaskGroup());
		Assert.True(PlayerPrefs.HasKey("DailyTasks_TaskGroup_v1"));
		// A target of 0 makes the group unreadable: it is deleted together with its end date.
		PlayerPrefsTasks.SetCurrentDailyTaskGroup(saved.Replace("TargetAmountKey=\"3\"", "TargetAmountKey=\"0\""));
		Assert.Null(PlayerPrefsTasks.GetCurrentDailyTaskGroup());
		Assert.False(PlayerPrefs.HasKey("DailyTasks_TaskGroup_v1"));
		Assert.False(PlayerPrefs.HasKey("DailyTasks_EndDate_v1"));
	}

	// ---- J19: offers timer ----

	[Fact]
	public void J19_AfterThirtySpinsTheOfferOpensAndCountsDown()
	{
		GameHost host = InRoom();
		var offers = OffersTimerButtonController.GetInstance();
		Assert.False(host.ButtonShown("OffersButton"));
		for (int i = 0; i < 29; ++i)
			AfterSplashBannersController.GetInstance().OnSpinEnded();
		host.Do("tap SpinButton");
		// 29 counted spins plus the real one start the offer timer and open its banner.
		Until(host, () => offers.IsOffersBannerActive());
		Assert.True(offers.mIsTimerOn);
		string timer = host.Shown("TimerOfferBanner_Text");
		// The timer starts at one hour, so the first seconds shown are 00:59:ss.
		Assert.Matches(new Regex(@"^00:59:\d\d$"), timer);
		host.Do("wait 2");
		Assert.NotEqual(timer, host.Shown("TimerOfferBanner_Text"));
		// The banner and the button show the same countdown text.
		Assert.Equal(host.Shown("TimerOfferBanner_Text"), host.Shown("TimerOfferButton_Text"));
		host.Do("tap OffersBanner_Close");
		Until(host, () => SceneSlotGame.GetInstance().mSpinButton.interactable);

		// Inside the window no new timer starts; the button reopens the banner.
		Assert.False(offers.TryStartTimer());
		host.Do("tap OffersButton");
		Assert.True(offers.IsOffersBannerActive());
	}

	// ---- J24: notifications ----

	[Fact]
	public void J24_NotificationsAreRescheduledWithTheirTexts()
	{
		GameHost host = Launch();
		var notes = SA_Singleton<AndroidNotificationManager>.Instance;
		host.Do("wait 1");
		// Bonuses are due now: no bonus notification, only the returns and the missions' end.
		Assert.Equal(new[] { "We miss you", "Free coins", "Daily missions" }, notes.Scheduled.Select(n => n.Title));
		// The first return reminder is one day ahead, 86400 s.
		Assert.Equal(86400, notes.Scheduled[0].Time);
		// The missions end one day after the group was made at start, a little under 86400 s away.
		Assert.InRange(notes.Scheduled[2].Time, 86000, 86401);

		host.Do("wait 5", "tap CollectBonuses_Button");
		// After the collect, the bonus reminders are added with the level's amounts in their text.
		var hourly = notes.Scheduled.Single(n => n.Title == "Hourly bonus");
		Assert.Equal("Your hourly bonus of 500 coins is ready!", hourly.Message);
		// About an hour away, less the seconds that passed since the collect.
		Assert.InRange(hourly.Time, 3590, 3600);
		var daily = notes.Scheduled.Single(n => n.Title == "Daily bonus");
		Assert.Equal("Your daily bonus of 1500 coins is waiting!", daily.Message);
		Assert.InRange(daily.Time, 86390, 86400);
		// The three reminders from start plus the hourly and daily ones.
		Assert.Equal(5, notes.Scheduled.Count);
		Assert.Equal("notification_sound", hourly.SoundName);
	}

	// ---- J25: music and sound ----

	[Fact]
	public void J25_TogglesMuteAndAreKeptAndTheMusicCrossFades()
	{
		string prefs = TestHost.NewPrefsPath();
		GameHost host = Launch(prefs);
		AudioSource[] music = SoundSystem.GetInstance().mAudioSourceMusic;
		host.Do("wait 6");
		// While music plays, the screen shows the music toggle as "off".
		Assert.Contains("[MusicToggle] off", host.Run("screen"));
		AudioSource lobby = music.Single(s => s.clip != null && s.clip.name == "lobby_music");
		Assert.True(lobby.isPlaying);
		// Music plays at a volume of 0.65.
		Assert.Equal(0.65f, lobby.volume, 3);

		// A sound from the pool; the same one again at once is filtered out.
		SoundSystem.GetInstance().OnButtonClickSound();
		SoundSystem.GetInstance().OnButtonClickSound();
		// The second click is filtered out, so only one pooled source plays the click.
		Assert.Single(SoundPool.GetInstance().GetComponentsInChildren<AudioSource>(true), s => s.isPlaying && s.clip.name == "lobby_button_click");

		host.Do("tap Room0", "wait 0.05");
		// 0.05 s after the room tap the lobby track is partway through its fade-out.
		Assert.InRange(lobby.volume, 0.01f, 0.64f);  // fading out
		host.Do("wait 3");
		AudioSource machine = music.Single(s => s.clip != null && s.clip.name == "zeus_music");
		Assert.Equal(0.65f, machine.volume, 3);
		// After the fade, no music source holds the lobby track any more.
		Assert.DoesNotContain(music, s => s.clip != null && s.clip.name == "lobby_music");
		// Two switches at once: the last track plays, though its source was still fading out.
		SoundSystem.GetInstance().SetMusic(LobbyController.GetInstance().mLobbyMusic);
		// Switching to the lobby track and straight back leaves the room track playing at full
		// volume a second later.
		SoundSystem.GetInstance().SetMusic(machine.clip);
		host.Do("wait 1");
		machine = music.Single(s => s.clip != null && s.clip.name == "zeus_music");
		Assert.Equal(0.65f, machine.volume, 3);

		// Sound off takes the music with it.
		host.Do("tap SoundToggle", "wait 0.5");
		Assert.Contains("[MusicToggle] on", host.Run("screen"));
		// Turning sound off stops the music, mutes the listener and saves both volumes as 0.
		Assert.False(machine.isPlaying);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume_NewX1"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("SoundVolume_NewX1"));

		// A restart on the same prefs keeps both muted.
		host = Launch(prefs);
		host.Do("wait 1");
		string screen = host.Run("screen");
		Assert.Contains("[MusicToggle] on", screen);
		Assert.Contains("[SoundToggle] on", screen);
		Assert.Equal(0f, AudioListener.volume);
		Assert.DoesNotContain(SoundSystem.GetInstance().mAudioSourceMusic, s => s.isPlaying);

		// Music back on brings the sound back too.
		host.Do("tap MusicToggle", "wait 1");
		Assert.Contains("[SoundToggle] off", host.Run("screen"));
		Assert.Equal(1f, AudioListener.volume);
		Assert.Contains(SoundSystem.GetInstance().mAudioSourceMusic, s => s.isPlaying && s.clip.name == "lobby_music");
		// Music off alone keeps the sound.
		host.Do("tap MusicToggle", "wait 0.5");
		// Turning music off alone stops the tracks but leaves the listener volume at 1.
		Assert.DoesNotContain(SoundSystem.GetInstance().mAudioSourceMusic, s => s.isPlaying);
		Assert.Equal(1f, AudioListener.volume);
	}

	// ---- J22: a restart keeps the progress ----

	[Fact]
	public void J22_GoldLevelRoomsTasksBonusAndSettingsSurviveARestart()
	{
		string prefs = TestHost.NewPrefsPath();
		GameHost host = Launch(prefs);
		// Level 4 opens room 1, which the spin below is played in.
		SetLevel(4, 100);
		host.Do("wait 6", "tap CollectBonuses_Button", "wait 1.5", "tap SoundToggle");
		string hourly = PlayerPrefsUtility.GetHourlyBonus_RewardedDate();
		host.Do("tap Room1", "wait 3");
		NoWin();
		host.Do("tap SpinButton");
		Until(host, () => SceneSlotGame.GetInstance().mSpinButton.interactable);
		long gold = PlayerPrefsUtility.GetLong_Gold();
		// 3000 + 2000 from both bonuses, less the 25 bet of the losing spin.
		Assert.Equal(5000 - 25, gold);
		string missions = PlayerPrefs.GetString("DailyTasks_TaskGroup_v1");

		host = Launch(prefs);
		host.Do("wait 2");  // the lobby's counter runs up to the balance
		Assert.Equal(gold.ToString(), host.Shown("GoldBalanceText"));
		Assert.Equal("4", host.Shown("CurrentLevelIndex_Texts0"));
		// Level 4 starts at 12000, plus the 100 set here and the 25 bet: 12125.
		Assert.Equal(12125, PlayerPrefsUtility.GetLong_LevelCounter());
		Assert.True(PlayerPrefsRoomProgress.IsOpenedRoom(1));
		Assert.Equal(hourly, PlayerPrefsUtility.GetHourlyBonus_RewardedDate());
		// The hourly date survived the restart, so the bonus is not offered again.
		Assert.False(host.ButtonShown("CollectBonuses_Button"));
		Assert.Equal(missions, PlayerPrefs.GetString("DailyTasks_TaskGroup_v1"));
		Assert.Contains("[SoundToggle] on", host.Run("screen"));
		host.Do("tap Room1", "wait 3");
		// Room 1 can be entered at once after the restart.
		Assert.Equal(1, SceneSlotGame.GetInstance().GetSelectedRoomType());
	}
}
