/*
 * Plays the bonus features from a fresh host by taps and waits, and checks shown texts, buttons
 * and the scene's gold field. Bonus games are reached by steering one spin to three bonus symbols
 * with SteerBonus and turning the steering off right after. A selector debug flag, set before that
 * spin, picks which mini game opens. Pick reads the X2 card mid-flip, AssertPlaysOn checks that a
 * game has handed back to normal spinning, and a reused prefs path checks what a later launch
 * keeps. Example_Reward.msGoldCoins gives the running mini-game total that the texts are compared
 * with.
 */
using System;
using BE;
using Host;
using I2.MiniGames;
using Xunit;

/// <summary>
/// J15 X2 card game, J16 bonus games (Prize Wheel, Treasure Hunt, fruit game), J17 ads for an
/// extra round or the X2 stake back.
/// </summary>
public class BonusGameTests
{
	/// <summary>
	/// Three bonus symbols on the next spin: the probability controller held through its own flag,
	/// the bonus symbol's chance raised through SlotGame's own hook.
	/// </summary>
	static void SteerBonus(bool on)
	{
		SlotGame game = SceneSlotGame.GetInstance().GetSelectedSlotGame();
		// Suspending the controller stops it overriding the symbol draw; a chance of 1000 makes
		// bonus symbols land and 0 removes them, and callers set it back to false after one spin
		// so later spins draw normally.
		game.mSlotGameProbabilityController.mServiceIsSuspended = on;
		game.SetSymbolFromTableByType_Chance(SymbolType.Bonus, on ? 1000f : 0f);
	}

	/// <summary>
	/// Spins into the bonus game (start banner, then the game) and stops steering.
	/// </summary>
	static GameHost StartBonusGame(bool offline = false, Action<BonusGames_SelectorUpgrader> pick = null)
	{
		GameHost host = TestHost.Start(offline: offline);
		host.EnterRoom();
		// The pick runs before the steered spin, so the chosen game's flag is already set when the
		// bonus is decided.
		if (pick != null)
			pick(BonusGames_SelectorUpgrader.GetInstance());
		SteerBonus(true);
		host.Do("tap SpinButton", "wait 8");
		SteerBonus(false);
		return host;
	}

	/// <summary>
	/// Reads the scene's gold field, not the stored value that AdsAndStoreTests uses.
	/// </summary>
	static long Gold() { return SceneSlotGame.GetInstance().mGold; }

	/// <summary>
	/// The card's sprite name starts with its suit letter (s, c, h or d), which is how the tables
	/// below read it.
	/// </summary>
	static string Card() { return BonusGameX2_GuessCard.GetInstance().mGuessCardGO.GetComponent<UISprite>().spriteName; }

	/// <summary>
	/// A pick: the card turns over (its sprite shows mid-flip), then the pick is judged.
	/// </summary>
	static string Pick(GameHost host, string button)
	{
		// The first half second catches the face mid-flip; the second lets the pick be judged
		// before the caller reads the result.
		host.Do("tap " + button, "wait 0.5");
		string card = Card();
		host.Do("wait 0.5");
		return card;
	}

	/// <summary>
	/// The game ends after its banner; the machine then spins again.
	/// </summary>
	static void AssertPlaysOn(GameHost host)
	{
		Assert.False(BonusGames_SelectorUpgrader.GetInstance().IsAnyBonusGameActive());
		long gold = Gold();
		// Matching "tap SpinButton\n" rules out the ": blocked" reply, and the gold change shows
		// that a real spin happened.
		Assert.Contains("tap SpinButton\n", host.Do("tap SpinButton", "wait 8"));
		Assert.NotEqual(gold, Gold());
	}

