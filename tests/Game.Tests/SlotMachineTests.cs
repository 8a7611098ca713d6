/*
 * Plays the slot machine through a GameHost by feeding it command strings such as tap, press,
 * release, wait and screen, then checks the on-screen labels and the machine's own fields. Each
 * test starts a fresh host and, except for J2, enters room 0 before touching the machine. Rig
 * steers outcomes by turning off the probability and wild-chance controllers and leaving a single
 * nonzero-frequency symbol on each reel. Rig runs after the room is entered, since Machine reads
 * the selected game from the SceneSlotGame singleton. Settle waits for the machine to become
 * spinable again before the next spin.
 */
using System.Collections.Generic;
using System.Linq;
using BE;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The slot machine (issue 4): rooms, spins, lines and bets, auto-spin, free spins, win splashes,
/// win lines, pay table and the probability controller. Outcomes are steered through the
/// machine's own symbol frequencies, with the chance controllers suspended by their own flags.
/// </summary>
public class SlotMachineTests
{
	// Indices in SlotGame.Symbols: scatter, wild, Symbol_1..Symbol_10, wild x2, bonus.
	const int Scatter = 0, Wild = 1, S1 = 2, S2 = 3, S4 = 5, S5 = 6, S8 = 9, S9 = 10, S10 = 11, Wild2X = 12;

	/// <summary>
	/// Looks the machine up through the singleton on every call, so it always returns whichever
	/// game is selected at that moment.
	/// </summary>
	static SlotGame Machine()
	{
		return SceneSlotGame.GetInstance().GetSelectedSlotGame();
	}

	/// <summary>
	/// Reel i lands only reelSymbols[i] on every row.
	/// </summary>
	static SlotGame Rig(params int[] reelSymbols)
	{
		SlotGame game = Machine();
		// Both controllers are suspended first, because J32 shows that a suspended controller
		// leaves hand-set chances alone while a running one rewrites them.
		game.mSlotGameProbabilityController.mServiceIsSuspended = true;
		game.mWildChanceController.mIsServiceSuspended = true;
		// Each listed reel gets frequency 1 for its one symbol and 0 for every other symbol; for
		// example, Rig(S1, S1, S1, S2, S2) makes reels 0–2 land only Symbol_1 and reels 3–4 land
		// only Symbol_2.
		for (int s = 0; s < game.Symbols.Count; ++s)
			for (int reel = 0; reel < reelSymbols.Length; ++reel)
				game.Symbols[s].frequency[reel] = s == reelSymbols[reel] ? 1f : 0f;
		return game;
	}

	/// <summary>
	/// Uses a new temporary prefs file and the default seed 1, then waits past the start ad, taps
	/// Room0 and waits for the machine to load.
	/// </summary>
	static GameHost InRoom()
	{
		GameHost host = TestHost.Start();
		host.EnterRoom();
		return host;
	}

	/// <summary>
	/// Runs frames until the running spin stopped and every splash has ended.
	/// </summary>
	static void Settle(GameHost host)
	{
		// Polls in 0.1 s steps for at most 300 steps, which is 30 s of game time, and stops early
		// once the machine is spinable. It raises no error itself when time runs out, so the
		// caller's asserts catch a machine that is still busy.
		for (int i = 0; i < 300 && !Machine().Spinable(); ++i)
			host.Do("wait 0.1");
	}

	static void SetLines(GameHost host, int lines)
	{
		// Only ever lowers the count: it taps minus until mLineCount is no greater than the
		// target, and a target above the current count leaves the lines unchanged.
		while (Machine().mLineCount > lines)
			host.Do("tap LinesMinusButton");
	}

