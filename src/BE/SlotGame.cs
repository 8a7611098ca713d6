/*
 * Runs one slot machine round from bet to splashes. Spin charges the total bet outside free spins,
 * draws every reel's rows by weighted random choice from the symbol frequencies, and starts the
 * reels with staggered delays and longer runs once two scatters or bonuses are due.
 * UpdateBySceneSlotGame runs every frame: it reports each reel stop, shakes the still-spinning
 * reels when a feature is one symbol away, and, once all reels stop, pays the active lines, awards
 * free spins, sets flags in mSplashStack and starts the win-line show. While mIsResultPending is
 * set, the stack is walked one set flag at a time until OnAllSplashesEnd, and only then does
 * Spinable return true again. StartBySceneSlotGame must run before any other call.
 */
using System.Collections.Generic;
using Data;
using UnityEngine;
using UnityEngine.UI;

namespace BE
{
	/// <summary>
	/// The reel machine on the slot_game prefab root. SceneSlotGame starts it, drives it every
	/// frame and asks it to spin; it moves the reels, pays the lines, awards free spins and bonus
	/// games, shows the win lines and walks the splash stack.
	/// </summary>
	public class SlotGame : MonoBehaviour
	{
		public enum WinPopupType
		{
			None,
			Simple,
			BigWin,
			MegaWin,
			JackPot,
			MegaJackPot
		}

		// Prefab order of SlotGameLoadParams: scatter, wild, 1..10, wild x2, bonus.
		private const int mcFirstSimpleIndex = 2;
		private const int mcSimpleCount = 10;

		// Symbol_1 is the most frequent and pays least, Symbol_10 the rarest and pays most.
		private static readonly float[] msSimpleFrequencies = { 40f, 35f, 30f, 25f, 20f, 16f, 12f, 8f, 5f, 3f };
		/// <summary>
		/// Pays per line bet for runs of 1 to 5 on a line, read as reward[matches - 1]; for
		/// example, three Symbol_10 at a bet of 10 pay 80 * 10 = 800.
		/// </summary>
		private static readonly string[] msSimpleRewards = {
			"0,0,8,25,80", "0,0,8,25,100", "0,0,12,30,120", "0,0,15,40,160", "0,0,20,50,200",
			"0,0,25,60,250", "0,0,30,100,400", "0,0,40,160,600", "0,3,60,250,1200", "0,8,80,400,1600"
		};

		// Row per reel; row 0 is the bottom row (SymbolPos[0]), 2 the top one.
		private static readonly int[,] msLines = {
			{1,1,1,1,1}, {2,2,2,2,2}, {0,0,0,0,0}, {2,1,0,1,2}, {0,1,2,1,0},
			{2,2,1,0,0}, {0,0,1,2,2}, {1,2,2,2,1}, {1,0,0,0,1}, {2,1,1,1,2},
			{0,1,1,1,0}, {1,2,1,0,1}, {1,0,1,2,1}, {2,1,2,1,2}, {0,1,0,1,0},
			{1,1,2,1,1}, {1,1,0,1,1}, {2,2,0,2,2}, {0,0,2,0,0}, {2,0,0,0,2},
			{0,2,2,2,0}, {1,2,0,2,1}, {1,0,2,0,1}, {2,0,2,0,2}, {0,2,0,2,0}
		};

		/// <summary>
		/// List order is the left-to-right order used by line evaluation, and each reel's Symbols
		/// list is indexed by the same row numbers that msLines uses.
		/// </summary>
		[Header("Reels (children of this object)")]
		public List<SlotReel> Reels = new List<SlotReel>();
		/// <summary>
		/// Rows drawn per reel in BuildResult; msLines addresses rows up to 2, so this must be at
		/// least 3.
		/// </summary>
		public int mRowCount = 3;

		/// <summary>
		/// Rebuilt by BuildSymbols; mResult stores indices into this list, so its order must follow
		/// the prefab order above.
		/// </summary>
		[HideInInspector] public List<Symbol> Symbols = new List<Symbol>();
		[HideInInspector] public List<Line> Lines = new List<Line>();

		[Header("Reel motion")]
		public float mSymbolSizeVerticalStep = 150f;
		public float mSymbolVerticalStep_Bump = 30f;
		public float mAcceleration = 8000f;
		public float mSpeedMax = 2500f;
		public float mFSAcceleration = 10000f;
		public float mFSSpeedMax = 3200f;
		public ReelStopParams mReelStopParams_BeforeBump_1stIteration = new ReelStopParams { mVelocityCurve = AnimationCurve.Linear(0f, 1f, 1f, 0.5f) };
		public ReelStopParams mReelStopParams_BeforeBump_2ndIteration = new ReelStopParams { mVelocityCurve = AnimationCurve.Linear(0f, 0.5f, 1f, 0.1f) };
		public ReelStopParams mReelStopParams_AfterBump = new ReelStopParams { mVelocityCurve = AnimationCurve.Linear(0f, 0.12f, 1f, 0.04f) };