	[Fact]
	public void X2_AfterAWin_DoublesTheStakeAndCashesOut_KeepsTheCards()
	{
		string prefs = TestHost.NewPrefsPath();
		GameHost host = TestHost.Start(prefs);
		host.EnterRoom();
		host.Do("tap SpinButton", "wait 8");
		// With the default seed the first spin wins 118 and offers the X2 game.
		Assert.Equal("118", host.Shown("TotalWinText"));
		Assert.True(host.ButtonShown("X2BonusGame_Button"));
		long gold = Gold();

		host.Do("tap X2BonusGame_Button", "wait 1");
		Assert.Equal("118", host.Shown("CurrentGoldAmount_Text"));
		// 236 is the stake doubled: 2 × 118.
		Assert.Equal("236", host.Shown("Potential_X2_GoldAmount_Text"));
		string card = Pick(host, "BlackButton");
		// A black pick wins on spades or clubs, so the stake rises to 236.
		Assert.True(card.StartsWith("s_") || card.StartsWith("c_"), card);
		Assert.Equal("236", host.Shown("CurrentGoldAmount_Text"));
		// The drawn card goes into the history slot_1.
		Assert.Equal(card, BonusGameX2_GuessCard.GetInstance().slot_1.spriteName);

		host.Do("tap CashOutButton", "wait 1");
		// The spin's 118 was already in gold (a miss takes it back in a later test), so cashing
		// out 236 leaves gold only 118 higher.
		Assert.Equal(gold + 118, Gold());
		Assert.False(host.ButtonShown("CashOutButton"));
		Assert.False(host.ButtonShown("X2BonusGame_Button"));

		// A relaunch on the same prefs shows the same card in the history, so the history is
		// saved.
		host = TestHost.Start(prefs);
		host.EnterRoom();
		Assert.Equal(card, BonusGameX2_GuessCard.GetInstance().slot_1.spriteName);

		// A stake whose x4 passes the int range is shown in full.
		BonusGameX2_GuessCard.GetInstance().RunGame(600000000);
		// 600000000 × 4 = 2400000000, which is above int's 2147483647, so the text must show the
		// full product without wrapping.
		Assert.Equal("2400000000", BonusGameX2_GuessCard.GetInstance().mPotential_X4_GoldAmount_Text.text);
	}

	[Fact]
	public void X2_ColourPaysTwice_SuitFourTimes_AMissTakesTheStake()
	{
		GameHost host = TestHost.Start(seed: 5);
		host.EnterRoom();
		// Seed 5 gives a fixed run; up to 20 spins are tried until a win offers the X2 game.
		for (int spin = 0; spin < 20 && !host.ButtonShown("X2BonusGame_Button"); ++spin)
			host.Do("tap SpinButton", "wait 8");
		host.Do("tap X2BonusGame_Button", "wait 1");
		long stake = long.Parse(host.Shown("CurrentGoldAmount_Text"));
		long gold = Gold();

		string[] buttons = { "RedButton", "RedHeartButton", "BlackButton", "BlackSpadeButton", "RedDiamondButton", "BlackClubButton" };
		// These are each button's winning suits: two letters are a colour that pays ×2, one letter
		// a suit that pays ×4; for example, BlackSpadeButton with an "s_" card hits, and 100
		// becomes 400.
		string[] wins = { "dh", "h", "sc", "s", "d", "c" };
		long current = stake;
		bool sawX2 = false, sawX4 = false;
		// The buttons are tried in turn until a miss sets current to 0, which ends the loop; at
		// every step the shown amount must match current.
		for (int i = 0; current > 0; i = (i + 1) % buttons.Length)
		{
			string card = Pick(host, buttons[i]);
			bool hit = wins[i].IndexOf(card[0]) >= 0;
			int times = wins[i].Length == 2 ? 2 : 4;
			current = hit ? current * times : 0;
			sawX2 |= hit && times == 2;
			sawX4 |= hit && times == 4;
			Assert.Equal(current.ToString(), host.Shown("CurrentGoldAmount_Text"));
		}
		Assert.True(sawX2 && sawX4);
		// Seed 5 must give both a ×2 and a ×4 hit before the miss, and the whole first stake is
		// lost from gold.
		Assert.Equal(gold - stake, Gold());
		Assert.Equal("0", host.Shown("TotalWinText"));

		// Picks are taken no more; leaving takes nothing more.
		host.Do("tap RedButton", "wait 1", "tap CanShowAds_GameOver_Exit", "wait 1");
		Assert.Equal(gold - stake, Gold());
		Assert.False(host.ButtonShown("RedButton"));
	}