	[Fact]
	public void J2_OpenRoomLoadsMachine_LockedRoomNeedsLevel_MenuBackToLobby()
	{
		GameHost host = TestHost.Start();
		// The first 6 s covers the first launch's start ad. A locked room shows its level
		// requirement and selects no game.
		host.Do("wait 6", "tap Room4", "wait 1");
		Assert.Equal("16 Level", host.Shown("Room4_LockText"));
		Assert.False(SceneSlotGame.GetInstance().IsSlotGameSelected());

		host.Do("tap Room0", "wait 3");
		Assert.True(SceneSlotGame.GetInstance().IsSlotGameSelected());
		Assert.Equal("25", host.Shown("LineText"));
		Assert.True(host.ButtonShown("SpinButton"));
		Assert.False(host.ButtonShown("Room0"));

		host.Do("tap MenuButton", "wait 1", "tap ToLobbyButton", "wait 5");
		Assert.False(SceneSlotGame.GetInstance().IsSlotGameSelected());
		Assert.True(host.ButtonShown("Room0"));
		Assert.False(host.ButtonShown("SpinButton"));
	}

	[Fact]
	public void J4_SpinTakesBetStopsReelsInTurnAndPaysLines()
	{
		GameHost host = InRoom();
		SlotGame game = Rig(S1, S1, S1, S2, S2);
		host.Do("tap SpinButton");
		// The bet is taken when the spin starts: 25 lines times bet 1 is 25, taken from the 3000
		// starting gold.
		Assert.Equal(3000 - 25, SceneSlotGame.GetInstance().mGold);

		// The step at which each reel stopped: one after another, left to right.
		var stopStep = new int[5];
		// Steps start at 1 so that 0 can mean "not stopped yet". The loop ends as soon as every
		// reel has a step, or after 199 polls of 0.05 s.
		for (int step = 1; step < 200 && stopStep.Contains(0); ++step)
		{
			host.Do("wait 0.05");
			for (int reel = 0; reel < 5; ++reel)
				if (stopStep[reel] == 0 && game.Reels[reel].IsCompleted())
					stopStep[reel] = step;
		}
		// Strictly increasing steps mean that no two reels stopped within the same 0.05 s poll.
		for (int reel = 1; reel < 5; ++reel)
			Assert.True(stopStep[reel - 1] < stopStep[reel], string.Join(",", stopStep));

		// Each of the 25 lines: three Symbol_1 pay 8 x bet 1.
		host.Do("wait 3");
		Assert.Equal(25, game.mLineWinItems.Count);
		// 25 paying lines times 8 gives 200, so 2975 + 200 = 3175, which the balance label also
		// shows.
		Assert.Equal(3000 - 25 + 200, SceneSlotGame.GetInstance().mGold);
		Assert.Equal("Win 25 Lines", host.Shown("InfoPanel_Text"));
		Assert.Equal("200", host.Shown("TotalWinText"));
		Assert.Equal("3175", host.Shown("GoldBalanceText"));
	}

	[Fact]
	public void J4_SpinWithTooLittleGold_OpensBuyCoinsBanner()
	{
		GameHost host = InRoom();
		// 24 is one short of the default total bet of 25 lines at bet 1.
		SceneSlotGame.GetInstance().SetGold(24);
		host.Do("tap SpinButton", "wait 1");
		Assert.True(SceneSlotGame.GetInstance().mBuyCoinsBanner.activeSelf);
		Assert.True(host.ButtonShown("BuyCoinsBanner_Close"));
		Assert.Equal(24, SceneSlotGame.GetInstance().mGold);
		Assert.False(Machine().IsSpining());
		// Calling Spin directly also returns NoGold, so the machine refuses the spin itself, not
		// just the button.
		Assert.Equal(SlotReturnCode.NoGold, Machine().Spin());
	}