		[Header("Spin timing")]
		public float mReelStartDelayStep = 0.1f;
		/// <summary>
		/// Reel i runs mReelSymbolsCount_First + i * mReelSymbolsCount_Step symbols; with 12 and 4,
		/// reel 0 runs 12 and reel 4 runs 28, so the reels stop left to right.
		/// </summary>
		public int mReelSymbolsCount_First = 12;
		public int mReelSymbolsCount_Step = 4;
		[Header("Extra symbols per reel after 2 scatters or 2 bonus symbols landed")]
		public int mReelSymbolsCount_Anticipation = 12;
		public float mVibrateAmplitude = 6f;
		public float mVibrateFrequency = 14f;

		[Header("Links")]
		public Canvas mThisCanvas;
		public RawImage mBackGround;
		public SlotGameProbabilityController mSlotGameProbabilityController;
		public WildChanceController mWildChanceController = new WildChanceController();

		/// <summary>
		/// Read in order: GetMaxAllowedBetIndex takes the last entry unlocked at the player's
		/// level, and UpdateBet indexes the table directly, so it needs at least one entry.
		/// </summary>
		[Header("Bets per line and the level that unlocks them")]
		public SlotBetItem[] mBetTable = {
			new SlotBetItem(1, 1), new SlotBetItem(3, 1), new SlotBetItem(5, 3), new SlotBetItem(10, 5),
			new SlotBetItem(25, 8), new SlotBetItem(50, 12), new SlotBetItem(100, 16), new SlotBetItem(250, 20),
			new SlotBetItem(500, 25), new SlotBetItem(1000, 30), new SlotBetItem(2500, 40), new SlotBetItem(5000, 50)
		};

		/// <summary>
		/// GetWinPopupType tests win / mTotalBetValue against these from MegaJackPot down, and the
		/// first threshold met wins.
		/// </summary>
		[Header("Win kinds by win / total bet")]
		public float mBigWinRatio = 10f;
		public float mMegaWinRatio = 25f;
		public float mJackPotRatio = 50f;
		public float mMegaJackPotRatio = 100f;

		[Header("Win lines")]
		public float mAllLinesShowTime = 2f;
		public float mSingleLineShowTime = 1.5f;
		public float mLinesSplashTime = 1f;
		public float mSymbolPulseScale = 0.12f;
		public float mSymbolPulseFrequency = 2f;

		/// <summary>
		/// When set, line items are still listed but pay 0, and scatters, bonuses and five-in-row
		/// are ignored.
		/// </summary>
		public bool mDisableAllWINs = false;

		[HideInInspector] public int mLineCount;
		/// <summary>
		/// Bet per line taken from mBetTable at mBetIndex; mTotalBetValue is this times mLineCount.
		/// </summary>
		[HideInInspector] public float mCurrentBetValue;
		[HideInInspector] public long mTotalBetValue;
		/// <summary>
		/// Sum of wins since the last paid spin; free spins add to it without resetting it.
		/// </summary>
		[HideInInspector] public long mGameWin;
		[HideInInspector] public long mCurrentSpinWinGoldAmount;
		[HideInInspector] public List<LineWinItem> mLineWinItems = new List<LineWinItem>();
		/// <summary>
		/// Free spins played; Spin raises it before the reels start.
		/// </summary>
		[HideInInspector] public int mFreeSpinCount;
		[HideInInspector] public int mFreeSpinTotalCount;
		/// <summary>
		/// Free spins awarded by the latest spin only; ClearSpinResult zeroes it.
		/// </summary>
		[HideInInspector] public int mNewFreeSpinCount;
		[HideInInspector] public long mFreeSpinTotalWins;
		[HideInInspector] public WinPopupType mWinPopupType = WinPopupType.None;
		[HideInInspector] public bool mShouldActivatePlayDoubleButton;
		[HideInInspector] public bool mIsInSplashShow;
		/// <summary>
		/// One flag per SplashType, where 1 means the splash is pending; the flags are shown in
		/// index order.
		/// </summary>
		[HideInInspector] public int[] mSplashStack = new int[(int)SplashType.Max];
		[HideInInspector] public int mActiveSplash_StackIndex;

		private SymbolsPool mSymbolsPool = null;
		private Choice[] mReelChoices;
		/// <summary>
		/// mResult[reel][row] holds an index into Symbols.
		/// </summary>
		private int[][] mResult;
		private bool[] mReelStopped;
		private BEReelVibrator[] mVibrators;
		/// <summary>
		/// Parent of each reel's first symbol; the vibrator shakes this transform.
		/// </summary>
		private Transform[] mReelSymbolRoots;
		private int mBetIndex = 0;
		private bool mIsSpinning = false;
		/// <summary>
		/// True from the moment all reels stop until the splash stack is exhausted; it keeps Spin
		/// blocked meanwhile.
		/// </summary>
		private bool mIsResultPending = false;
		private bool mIsInFreeSpin = false;
		private float mLinesSplashDowntimer = 0f;