	[Fact]
	public void X2_LostStake_AnAdGivesItBack_OfflineNoOffer()
	{
		GameHost host = TestHost.Start();
		host.EnterRoom();
		host.Do("tap SpinButton", "wait 8", "tap X2BonusGame_Button", "wait 1");
		long gold = Gold();
		Pick(host, "RedButton");
		// The miss takes the 118 from gold, and the offer names that amount.
		Assert.Equal(gold - 118, Gold());
		Assert.Equal("118 coins", host.Shown("lb_Watch_Ad_Coins"));
		// Cash Out lies under the game-over panel: the stake is not taken again.
		host.Do("tap CashOutButton", "wait 1");
		Assert.Equal(gold - 118, Gold());

		// The video covers the game: a second tap doesn't reach it.
		string ad = host.Do("tap CanShowAds_GameOver_ShowAds", "tap CanShowAds_GameOver_ShowAds", "wait 1");
		Assert.Single(ad.Split('\n'), line => line.Contains("video shown"));
		Assert.Contains("tap CanShowAds_GameOver_ShowAds: blocked", ad);
		Assert.False(host.ButtonShown("ShownAds_GameOver_Collect"));
		host.Do("wait 3", "tap ShownAds_GameOver_Collect", "wait 1");
		// Collecting puts the stake back in gold and the total win back to 118.
		Assert.Equal(gold, Gold());
		Assert.Equal("118", host.Shown("TotalWinText"));

		host = TestHost.Start(offline: true);
		host.EnterRoom();
		host.Do("tap SpinButton", "wait 8", "tap X2BonusGame_Button", "wait 1");
		Pick(host, "RedButton");
		// Offline the game-over panel has only the plain exit.
		Assert.True(host.ButtonShown("NoAds_GameOver_Exit"));
		Assert.False(host.ButtonShown("CanShowAds_GameOver_ShowAds"));
	}

	[Fact]
	public void PrizeWheel_SpinsAReward_AdGivesAnotherSpin_EndBannerCreditsTheTotal()
	{
		GameHost host = StartBonusGame(pick: s => s.mPrizeWheel_IsDebugged = true);
		Assert.True(host.ButtonShown("SpinWheelButton"));
		long gold = Gold();

		host.Do("tap SpinWheelButton", "wait 1");
		// msGoldCoins keeps the wheel's running total, so each read is the sum won so far.
		int first = Example_Reward.msGoldCoins;
		Assert.True(first >= 100);
		Assert.Equal(first.ToString(), host.Shown("PrizeWheel_ScoreText"));
		// Yes plays an ad for another spin, whose reward adds to the total.
		Assert.Contains("video shown", host.Do("tap PrizeWheel_ShowAdsPopUp_Yes", "wait 4"));
		host.Do("tap SpinWheelButton", "wait 1");
		int total = Example_Reward.msGoldCoins;
		Assert.True(total > first);

		// No ends the game: the end banner shows the total, and gold receives it once within 4 s.
		host.Do("tap PrizeWheel_ShowAdsPopUp_No", "wait 2");
		Assert.Equal("PRIZE WHEEL WIN", host.Shown("MiniGame_PrizeWheel_EndBanner_Title"));
		Assert.Equal(total.ToString(), host.Shown("PrizeWheel_WinCoins"));
		host.Do("wait 4");
		Assert.Equal(gold + total, Gold());
		AssertPlaysOn(host);
	}