	[Fact]
	public void J4_EachWinFliesItsCoinsIntoTheTrigger_ThenTheManagerHides()
	{
		GameHost host = InRoom();
		Rig(S1, S1, S1, S2, S2);
		GameObject manager = SceneSlotGame.GetInstance().mCoinPathManager_GO;
		// Two wins in a row check that the coin manager resets after each one.
		for (int win = 0; win < 2; ++win)
		{
			host.Do("tap SpinButton");
			for (int i = 0; i < 100 && !manager.activeSelf; ++i)
				host.Do("wait 0.1");
			Assert.True(manager.activeSelf);

			// The first coin in makes the explosion, the last one hides the manager and clears the effects.
			int explosions = 0;
			for (int i = 0; i < 50 && manager.activeSelf; ++i)
			{
				host.Do("wait 0.1");
				// Keeps the largest number of explosion clones seen in any one poll, so a result
				// of 1 means one appeared and never more than one at a time.
				explosions = System.Math.Max(explosions, Player.AllGameObjects().Count(go => go.name == "CoinExplosion(Clone)"));
			}
			Assert.False(manager.activeSelf);
			Assert.Equal(1, explosions);
			host.Do("wait 0.1");
			// The extra 0.1 s after the manager hides gives the cleanup time to remove every coin,
			// coin particle and explosion clone.
			Assert.DoesNotContain(Player.AllGameObjects(), go => go.name.StartsWith("Coin(") || go.name.StartsWith("CoinParticle(") || go.name.StartsWith("CoinExplosion("));
		}
	}

	[Fact]
	public void J5_LinesBetAndMaxLines_UpdateLabels()
	{
		GameHost host = InRoom();
		// Two minus taps take the lines from 25 to 23 and one plus tap raises the bet from 1 to 3,
		// so the total is 23 × 3 = 69.
		host.Do("tap LinesMinusButton", "tap LinesMinusButton", "tap BetPlusButton");
		Assert.Equal("23", host.Shown("LineText"));
		Assert.Equal("3", host.Shown("BetText"));
		Assert.Equal("69", host.Shown("TotalBetText"));

		// Level 1 unlocks bets 1 and 3 only; lines stay within 1..25.
		host.Do("tap BetPlusButton", "tap MaxLineButton", "tap LinesPlusButton");
		Assert.Equal("25", host.Shown("LineText"));
		Assert.Equal("3", host.Shown("BetText"));
		Assert.Equal("75", host.Shown("TotalBetText"));

		host.Do("tap BetMinusButton", "tap BetMinusButton");
		Assert.Equal("1", host.Shown("BetText"));
		Assert.Equal("25", host.Shown("TotalBetText"));
	}

	[Fact]
	public void J6_HoldSpinAutoSpinsUntilStop()
	{
		GameHost host = InRoom();
		// No run starts on the first reel, so the spins win nothing and the gold drops by exactly
		// 25 per spin.
		Rig(S1, S2, S1, S2, S1);
		// Holding spin for 1 s starts auto-spin, which swaps the spin button for the stop button.
		host.Do("press SpinButton", "wait 1", "release SpinButton");
		Assert.True(host.ButtonShown("StopButton"));
		Assert.False(host.ButtonShown("SpinButton"));

		host.Do("wait 10");
		long gold = SceneSlotGame.GetInstance().mGold;
		// At least three bets must be gone after 10 s; the message works out the spin count as
		// (3000 − gold) / 25.
		Assert.True(gold <= 3000 - 3 * 25, "spun " + (3000 - gold) / 25 + " times");

		host.Do("tap StopButton");
		Settle(host);
		// Gold is read only after stopping and settling, so an unchanged balance 5 s later proves
		// that no new spin started.
		gold = SceneSlotGame.GetInstance().mGold;
		host.Do("wait 5");
		Assert.True(host.ButtonShown("SpinButton"));
		Assert.Equal(gold, SceneSlotGame.GetInstance().mGold);
	}