		private bool mIsShowingWinLines = false;
		private int mShownLineItem = -1;      // -1 = all winning lines at once
		private float mWinLinesDowntimer = 0f;
		private float mPulseTimer = 0f;

		#region Start / Kill
		/// <summary>
		/// Builds the symbol and line tables, gives each reel its ID and the shared SymbolsPool,
		/// and sizes every per-reel array from Reels.Count. It also resets all round state, selects
		/// all lines at the lowest bet, and sets the normal background and music.
		/// </summary>
		public void StartBySceneSlotGame()
		{
			BuildSymbols();
			BuildLines();

			mSymbolsPool = new SymbolsPool(this);

			int reelCount = Reels.Count;
			mReelChoices = new Choice[reelCount];
			mResult = new int[reelCount][];
			mReelStopped = new bool[reelCount];
			mVibrators = new BEReelVibrator[reelCount];
			mReelSymbolRoots = new Transform[reelCount];
			for (int i = 0; i < reelCount; ++i)
			{
				Reels[i].ID = i;
				Reels[i].StartBySlotGame(mSymbolsPool, this);
				mReelChoices[i] = new Choice();
				mResult[i] = new int[mRowCount];
				mReelStopped[i] = true;
				mVibrators[i] = new BEReelVibrator();
				mReelSymbolRoots[i] = Reels[i].Symbols[0].transform.parent;
			}

			for (int i = 0; i < Lines.Count; ++i)
			{
				Lines[i].AcceptColor(SlotGameLineColors.GetInstance().GetLineColor(i));
			}

			mSlotGameProbabilityController.StartBySlotGame(this);
			// ApplyChances writes Wild and Wild2X frequencies at once, so BuildSymbols must
			// already have run.
			mWildChanceController.StartBySlotGame(this);

			PayTableSymbol_Panel.GetInstance().ReStartBySlotGame(this);
			PayTableBonus_Panel.GetInstance().ReStartBySlotGame(this);
			PayTableLine_Panel.GetInstance().ReStartBySlotGame(this);

			mLineCount = Lines.Count;
			mBetIndex = 0;
			UpdateBet();

			mIsSpinning = false;
			mIsResultPending = false;
			mIsInFreeSpin = false;
			mGameWin = 0;
			mCurrentSpinWinGoldAmount = 0;
			mFreeSpinCount = 0;
			mFreeSpinTotalCount = 0;
			mNewFreeSpinCount = 0;
			mFreeSpinTotalWins = 0;
			ClearSpinResult();

			// The call with (false, true) selects the normal background texture.
			UpdateBackground(false, true);
			SoundSystem.GetInstance().SetMusic(SceneSlotGame.GetInstance().GetSelected_SlotGameLoadParams().GetMusic());
		}

		private void BuildSymbols()
		{
			Symbols.Clear();
			// The scatter's rewards are free-spin counts, read for 3, 4 or 5 scatters on screen;
			// wilds pay nothing by themselves.
			Symbols.Add(new Symbol(SymbolType.Scatter, 3f, "0,0,3,4,5"));
			Symbols.Add(new Symbol(SymbolType.Wild, 5f, "0,0,0,0,0"));
			for (int i = 0; i < mcSimpleCount; ++i)
			{
				Symbols.Add(new Symbol(SymbolType.Symbol_Normal, msSimpleFrequencies[i], msSimpleRewards[i]));
			}
			// No Wild3X entry is added, so GetSymbolFromTableByType(SymbolType.Wild3X) returns
			// null.
			Symbols.Add(new Symbol(SymbolType.Wild2X, 2f, "0,0,0,0,0"));
			Symbols.Add(new Symbol(SymbolType.Bonus, 3f, "0,0,0,0,0"));
		}

		private void BuildLines()
		{
			Lines.Clear();
			for (int i = 0; i < msLines.GetLength(0); ++i)
			{
				Lines.Add(new Line(msLines[i, 0], msLines[i, 1], msLines[i, 2], msLines[i, 3], msLines[i, 4]));
			}
		}

		public void Kill()
		{
			// Win lines are drawn by the scene's renderer, so they are faded out before this
			// object goes away.
			StopAndHideAllWinLines();

			if (mSymbolsPool != null)
			{
				mSymbolsPool.Kill();
				mSymbolsPool = null;
			}

			Destroy(gameObject);
		}
		#endregion

		#region Queries
		public bool Spinable()
		{
			return !mIsSpinning && !mIsResultPending;
		}

		public bool IsSpining()
		{
			return mIsSpinning;
		}

		public bool IsInFreeSpin()
		{
			return mIsInFreeSpin;
		}

		/// <summary>
		/// True while a splash is on screen or any flag is still set, including the Lines pause.
		/// </summary>
		public bool HasActiveSplasheInStack()
		{
			if (mIsInSplashShow)
				return true;

			foreach (int item in mSplashStack)
			{
				if (item != 0)
					return true;
			}
			return false;
		}