	[Fact]
	public void TreasureHunt_ThreeChests_OneAdRound_ThenNoOffer()
	{
		GameHost host = StartBonusGame(pick: s => s.mTreasureHunt_IsDebugged = true);
		long gold = Gold();
		// With the repeated tap on Chest0, three different chests are opened before the ad offer.
		host.Do("tap Chest0", "tap Chest0", "tap Chest4", "tap Chest8", "wait 1");
		Assert.NotNull(host.Shown("Chest4_RewardText"));
		Assert.Equal(Example_Reward.msGoldCoins.ToString(), host.Shown("TreasureHunt_ScoreText"));
		Assert.True(host.ButtonShown("TreasureHunt_ShowAdsPopUp_Yes"));

		// The ad round opens one more chest; after it no offer comes back, and the end banner
		// shows the total.
		host.Do("tap TreasureHunt_ShowAdsPopUp_Yes", "wait 4", "tap Chest1", "wait 2.5");
		int total = Example_Reward.msGoldCoins;
		Assert.NotNull(host.Shown("Chest1_RewardText"));
		Assert.False(host.ButtonShown("TreasureHunt_ShowAdsPopUp_Yes"));
		Assert.Equal("TREASURE HUNT WIN", host.Shown("MiniGame_TreasureHunt_EndBanner_Title"));
		Assert.Equal(total.ToString(), host.Shown("TreasureHunt_WinCoins"));
		host.Do("wait 3");
		Assert.Equal(gold + total, Gold());
		AssertPlaysOn(host);
	}

	[Fact]
	public void FruitGame_SlicedFruitScores_AdAndPaidRestartsAddGoldOnce_EndBannerCredits()
	{
		GameHost host = TestHost.Start();
		host.EnterRoom();
		FN.BonusGameFNController fn = FN.BonusGameFNController.GetInstance();
		// A 2 s round keeps each fruit round short.
		fn.mRoundTime = 2f;
		BonusGames_SelectorUpgrader.GetInstance().mFruitNinja_IsDebugged = true;
		SteerBonus(true);
		host.Do("tap SpinButton", "wait 8");
		SteerBonus(false);
		long gold = Gold();

		host.Do("tap Fruit0", "wait 0.9", "tap Fruit1", "wait 0.1", "tap Fruit1");
		Assert.Equal("8", host.Shown("FN_ScoresText"));
		host.Do("wait 2");
		Assert.True(host.ButtonShown("FN_ShowAdsPopUp_Yes"));
		// An unpaid purchase gives no round.
		host.Do("tap FN_ShowAdsPopUp_BuyFN_1", "wait 1");
		Assert.True(host.ButtonShown("FN_ShowAdsPopUp_Yes"));
		Assert.Equal("8", host.Shown("FN_ScoresText"));

		host.Do("tap FN_ShowAdsPopUp_Yes", "wait 4");
		// The ad round adds 500: 8 becomes 508.
		Assert.Equal("508", host.Shown("FN_ScoresText"));
		// A paid round: its gold joins the score and is credited once, with the score.
		host.Do("wait 2", "tap FN_ShowAdsPopUp_BuyFN_1");
		// Entry 9 of the payment manager's parameters is the product behind
		// FN_ShowAdsPopUp_BuyFN_1; paying it adds 15000 to the score (508 becomes 15508), while
		// gold stays put until the end banner.
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.TestCompletePurchase(AndroidPaymentManager.GetInstance().mPurchaseParams[9].GetSKU());
		host.Do("wait 0.1");
		Assert.Equal("15508", host.Shown("FN_ScoresText"));
		Assert.Equal(gold, Gold());
		host.Do("wait 2", "tap FN_ShowAdsPopUp_No", "wait 1");
		Assert.Equal("FRUIT NINJA WIN", host.Shown("MiniGame_FruitNinja_EndBanner_Title"));
		Assert.Equal("15508", host.Shown("FruitNinja_WinCoins"));
		host.Do("wait 3");
		// The 15508 arrives once, together with the score, when the banner closes.
		Assert.Equal(gold + 15508, Gold());
		AssertPlaysOn(host);
	}