	[Fact]
	public void J7_ScattersGiveFreeSpinsThatRunByThemselves()
	{
		GameHost host = InRoom();
		// A scatter on reel 0 followed by unmatched symbols pays no line win and starts a session
		// of three free spins.
		SlotGame game = Rig(Scatter, S1, S2, S1, S2);
		host.Do("tap SpinButton");
		for (int i = 0; i < 100 && game.IsSpining(); ++i)
			host.Do("wait 0.1");
		Assert.True(game.IsInFreeSpin());
		Assert.Equal(3, game.mFreeSpinTotalCount);

		// The free spins win 200 each and take no bet.
		Rig(S1, S1, S1, S2, S2);
		string seen = host.Do("screen", "wait 0.5", "screen");
		Assert.Contains("FreeSpin_Title: FREE SPINS", seen);
		Assert.Contains("FreeSpinNum3: 3", seen);

		var infos = new HashSet<string>();
		string end = null;
		// Polls every 0.5 s for up to 50 s. Substring(16) removes "InfoPanel_Text: " and
		// Substring(21) removes "FreeSpinEndLableWon: ".
		for (int i = 0; i < 100 && end == null; ++i)
		{
			foreach (string line in host.Do("wait 0.5", "screen").Split('\n'))
			{
				if (line.StartsWith("InfoPanel_Text: Free Spin"))
					infos.Add(line.Substring(16).Trim());
				if (line.StartsWith("FreeSpinEndLableWon: "))
					end = line.Substring(21).Trim();
			}
		}
		// Each of the three free spins pays 200, so 3 × 200 = 600.
		Assert.Equal("600", end);
		Assert.Equal(new[] { "Free Spin 1 of 3", "Free Spin 2 of 3", "Free Spin 3 of 3" }, infos.OrderBy(x => x).ToArray());
		Assert.False(game.IsInFreeSpin());
		// Only the triggering spin's 25 was taken, so 2975 + 600 = 3575.
		Assert.Equal(3000 - 25 + 600, SceneSlotGame.GetInstance().mGold);
	}

	[Fact]
	public void J8_FiveInRowThenMegaJackpotCountsUp()
	{
		GameHost host = InRoom();
		// Five Symbol_10 on every line first shows the 5-in-a-row splash, and the mega jackpot
		// splash then replaces it.
		Rig(S10, S10, S10, S10, S10);
		host.Do("tap SpinButton");
		string fiveInRow = null;
		for (int i = 0; i < 100 && fiveInRow == null; ++i)
		{
			host.Do("wait 0.1");
			fiveInRow = host.Shown("5InRow_Title");
		}
		Assert.Equal("5 IN A ROW", fiveInRow);
		Assert.Null(host.Shown("MegaJackpot_Title"));

		string title = null;
		for (int i = 0; i < 100 && title == null; ++i)
		{
			host.Do("wait 0.1");
			title = host.Shown("MegaJackpot_Title");
		}
		Assert.Equal("MEGA JACKPOT", title);
		Assert.Null(host.Shown("5InRow_Title"));

		// 25 lines x 1600 x bet 1, counted up over 2 s after a 0.5 s delay.
		host.Do("wait 1.5");
		// After 1.5 s the count-up is partway through, so the label lies strictly between 0 and
		// 40000.
		int shown = int.Parse(host.Shown("MegaJackpot_WinGoldText"));
		Assert.InRange(shown, 1, 39999);
		host.Do("wait 1.5");
		Assert.Equal("40000", host.Shown("MegaJackpot_WinGoldText"));
	}