		public bool HasAnyActiveItemInSplashStack()
		{
			return HasActiveSplasheInStack();
		}

		public Symbol GetSymbol(int index)
		{
			return Symbols[index];
		}

		/// <summary>
		/// The index-th Symbol_Normal symbol, 0..9.
		/// </summary>
		public Symbol GetSymbolSimple(int index)
		{
			foreach (var symbol in Symbols)
			{
				// index-- compares before it decrements, so index 0 returns the first
				// Symbol_Normal; null when there are fewer normals.
				if (symbol.type == SymbolType.Symbol_Normal && index-- == 0)
					return symbol;
			}
			return null;
		}

		public Symbol GetSymbolFromTableByType(SymbolType type)
		{
			foreach (var symbol in Symbols)
			{
				if (symbol.type == type)
					return symbol;
			}
			return null;
		}

		/// <summary>
		/// Called every frame; the weighted reel tables are rebuilt from the frequencies at each
		/// spin, so this only stores the value.
		/// </summary>
		public void SetSymbolFromTableByType_Chance(SymbolType type, float chance)
		{
			// Throws for a type that is not in Symbols, since the lookup then returns null.
			GetSymbolFromTableByType(type).SetFrequency(chance);
		}

		public Line GetLine(int index)
		{
			return Lines[index];
		}
		#endregion

		#region Lines and bets
		public void LineSet(int lineCount)
		{
			// Clamped to the lines defined; for example, 30 becomes 25.
			mLineCount = Mathf.Clamp(lineCount, 1, Lines.Count);
			UpdateBet();
		}

		public void AddBetIndex(int delta)
		{
			// The upper bound follows the player's level, so a lower level can pull the index back
			// down.
			mBetIndex = Mathf.Clamp(mBetIndex + delta, 0, GetMaxAllowedBetIndex());
			UpdateBet();
		}

		/// <summary>
		/// The bet that the current level unlocks, or 0 when this level unlocks none.
		/// </summary>
		public int IsCurrentLevelAllowsNewBet()
		{
			int level = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			foreach (var item in mBetTable)
			{
				if (item.mUnlockLevel == level)
					return item.mBetValue;
			}
			return 0;
		}

		/// <summary>
		/// At level 10 the last entry with mUnlockLevel &lt;= 10 is 25 (unlock level 8), giving
		/// index 4; when no entry is unlocked it returns 0.
		/// </summary>
		private int GetMaxAllowedBetIndex()
		{
			int level = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			int maxIndex = 0;
			for (int i = 0; i < mBetTable.Length; ++i)
			{
				if (mBetTable[i].mUnlockLevel <= level)
					maxIndex = i;
			}
			return maxIndex;
		}

		private void UpdateBet()
		{
			mCurrentBetValue = mBetTable[mBetIndex].mBetValue;
			// For example, a bet of 5000 on 25 lines is 125000.
			mTotalBetValue = (long)mCurrentBetValue * mLineCount;
		}
		#endregion

		#region Spin
		/// <summary>
		/// Returns before any charge when busy or short of gold. A paid spin resets mGameWin; a
		/// free spin only counts up mFreeSpinCount, so the end check in OnAllReelsStopped already
		/// includes that spin.
		/// </summary>
		public SlotReturnCode Spin()
		{
			if (!Spinable())
				return SlotReturnCode.NotSpinable;

			SceneSlotGame scene = SceneSlotGame.GetInstance();
			if (!IsInFreeSpin())
			{
				UpdateBet();
				if (scene.mGold < mTotalBetValue)
					return SlotReturnCode.NoGold;

				scene.mGold -= mTotalBetValue;
				mGameWin = 0;
			}
			else
			{
				++mFreeSpinCount;
			}

			// Lines are hidden and the old result cleared before BuildResult, because StartReels
			// reads the new mResult.
			StopAndHideAllWinLines();
			ClearSpinResult();
			BuildResult();
			StartReels();

			mIsSpinning = true;
			return SlotReturnCode.Spinned;
		}

		private void ClearSpinResult()
		{
			mLineWinItems.Clear();
			mCurrentSpinWinGoldAmount = 0;
			mNewFreeSpinCount = 0;
			mWinPopupType = WinPopupType.None;
			mShouldActivatePlayDoubleButton = false;
			mIsInSplashShow = false;
			mActiveSplash_StackIndex = 0;
			for (int i = 0; i < mSplashStack.Length; ++i)
			{
				mSplashStack[i] = 0;
			}
		}