	[Fact]
	public void Offline_ABonusGameEndsWithoutAnOffer()
	{
		GameHost host = StartBonusGame(offline: true, pick: s => s.mPrizeWheel_IsDebugged = true);
		long gold = Gold();
		host.Do("tap SpinWheelButton", "wait 1");
		// Offline no extra-spin offer appears; the game ends on its own and pays its total within
		// 6 s.
		Assert.False(host.ButtonShown("PrizeWheel_ShowAdsPopUp_Yes"));
		int total = Example_Reward.msGoldCoins;
		host.Do("wait 6");
		Assert.Equal(gold + total, Gold());
	}

	[Fact]
	public void BonusGames_TakeTurns()
	{
		GameHost host = TestHost.Start();
		host.EnterRoom();
		BonusGames_SelectorUpgrader selector = BonusGames_SelectorUpgrader.GetInstance();
		string order = "";
		for (int i = 0; i < 4; ++i)
		{
			// Four preselections: the first three must be T, P and F in rotation order, found
			// inside TPFTPF, and the fourth repeats the first, so the cycle is three long.
			selector.PreselectNextBonusGame();
			order += selector.IsSelectedBonusGame_TreasureHunt() ? "T" : selector.IsSelectedBonusGame_PrizeWheel() ? "P" : selector.IsSelectedBonusGame_FruitNinja() ? "F" : "?";
		}
		Assert.Contains(order.Substring(0, 3), "TPFTPF");
		Assert.Equal(order[0], order[3]);
	}

	[Fact]
	public void Level_RaisesTheRewards()
	{
		GameHost host = TestHost.Start();
		host.EnterRoom();
		BonusGames_SelectorUpgrader selector = BonusGames_SelectorUpgrader.GetInstance();
		SceneSlotGame scene = SceneSlotGame.GetInstance();
		MiniGame_Reward reward = scene.mBonusGame_NGUI_PrizeWheel.GetComponentInChildren<PrizeWheel>(true).mRewards[0];
		MiniGame_Reward small = scene.mBonusGame_UI_TreasureHunt.GetComponentInChildren<TreasureHunt>(true).mRewards[0];
		// The base values are 100 for the first wheel reward and 50 for the first chest reward.
		Assert.Equal(100, reward.mOriginRewardValue);
		Assert.Equal(50, small.mOriginRewardValue);

		int[] levels = { 1, 10, 30 };
		int[] wheel = { 100, 150, 300 };
		int[] hunt = { 50, 100, 150 };
		// Per level the wheel pays 100, 150 and 300 (×1, ×1.5, ×3) and the chest pays 50, 100 and
		// 150 (×1, ×2, ×3).
		for (int i = 0; i < levels.Length; ++i)
		{
			PlayerPrefsUtility.SetInt_LevelPlaying(levels[i]);
			Assert.Equal(wheel[i], selector.GetI2_PrizeWheel_RewardPerLevel(reward));
			Assert.Equal(hunt[i], selector.GetI2_TreasureHunt_RewardPerLevel(small));
		}

		// The fruit game takes the reached tier (as it does when it starts).
		FN.BonusGameFNController fn = FN.BonusGameFNController.GetInstance();
		// The loop leaves the level at 30, so the fruit game's upgrade to that tier gives 20 per
		// fruit and a combo multiplier of 3.
		BonusGames_SelectorUpgrader.FN_RewardUpgrader.UpgradeRewards(selector.mFruitNinjaUpgradeStack, selector);
		Assert.Equal(20, fn.mScoresPerFruit);
		Assert.Equal(3f, fn.mScoresPerComboMultiplier);
	}
}