	[Fact]
	public void J8_WinKindFollowsWinOverTotalBet()
	{
		GameHost host = InRoom();
		// With one line at bet 1 the total bet is 1, so each case's win is directly its multiple
		// of the total bet.
		SetLines(host, 1);
		// One line, bet 1: 15 is big (x10), 40 mega (x25), 50 jackpot (x50).
		var cases = new[] {
			(new[] { S4, S4, S4, S1, S2 }, "BigWin_Title"),
			(new[] { S8, S8, S8, S1, S2 }, "MegaWin_Title"),
			(new[] { S5, S5, S5, S5, S1 }, "Jackpot_Title"),
		};
		foreach (var (reels, banner) in cases)
		{
			Rig(reels);
			host.Do("tap SpinButton");
			var seen = new HashSet<string>();
			// The first two polls always run, so the spin that was just tapped is not taken as
			// already finished. After that, polling stops once the machine is spinable, or after
			// 15 s.
			for (int i = 0; i < 60 && (i < 2 || !Machine().Spinable()); ++i)
			{
				string screen = host.Do("wait 0.25", "screen");
				foreach (string name in new[] { "BigWin_Title", "MegaWin_Title", "Jackpot_Title", "MegaJackpot_Title", "5InRow_Title" })
					if (screen.Contains(name + ": "))
						seen.Add(name);
			}
			// Exactly one kind of splash may show, and it must be the expected one.
			Assert.Equal(new[] { banner }, seen.ToArray());
		}
	}

	[Fact]
	public void J9_EachWinningLineGetsALineEffect()
	{
		GameHost host = InRoom();
		// With three lines and Symbol_1 on the first three reels of every row, each active line
		// wins.
		SetLines(host, 3);
		Rig(S1, S1, S1, S2, S2);
		host.Do("tap SpinButton");
		for (int i = 0; i < 100 && Machine().IsSpining(); ++i)
			host.Do("wait 0.05");
		host.Do("wait 0.1");
		Assert.Equal("Win 3 Lines", host.Shown("InfoPanel_Text"));
		// Counts one active win-line effect for each winning line.
		Assert.Equal(3, Player.AllGameObjects().Count(go => go.name.StartsWith("WinLineEffect") && go.name.Contains("Active")));
	}

	[Fact]
	public void J10_PayTableFilledFromMachine()
	{
		GameHost host = InRoom();
		SlotGame game = Machine();
		string symbols = host.Do("tap PayTableButton", "wait 0.5", "screen");
		// Collects the Text5 column with its "Text5: " prefix removed, in screen order.
		var fives = symbols.Split('\n').Where(l => l.StartsWith("Text5: ")).Select(l => l.Substring(7).Trim()).ToArray();
		// The expected labels are reward[4] of each of the first ten simple symbols, formatted
		// with thousands separators and prefixed with x.
		var expected = Enumerable.Range(0, 10).Select(i => "x" + game.GetSymbolSimple(i).reward[4].ToString("#,##0")).ToArray();
		Assert.Equal(expected, fives);
		Assert.Contains("Text2: x8", symbols);

		host.Do("tap PayTableSymbol_Next", "wait 0.5");
		Assert.True(host.ButtonShown("PayTableBonus_BackToGame"));
		Transform bonusRoot = PayTableBonus_Panel.GetInstance().mSymbolsRoot;
		// The bonus page shows one child for every symbol in the machine.
		Assert.Equal(game.Symbols.Count, bonusRoot.childCount);

		string lines = host.Do("tap PayTableBonus_Next", "wait 0.5", "screen");
		// The lines page shows one "ID: " entry for each of the machine's lines.
		Assert.Equal(game.Lines.Count, lines.Split('\n').Count(l => l.StartsWith("ID: ")));
		host.Do("tap PayTableLine_BackToGame", "wait 0.5");
		Assert.False(host.ButtonShown("PayTableLine_BackToGame"));
		Assert.True(host.ButtonShown("SpinButton"));
	}