		/// <summary>
		/// Rebuilds each reel's Choice from the current frequencies, taking column reel %
		/// Symbol.mcCapacity so weights can differ per reel, then draws every row on its own.
		/// </summary>
		private void BuildResult()
		{
			for (int reel = 0; reel < Reels.Count; ++reel)
			{
				Choice choice = mReelChoices[reel];
				choice.Clear();
				for (int s = 0; s < Symbols.Count; ++s)
				{
					choice.Add(s, Symbols[s].frequency[reel % Symbol.mcCapacity]);
				}

				for (int row = 0; row < mRowCount; ++row)
				{
					float pick = Random.Range(0f, choice.mValueTotal);
					// Unity's float Random.Range can return its maximum, which would fall past the
					// last weight.
					if (pick >= choice.mValueTotal)
						pick = 0f;
					int symbolIndex = choice.Choose(pick);
					// A negative pick is replaced by Symbol_1.
					mResult[reel][row] = symbolIndex < 0 ? mcFirstSimpleIndex : symbolIndex;
				}
			}
		}

		/// <summary>
		/// Example: one scatter on reel 0 and one on reel 2 make reel 2 the anticipation reel, so
		/// reel 3 runs 12 more symbols and reel 4 runs 24 more.
		/// </summary>
		private void StartReels()
		{
			// The reels after the one where 2 scatters or 2 bonus symbols are reached spin longer.
			int anticipationReel = int.MaxValue;
			int scatters = 0;
			int bonuses = 0;
			for (int reel = 0; reel < Reels.Count; ++reel)
			{
				scatters += CountInReel(reel, SymbolType.Scatter);
				bonuses += CountInReel(reel, SymbolType.Bonus);
				if (scatters >= 2 || bonuses >= 2)
				{
					anticipationReel = reel;
					break;
				}
			}

			for (int reel = 0; reel < Reels.Count; ++reel)
			{
				SlotReel slotReel = Reels[reel];
				slotReel.mSpinRotation_HoldDelay = reel * mReelStartDelayStep;
				slotReel.mInSpinRotation_SymbolsCount = mReelSymbolsCount_First + reel * mReelSymbolsCount_Step;
				if (reel > anticipationReel)
				{
					slotReel.mInSpinRotation_SymbolsCount += (reel - anticipationReel) * mReelSymbolsCount_Anticipation;
				}
				// The target rows are handed over before StartSpin.
				slotReel.ApplyResultRow(mResult[reel]);
				slotReel.StartSpin();

				mReelStopped[reel] = false;
				mVibrators[reel].Reset();
			}
		}

		private int CountInReel(int reel, SymbolType type)
		{
			int count = 0;
			for (int row = 0; row < mRowCount; ++row)
			{
				if (Symbols[mResult[reel][row]].type == type)
					++count;
			}
			return count;
		}

		private int CountOnScreen(SymbolType type)
		{
			int count = 0;
			for (int reel = 0; reel < Reels.Count; ++reel)
			{
				count += CountInReel(reel, type);
			}
			return count;
		}
		#endregion

		#region Update
		/// <summary>
		/// Chances are refreshed before the reels update. The splash stack runs only after the
		/// reels stop, and it can start in the same frame OnAllReelsStopped sets mIsResultPending.
		/// </summary>
		public void UpdateBySceneSlotGame()
		{
			mSlotGameProbabilityController.UpdateBySlotGame();
			mWildChanceController.UpdateBySlotGame();

			foreach (var reel in Reels)
			{
				reel.UpdateBySlotGame();
			}

			if (mIsSpinning)
			{
				Update_Reels();
			}

			Update_WinLines();

			if (mIsResultPending && !mIsSpinning)
			{
				Update_SplashStack();
			}
		}

		/// <summary>
		/// Flipping mReelStopped makes OnReelStop fire once per reel. Scatter and bonus counts
		/// cover stopped reels only, so the shake starts once two are visible.
		/// </summary>
		private void Update_Reels()
		{
			SceneSlotGame scene = SceneSlotGame.GetInstance();
			bool allStopped = true;
			int scatters = 0;
			int bonuses = 0;

			for (int reel = 0; reel < Reels.Count; ++reel)
			{
				if (!mReelStopped[reel] && Reels[reel].IsCompleted())
				{
					mReelStopped[reel] = true;
					mVibrators[reel].Reset();
					scene.OnReelStop(reel);

					if (CountInReel(reel, SymbolType.Scatter) > 0 || CountInReel(reel, SymbolType.Bonus) > 0)
					{
						SoundSystem.GetInstance().SoundPlay(4);
					}
				}

				if (mReelStopped[reel])
				{
					scatters += CountInReel(reel, SymbolType.Scatter);
					bonuses += CountInReel(reel, SymbolType.Bonus);
				}
				else
				{
					allStopped = false;
				}
			}

			if (allStopped)
			{
				// Called in the frame the last reel stops; the early return skips the shake.
				OnAllReelsStopped();
				return;
			}

			// Shake the reels still spinning while a feature is one symbol away.
			if (scatters >= 2 || bonuses >= 2)
			{
				for (int reel = 0; reel < Reels.Count; ++reel)
				{
					if (!mReelStopped[reel])
					{
						mVibrators[reel].Vibrate(mVibrateAmplitude, mReelSymbolRoots[reel], mVibrateFrequency);
					}
				}
			}
		}

		/// <summary>
		/// Skips unset flags. Past the end it clears mIsResultPending so Spin is allowed again. The
		/// Lines entry waits mLinesSplashTime here. Any other entry sets mIsInSplashShow and is
		/// handed to SceneSlotGame; the walk stays on it until mIsInSplashShow is false again, and
		/// if that flag is still 1 then, the same splash is shown again.
		/// </summary>
		private void Update_SplashStack()
		{
			if (mIsInSplashShow)
				return;

			while (mActiveSplash_StackIndex < mSplashStack.Length && mSplashStack[mActiveSplash_StackIndex] == 0)
			{
				++mActiveSplash_StackIndex;
			}

			if (mActiveSplash_StackIndex >= mSplashStack.Length)
			{
				mIsResultPending = false;
				SceneSlotGame.GetInstance().OnAllSplashesEnd();
				return;
			}

			// The line pause is run here and never reaches SlotSplashSystem.
			if (mActiveSplash_StackIndex == (int)SplashType.Lines)
			{
				mLinesSplashDowntimer -= Time.deltaTime;
				if (mLinesSplashDowntimer <= 0f)
				{
					mSplashStack[mActiveSplash_StackIndex] = 0;
					++mActiveSplash_StackIndex;
				}
				return;
			}

			mIsInSplashShow = true;
			SceneSlotGame.GetInstance().OnSplashShow(mActiveSplash_StackIndex);
		}

		/// <summary>
		/// Swaps to the free-spin background when free spins start and back when they end; does
		/// nothing for (false, false).
		/// </summary>
		public void UpdateBackground(bool freeSpinStarted, bool freeSpinEnded)
		{
			if ((!freeSpinStarted && !freeSpinEnded) || mBackGround == null)
				return;

			SlotGameLoadParams loadParams = SceneSlotGame.GetInstance().GetSelected_SlotGameLoadParams();
			mBackGround.texture = freeSpinStarted ? loadParams.GetBackGndFSTexture() : loadParams.GetBackGndTexture();
		}
		#endregion

		#region Result
		/// <summary>
		/// Pays the lines, then settles free spins, bonus, splash flags, tasks and effects, and
		/// starts the win-line show. It sets mIsResultPending last so that the splash walk starts
		/// from index 0.
		/// </summary>
		private void OnAllReelsStopped()
		{
			mIsSpinning = false;

			SceneSlotGame scene = SceneSlotGame.GetInstance();
			bool wasInFreeSpin = mIsInFreeSpin;

			// Lines.
			long win = 0;
			bool fiveInRow = false;
			// Only the first mLineCount lines are active.
			for (int lineIndex = 0; lineIndex < mLineCount; ++lineIndex)
			{
				int symbolIndex, matches, multiplier;
				EvaluateLine(Lines[lineIndex], out symbolIndex, out matches, out multiplier);
				if (matches <= 0)
					continue;

				// Example: Wild2X, Symbol_10, Symbol_10 then a break gives 3 matches, so reward[2]
				// = 80; at a bet of 10 that is 80 * 10 * 2 = 1600.
				int reward = Symbols[symbolIndex].reward[matches - 1];
				if (reward <= 0)
					continue;

				long lineWin = mDisableAllWINs ? 0 : (long)reward * (long)mCurrentBetValue * multiplier;
				mLineWinItems.Add(new LineWinItem(lineIndex, symbolIndex, matches, lineWin));
				win += lineWin;
				fiveInRow |= matches >= 5;
			}

			// Scatters and bonuses count anywhere on screen, not along lines.
			int scatters = mDisableAllWINs ? 0 : CountOnScreen(SymbolType.Scatter);
			int bonuses = mDisableAllWINs ? 0 : CountOnScreen(SymbolType.Bonus);
			fiveInRow &= !mDisableAllWINs;

			mCurrentSpinWinGoldAmount = win;
			mGameWin += win;
			scene.mGold += win;
			if (wasInFreeSpin)
			{
				mFreeSpinTotalWins += win;
			}
			mWinPopupType = GetWinPopupType(win);

			// Free spins.
			if (scatters >= 3)
			{
				Symbol scatter = GetSymbolFromTableByType(SymbolType.Scatter);
				mNewFreeSpinCount = scatter.reward[Mathf.Min(scatters, 5) - 1];
			}
			// A retrigger during free spins adds to the total without resetting the counters.
			if (mNewFreeSpinCount > 0)
			{
				if (!mIsInFreeSpin)
				{
					mIsInFreeSpin = true;
					mFreeSpinCount = 0;
					mFreeSpinTotalCount = 0;
					mFreeSpinTotalWins = 0;
				}
				mFreeSpinTotalCount += mNewFreeSpinCount;
				mSplashStack[(int)SplashType.FreeSpin] = 1;
				mSlotGameProbabilityController.OnFreeSpinStarted();
				TasksController.GetInstance().OnFreeSpinWon(mNewFreeSpinCount);
				SoundSystem.GetInstance().SoundPlay(4);
			}
			else if (mIsInFreeSpin && mFreeSpinCount >= mFreeSpinTotalCount)
			{
				mIsInFreeSpin = false;
				mSplashStack[(int)SplashType.FreeSpinEnd] = 1;
				mSlotGameProbabilityController.OnFreeSpinFinished();
			}

			// Bonus game: its end banner follows it in the stack.
			if (bonuses >= 3)
			{
				mSplashStack[(int)SplashType.BonusGame] = 1;
				mSplashStack[(int)SplashType.BonusGameEnd] = 1;
				SoundSystem.GetInstance().SoundPlay(5);
			}

			if (fiveInRow)
			{
				mSplashStack[(int)SplashType._5InRow] = 1;
			}
			// Enum order makes MegaWin, JackPot and MegaJackPot count as big wins too.
			bool isBigWin = mWinPopupType >= WinPopupType.BigWin;
			if (isBigWin)
			{
				mSplashStack[(int)SplashType.BigWin_BW_MW_Jp_MJp] = 1;
			}
			// Set whenever there is a line item, even one paying 0 under mDisableAllWINs.
			if (mLineWinItems.Count > 0)
			{
				mSplashStack[(int)SplashType.Lines] = 1;
				mLinesSplashDowntimer = mLinesSplashTime;
			}

			// The last free spin has already cleared mIsInFreeSpin here, so its accumulated
			// mGameWin can enable the button.
			mShouldActivatePlayDoubleButton = !mIsInFreeSpin && mGameWin > 0;

			if (!mDisableAllWINs)
			{
				TasksController tasks = TasksController.GetInstance();
				if (mLineWinItems.Count > 0)
				{
					tasks.OnWonLines(mLineWinItems.Count);
				}
				// Each flag is an exact type, so a MegaWin does not also report BigWin.
				tasks.OnSlotWonCheck(fiveInRow, mWinPopupType == WinPopupType.BigWin, mWinPopupType == WinPopupType.MegaWin,
					mWinPopupType == WinPopupType.JackPot, mWinPopupType == WinPopupType.MegaJackPot);

				if (win > 0)
				{
					if (isBigWin)
						DeviceController.GetInstance().OnWin_PlusX2Activated((int)win);
					else
						DeviceController.GetInstance().OnWin_Simple((int)win);

					SoundSystem.GetInstance().SoundPlay(isBigWin ? 3 : 1);
				}
			}

			if (mLineWinItems.Count > 0)
			{
				StartWinLinesShow();
			}

			mActiveSplash_StackIndex = 0;
			mIsInSplashShow = false;
			// With mIsSpinning already false, UpdateBySceneSlotGame starts the splash walk in this
			// same frame.
			mIsResultPending = true;

			scene.OnSpinEnd();
		}