	[Fact]
	public void J32_ScatterAndBonusChancesRiseWithSpinsAndTime()
	{
		GameHost host = InRoom();
		SlotGame game = Machine();
		SlotGameProbabilityController ctrl = game.mSlotGameProbabilityController;
		ctrl.ChangeScatterSymbolParams(2, 6, 9, 13, 20, new FloatRange(1f, 1f), new IntRange(1, 1));
		ctrl.ChangeBonusSymbolParams(2, 9, 13, 20, new FloatRange(1f, 1f), new IntRange(1, 1));
		ctrl.mNextFreeSpin_SpinsRange.ReMutate();
		ctrl.mNextFreeSpin_TimeRange.ReMutate();
		ctrl.mNextBonusGame_SpinsRange.ReMutate();
		ctrl.mNextBonusGame_TimeRange.ReMutate();
		System.Func<float> scatter = () => game.GetSymbolFromTableByType(SymbolType.Scatter).GetFrequency();
		System.Func<float> bonus = () => game.GetSymbolFromTableByType(SymbolType.Bonus).GetFrequency();

		// Spins used up but time left: no raise.
		ctrl.OnSpinnedSlotGame();
		host.Do("wait 0.5");
		// One spin and 0.5 s leave both chances at their base value of 2.
		Assert.Equal(2f, scatter());
		Assert.Equal(2f, bonus());

		host.Do("wait 1");
		// Once 1.5 s have passed, both chances rise to 9 with no further spin.
		Assert.Equal(9f, scatter());
		Assert.Equal(9f, bonus());

		for (int i = 0; i < 3; ++i)
			ctrl.OnSpinnedSlotGame();
		host.Do("wait 0.1");
		// Three more spins raise both chances to 13, and the next three raise them to 20.
		Assert.Equal(13f, scatter());
		Assert.Equal(13f, bonus());

		for (int i = 0; i < 3; ++i)
			ctrl.OnSpinnedSlotGame();
		host.Do("wait 0.1");
		Assert.Equal(20f, scatter());
		Assert.Equal(20f, bonus());

		// A finished free-spin session and bonus game start the counters over.
		ctrl.OnFreeSpinFinished();
		ctrl.OnBonusGameEnded();
		host.Do("wait 0.1");
		// Ending the free-spin session and the bonus game puts both chances back to 2.
		Assert.Equal(2f, scatter());
		Assert.Equal(2f, bonus());

		// Suspended, the chances are left as they are.
		ctrl.mServiceIsSuspended = true;
		// While suspended, the controller keeps a hand-set chance, which is what Rig depends on.
		game.SetSymbolFromTableByType_Chance(SymbolType.Scatter, 50f);
		host.Do("wait 0.1");
		Assert.Equal(50f, scatter());
	}

	[Fact]
	public void Rules_WildStandsInAndShortRunsPayNothing()
	{
		GameHost host = InRoom();
		// One line at bet 1 makes the spin's win equal to that one line's pay.
		SetLines(host, 1);
		// Each case: the middle line's reels and the gold it pays at bet 1.
		var cases = new[] {
			(new[] { Wild, S1, S1, S2, S1 }, 8L),      // wild + two Symbol_1: three Symbol_1
			(new[] { S1, Wild, S1, Wild, S2 }, 25L),   // wilds inside the run
			(new[] { Wild2X, S1, S1, S2, S1 }, 16L),   // wild x2 doubles
			(new[] { S1, S1, S2, S1, S1 }, 0L),        // two Symbol_1 pay nothing
			(new[] { S9, S9, S2, S1, S1 }, 3L),        // two Symbol_9 pay 3
			(new[] { S2, S1, S1, S1, S1 }, 0L),        // the run starts on the first reel
			(new[] { Scatter, S1, S1, S1, S1 }, 0L),   // a scatter does not stand in
		};
		foreach (var (reels, pay) in cases)
		{
			Rig(reels);
			long before = SceneSlotGame.GetInstance().mGold;
			// The 0.1 s wait lets the spin begin, so Settle does not return while the machine is
			// still spinable from before the tap.
			host.Do("tap SpinButton", "wait 0.1");
			Settle(host);
			Assert.Equal(pay, Machine().mCurrentSpinWinGoldAmount);
			// The bet of 1 is taken and the line's pay is added, so an example case paying 8 ends
			// at before − 1 + 8.
			Assert.Equal(before - 1 + pay, SceneSlotGame.GetInstance().mGold);
		}
	}
}