		/// <summary>
		/// Left-to-right run on the line: wilds stand in for the first normal symbol, Wild2X
		/// doubles and Wild3X triples the win. A run of wilds only pays as the best symbol.
		/// </summary>
		private void EvaluateLine(Line line, out int symbolIndex, out int matches, out int multiplier)
		{
			symbolIndex = -1;
			matches = 0;
			multiplier = 1;

			for (int reel = 0; reel < Reels.Count && reel < line.Slots.Length; ++reel)
			{
				int current = mResult[reel][line.Slots[reel]];
				Symbol symbol = Symbols[current];

				if (symbol.IsWild())
				{
					++matches;
					if (symbol.type == SymbolType.Wild2X)
						multiplier *= 2;
					else if (symbol.type == SymbolType.Wild3X)
						multiplier *= 3;
					continue;
				}

				// Scatter and Bonus break the run as well as a different normal symbol.
				if (symbol.type != SymbolType.Symbol_Normal || (symbolIndex >= 0 && current != symbolIndex))
					break;

				symbolIndex = current;
				++matches;
			}

			// Example: Wild, Wild, Scatter gives 2 matches paid as Symbol_10, reward[1] = 8.
			if (symbolIndex < 0 && matches > 0)
			{
				symbolIndex = mcFirstSimpleIndex + mcSimpleCount - 1;
			}
		}

		/// <summary>
		/// Example: 10 per line on 25 lines is 250 total; a win of 3000 gives a ratio of 12, which
		/// is BigWin. Mathf.Max keeps a zero total bet from dividing by zero.
		/// </summary>
		private WinPopupType GetWinPopupType(long win)
		{
			if (win <= 0)
				return WinPopupType.None;

			float ratio = (float)win / Mathf.Max(1f, mTotalBetValue);
			if (ratio >= mMegaJackPotRatio)
				return WinPopupType.MegaJackPot;
			if (ratio >= mJackPotRatio)
				return WinPopupType.JackPot;
			if (ratio >= mMegaWinRatio)
				return WinPopupType.MegaWin;
			if (ratio >= mBigWinRatio)
				return WinPopupType.BigWin;
			return WinPopupType.Simple;
		}
		#endregion

		#region Win lines
		/// <summary>
		/// Shows every winning line for mAllLinesShowTime; Update_WinLines then cycles through
		/// single lines. Only called with at least one item.
		/// </summary>
		private void StartWinLinesShow()
		{
			SceneSlotGame scene = SceneSlotGame.GetInstance();

			mIsShowingWinLines = true;
			mShownLineItem = -1;
			mWinLinesDowntimer = mAllLinesShowTime;
			mPulseTimer = 0f;

			foreach (var item in mLineWinItems)
			{
				DrawWinLine(item, mAllLinesShowTime, true);
			}

			scene.mAllLineWinRootUI.SetActive(true);
			scene.mAllLineWinText.text = mCurrentSpinWinGoldAmount.ToString();
			scene.mAllLineWinTexts_PS.Play();
		}

		private void ShowNextSingleLine()
		{
			SceneSlotGame scene = SceneSlotGame.GetInstance();

			scene.mWinLinesRenderer.HideAll();
			HideWinLabels();
			foreach (var reel in Reels)
			{
				reel.ResetSymbolsLocalScale();
			}

			// With 3 items the shown index goes -1, 0, 1, 2, 0, and so on.
			mShownLineItem = (mShownLineItem + 1) % mLineWinItems.Count;
			mWinLinesDowntimer = mSingleLineShowTime;

			LineWinItem item = mLineWinItems[mShownLineItem];
			DrawWinLine(item, mSingleLineShowTime, false);

			// The label of the reel where the run ends, put on its last symbol.
			if (scene.mLineWinRootUI.Length > 0)
			{
				// A run of 3 with 5 labels uses label 2, placed on the third symbol of the line.
				int label = Mathf.Min(item.mMatcheCount, scene.mLineWinRootUI.Length) - 1;
				scene.mLineWinRootUI[label].SetActive(true);
				scene.mLineWinRootUI[label].transform.position = GetLineSymbol(item, item.mMatcheCount - 1).transform.position;
				scene.mLineWinTexts[label].text = ((long)item.mLineWinGold).ToString();
				scene.mLineWinTexts_PSs[label].Play();
			}
		}

		/// <summary>
		/// With frequency 2, |sin(2πt)| repeats every 0.5 s, so scale swings from 1 to 1.12 with
		/// mSymbolPulseScale 0.12. Only the first mMatcheCount reels of each shown line pulse.
		/// </summary>
		private void Update_WinLines()
		{
			if (!mIsShowingWinLines)
				return;

			mPulseTimer += Time.deltaTime;
			float scale = 1f + mSymbolPulseScale * Mathf.Abs(Mathf.Sin(mPulseTimer * mSymbolPulseFrequency * Mathf.PI));
			for (int i = 0; i < mLineWinItems.Count; ++i)
			{
				if (mShownLineItem >= 0 && i != mShownLineItem)
					continue;

				LineWinItem item = mLineWinItems[i];
				for (int reel = 0; reel < item.mMatcheCount; ++reel)
				{
					GetLineSymbol(item, reel).transform.localScale = Vector3.one * scale;
				}
			}

			mWinLinesDowntimer -= Time.deltaTime;
			if (mWinLinesDowntimer <= 0f)
			{
				ShowNextSingleLine();
			}
		}

		private GameObject GetLineSymbol(LineWinItem item, int reel)
		{
			return Reels[reel].Symbols[Lines[item.mLineIndex].Slots[reel]];
		}

		/// <summary>
		/// The line runs through every reel, not only the matched ones. Life is lengthened by
		/// mEndingTime so the line is still alive when the next HideAll fades it.
		/// </summary>
		private void DrawWinLine(LineWinItem item, float life, bool isMultiple)
		{
			Line line = Lines[item.mLineIndex];
			Vector3[] points = new Vector3[Reels.Count];
			for (int reel = 0; reel < Reels.Count; ++reel)
			{
				points[reel] = Reels[reel].Symbols[line.Slots[reel]].transform.position;
			}

			SceneSlotGame scene = SceneSlotGame.GetInstance();
			scene.mWinLinesRenderer.DrawLine(points, line.GetColor(), life + scene.mWinLinesRenderer.mEndingTime, isMultiple);
		}

		private void HideWinLabels()
		{
			SceneSlotGame scene = SceneSlotGame.GetInstance();
			scene.mAllLineWinRootUI.SetActive(false);
			foreach (var label in scene.mLineWinRootUI)
			{
				label.SetActive(false);
			}
		}

		/// <summary>
		/// Ends the win-line show: lines fade out, labels hide and the symbols stop pulsing.
		/// </summary>
		public void StopAndHideAllWinLines()
		{
			mIsShowingWinLines = false;
			mShownLineItem = -1;

			SceneSlotGame.GetInstance().mWinLinesRenderer.HideAll();
			HideWinLabels();
			foreach (var reel in Reels)
			{
				reel.ResetSymbolsLocalScale();
			}
		}
		#endregion
	}
}
