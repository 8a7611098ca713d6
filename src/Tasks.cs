/*
 * Models the daily tasks. The abstract Task holds the gold reward, the row id and the rewarded
 * flag, and each subclass counts one kind of game event by overriding the virtual On... hooks,
 * which do nothing by default. A task is either built by its nested GenParams.Build, which scales
 * the target and reward by the playing level, or restored by Task.Deserialize, which reads the
 * type key and passes the same exporter to the matching subclass constructor. Serialize writes the
 * base keys and then the subclass keys through SerializeInner.
 */
using UnityEngine;
using System.Text;

///	BASE TASK
///
public abstract class Task
{
	public int mGoldReward { get; private set; }
	public int mTaskId { get; private set; }

	public bool mIsGoldRewarded{ get; private set; }
	public void OnRewarded()
	{
		mIsGoldRewarded = true;
	}

	/// <summary>
	/// True only once the task is completed and its gold has not yet been given; after OnRewarded
	/// it stays false, so a task pays out only once.
	/// </summary>
	public bool CanPerformReward()
	{
		return (mIsGoldRewarded == false) && (IsCompleted());
	}

	// TASK DATA AND PARAMS
	public enum Type
	{
		TotalBet = 0,
		TotalSpinsCount,
		CompletedAllTasks,
		TotalSlotWins,
		TotalEnterBG,
		TotalEnterFS,
		TotalExtraRoundsBG,
		TotalWinLinesCount,
		TotalCardGameX2X4Rounds,
	};

	// CONSTANTS FOR SERIALIZATION
	const string mcTaskTypeKey = "Task_TypeKey";
	const string mcTaskIdKey = "Task_TaskIdKey";

	const string mcGoldRewardKey = "Task_GoldRewardKey";
	const string mcIsRewardAchievedKey = "Task_IsRewardAchieved";

	/// <summary>
	/// Requires a positive minimum that is strictly below the maximum; for example, 5..5 or 0..10
	/// are both rejected.
	/// </summary>
	protected static void MustRangeParams(FloatRange range)
	{
		Utility.Must(range.mMin > 0.0f && range.mMin < range.mMax, "No Info");
	}

	// DERIVED CLASS MUST IMPLEMENTS THESE METHODS
	public abstract Task.Type GetTaskType();
	public abstract bool IsCompleted();
	public abstract string GetInfo();
	public abstract string GetDetailedInfo();
	public abstract string GetProgressInfo();

	public void SetTaskIndex(int taskIndex)
	{
		mTaskId = taskIndex;
	}
	
	// SERIALIZATION METHODS
	protected abstract void SerializeInner(SimpleXMLKeyValueExporter exporter);

	/// <summary>
	/// The stored type must match this subclass's GetTaskType. This check runs before the subclass
	/// constructor body, and it works because each override returns a constant. Missing keys
	/// default to -1, so an absent id or reward fails the warning check that follows.
	/// </summary>
	protected Task(SimpleXMLKeyValueExporter exporter)
	{
		Utility.Must((int)(this.GetTaskType()) == exporter.ReadInt(mcTaskTypeKey, -1), "No Info");
		
		mTaskId = exporter.ReadInt(mcTaskIdKey, -1);
		mGoldReward = exporter.ReadInt(mcGoldRewardKey, -1);
		mIsGoldRewarded = exporter.ReadBool(mcIsRewardAchievedKey, false);
		
		Utility.WarningThrowException("Task::Task: Can't read XML #1", 
		                              mTaskId >= 0 && mGoldReward > 0);
	}

	/// <summary>
	/// A freshly built task has id -1 until SetTaskIndex gives it its row position.
	/// </summary>
	protected Task(int goldReward)
	{
		mGoldReward = goldReward;
		mTaskId = -1;

		Utility.Must(mGoldReward >= 1, "No Info");
	}

	/// <summary>
	/// A negative levelId means the current playing level is read from player prefs. The reward
	/// then uses 100 as the rounding argument, while the count targets pass 1.
	/// </summary>
	protected static int GetGoldLerp_0_100(FloatRange gold, int levelId = -1)
	{
		if (levelId < 0)
		{
			levelId = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
		}

		return GetRangeLerp_0_100_DependOnLvl(gold, levelId, 100);
	}

	/// <summary>
	/// Passes the range, the 0..100 level span, the level and the rounding argument to
	/// Utility.LerpClampAndRound, after checking the range with MustRangeParams.
	/// </summary>
	protected static int GetRangeLerp_0_100_DependOnLvl(FloatRange range, int levelId, int round)
	{
		MustRangeParams(range);
		return Utility.LerpClampAndRound( range.mMin, range.mMax, 0.0f, 100.0f, levelId,
		                                  round );
	}

	/// <summary>
	/// Appends str only when concat is true, and puts the separator before every appended item
	/// except the first. count tracks how many items were appended. For example, with only PW and
	/// FN enabled, the result is "PrizeWheel, or FruitSlicing".
	/// </summary>
	protected void StringSeparatorConcat(StringBuilder SB, bool concat, string str, string separator,
	                                     ref int count)
	{
		if (concat == true)
		{
			if (count > 0)
			{
				SB.Append(separator);
			}

			SB.Append(str);
			++count;
		}
	}

	/// <summary>
	/// The base keys are written before the subclass keys. Deserialize later reads the type key
	/// first to choose the subclass.
	/// </summary>
	public void Serialize(SimpleXMLKeyValueExporter exporter)
	{
		exporter.WriteInt(mcTaskTypeKey, (int)this.GetTaskType());
		exporter.WriteBool(mcIsRewardAchievedKey, mIsGoldRewarded);
		exporter.WriteInt(mcGoldRewardKey, mGoldReward);
		exporter.WriteInt(mcTaskIdKey, mTaskId);
		this.SerializeInner(exporter);
	}

	/// <summary>
	/// Returns null after a warning when the type key is missing or unknown. Any new Task subclass
	/// needs its own case here, or saved tasks of that type cannot be restored.
	/// </summary>
	public static Task Deserialize(string XMLData)
	{
		SimpleXMLKeyValueExporter exporter = new SimpleXMLKeyValueExporter(XMLData, true);
		Task.Type type = (Task.Type)exporter.ReadInt(mcTaskTypeKey, -1);

		// IMPORTANT
		// EACH TASK CLASS DERIVED FROM THIS MUST BE ADDED HERE!!
		switch(type)
		{
		default:
		{
			Utility.WarningThrowException( "Task::Deserialize: can't read Tasks! #1", 
			                               false );
			return null;
		}
		case Task.Type.TotalBet:
		{
			return new Task_TotalBet(exporter);
		}
		case Task.Type.TotalSpinsCount:
		{
			return new Task_TotalSpinsCount(exporter);
		}
		case Task.Type.CompletedAllTasks:
		{
			return new Task_CompletedAllTasks(exporter);
		}
		case Task.Type.TotalSlotWins:
		{
			return new Task_TotalSlotWins(exporter);
		}
		case Task.Type.TotalEnterBG:
		{
			return new Task_TotalEnterBonusGames(exporter);
		}
		case Task.Type.TotalEnterFS:
		{
			return new Task_TotalEnterFreeSpins(exporter);
		}
		case Task.Type.TotalExtraRoundsBG:
		{
			return new Task_TotalExtraRoundsBonusGames(exporter);
		}
		case Task.Type.TotalWinLinesCount:
		{
			return new Task_TotalWinLines(exporter);
		}
		case Task.Type.TotalCardGameX2X4Rounds:
		{
			return new Task_TotalCardGameX2X4Rounds(exporter);
		}
		}
	}

	// BASE METHODS FOR UPDATE INNER HISTORY OF DATA
	public virtual void Update()
	{}
	
	public virtual void OnCardGameX2X4RoundPerformed(bool wonX2, bool wonX4)
	{}
	
	public virtual void OnFreeSpinWon(int freeSpinsRounds)
	{}

	public virtual void OnBetPerformed(int gold)
	{}

	public virtual void OnWonLinesCount(int linesCount)
	{}
	
	public virtual void OnSlotWon(bool _5_in_row, bool BW, bool MW, bool Jp, bool MJP)
	{}

	public virtual void OnBonusGameEntered(bool PW, bool TH, bool FN, bool CG_x2x4)
	{}

	public virtual void OnBonusGameExtraRoundEntered(bool PW, bool TH, bool FN)
	{}

	public virtual void OnSpinned(bool isFreeSpin)
	{}

	/// <summary>
	/// Number of seconds TaskUIBlock keeps the detailed info open. Subclasses with longer texts
	/// return more.
	/// </summary>
	public virtual float GetDetailInfoShowPeriod()
	{
		return 5.0f;
	}
}

///	TasksOfType: TotalBet
///
public class Task_TotalBet : Task
{
	const string mcTargetAmountKey = "TargetAmountKey";
	const string mcCurrentAmountKey = "CurrentAmountKey";

	public int mTargetAmount{ get; private set; }
	public int mCurrentAmount{ get; private set; }

	public override string GetInfo()
	{
		return "Bet " + mTargetAmount + " gold";
	}

	public override string GetDetailedInfo()
	{
		return "Bet " + mTargetAmount + " amount of gold";
	}

	public override string GetProgressInfo()
	{
		return mCurrentAmount + "/" + mTargetAmount;
	}

	/// <summary>
	/// Adds the bet amount itself rather than counting bets, so a single bet of 50 moves the
	/// progress from 0/100 to 50/100.
	/// </summary>
	public override void OnBetPerformed(int gold)
	{
		mCurrentAmount += gold;
	}

	public override float GetDetailInfoShowPeriod()
	{
		return 6.0f;
	}

	public override Task.Type GetTaskType()
	{
		return Task.Type.TotalBet;
	}
	
	protected override void SerializeInner(SimpleXMLKeyValueExporter exporter)
	{
		exporter.WriteInt(mcTargetAmountKey, mTargetAmount);
		exporter.WriteInt(mcCurrentAmountKey, mCurrentAmount);
	}

	public override bool IsCompleted()
	{
		return mTargetAmount <= mCurrentAmount;
	}

	/// <summary>
	/// Both amounts default to -1 when their keys are missing. The check then needs a positive
	/// target and a current amount that is not negative.
	/// </summary>
	public Task_TotalBet(SimpleXMLKeyValueExporter exporter)
		: base(exporter)
	{
		mTargetAmount = exporter.ReadInt(mcTargetAmountKey, (-1));
		mCurrentAmount = exporter.ReadInt(mcCurrentAmountKey, (-1));
		
		Utility.WarningThrowException("Task_TotalBet::Task_TotalBet: Can't read XML #1", 
		                              mTargetAmount > 0 && mCurrentAmount >= 0);
	}
	
	public Task_TotalBet(int goldReward, int targetGoldAmount)
		: base(goldReward)
	{
		mTargetAmount = targetGoldAmount;
		mCurrentAmount = 0;
		
		Utility.Must(mTargetAmount >= 1, "No Info");
	}

	[System.Serializable]
	public class GenParams
	{
		public bool mIsEnabledGeneration = false;

		public FloatRange mTotalBetPerLevel_0_100;
		public FloatRange mGoldRewardPerLevel_0_100;

		public GenParams()
		{
		}

		int GetTarget(bool isDebugged, int lvl)
		{
			if (isDebugged)
				return Utility.RandIntInclusuive(10, 20);

			return Task.GetRangeLerp_0_100_DependOnLvl(mTotalBetPerLevel_0_100, lvl, 100);
		}
		
		/// <summary>
		/// Returns null when generation is turned off in the inspector. The debug path sets the
		/// target with Utility.RandIntInclusuive(10, 20) instead of deriving it from the level.
		/// </summary>
		public Task_TotalBet Build(bool isDebugged)
		{
			if (mIsEnabledGeneration == false)
				return null;
			
			MustRangeParams(mTotalBetPerLevel_0_100);
			
			int lvl = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			return new Task_TotalBet(Task.GetGoldLerp_0_100(mGoldRewardPerLevel_0_100, lvl),
			                         GetTarget(isDebugged, lvl));
		}
	}
}

///	TasksOfType: TotalCardGameX2X4Rounds
///
public class Task_TotalCardGameX2X4Rounds : Task
{
	const string mcTargetAmountKey = "TargetAmountKey";
	const string mcCurrentAmountKey = "CurrentAmountKey";
	
	public int mTargetAmount{ get; private set; }
	public int mCurrentAmount{ get; private set; }
	
	public override string GetInfo()
	{
		return "Play GuessCard Game " + mTargetAmount + " rounds";
	}
	
	public override string GetDetailedInfo()
	{
		return "Play GuessCard Game " + mTargetAmount + " rounds of GuessColor(x2) or GuessSuit(x4)";
	}
	
	public override string GetProgressInfo()
	{
		return mCurrentAmount + "/" + mTargetAmount;
	}
	
	/// <summary>
	/// Every round counts, whatever the outcome. The won flags are ignored.
	/// </summary>
	public override void OnCardGameX2X4RoundPerformed(bool wonX2, bool wonX4)
	{
		++mCurrentAmount;
	}
	
	public override float GetDetailInfoShowPeriod()
	{
		return 8.0f;
	}
	
	public override Task.Type GetTaskType()
	{
		return Task.Type.TotalCardGameX2X4Rounds;
	}
	
	protected override void SerializeInner(SimpleXMLKeyValueExporter exporter)
	{
		exporter.WriteInt(mcTargetAmountKey, mTargetAmount);
		exporter.WriteInt(mcCurrentAmountKey, mCurrentAmount);
	}
	
	public override bool IsCompleted()
	{
		return mTargetAmount <= mCurrentAmount;
	}
	
	public Task_TotalCardGameX2X4Rounds(SimpleXMLKeyValueExporter exporter)
		: base(exporter)
	{
		mTargetAmount = exporter.ReadInt(mcTargetAmountKey, (-1));
		mCurrentAmount = exporter.ReadInt(mcCurrentAmountKey, (-1));
		
		Utility.WarningThrowException("Task_TotalCardGameX2X4Rounds::Task_TotalCardGameX2X4Rounds: Can't read XML #1", 
		                              mTargetAmount > 0 && mCurrentAmount >= 0);
	}
	
	public Task_TotalCardGameX2X4Rounds(int goldReward, int targetRoundsAmount)
		: base(goldReward)
	{
		mTargetAmount = targetRoundsAmount;
		mCurrentAmount = 0;
		
		Utility.Must(mTargetAmount >= 1, "No Info");
	}
	
	[System.Serializable]
	public class GenParams
	{
		public bool mIsEnabledGeneration = false;
		
		public FloatRange mRoundsPerLevel_0_100;
		public FloatRange mGoldRewardPerLevel_0_100;
		
		public GenParams()
		{
		}
		
		int GetTarget(bool isDebugged, int lvl)
		{
			if (isDebugged)
				return Utility.RandIntInclusuive(1, 1);
			
			return Task.GetRangeLerp_0_100_DependOnLvl(mRoundsPerLevel_0_100, lvl, 1);
		}
		
		public Task_TotalCardGameX2X4Rounds Build(bool isDebugged)
		{
			if (mIsEnabledGeneration == false)
				return null;
			
			int lvl = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			return new Task_TotalCardGameX2X4Rounds(Task.GetGoldLerp_0_100(mGoldRewardPerLevel_0_100, lvl),
			                                        GetTarget(isDebugged, lvl));
		}
	}
}

///	TasksOfType: TotalBonusGamesEnter
///
public class Task_TotalEnterBonusGames : Task
{
	const string mcCountX2X4_Key = "CountX2X4_Key";
	const string mcCountPW_Key = "CountPW_Key";
	const string mcCountTH_Key = "CountTH_Key";
	const string mcCountFN_Key = "CountFN_Key";
	
	const string mcTargetAmountKey = "TargetAmountKey";
	const string mcCurrentAmountKey = "CurrentAmountKey";

	/// <summary>
	/// Built lazily by GetDetailedInfo and then reused. This is valid because the flags and target
	/// are set only in the constructors.
	/// </summary>
	string mDetailedInfoStr;

	public int mTargetAmount { get; private set; }
	public int mCurrentAmount { get; private set; }
	
	///	PARAMS
	public bool mCountX2X4 { get; private set; }
	public bool mCountPW { get; private set; }
	public bool mCountTH { get; private set; }
	public bool mCountFN { get; private set; }

	public override string GetInfo()
	{
		return "Enter in BonusGames "+ mTargetAmount +" times";
	}
	
	public override string GetProgressInfo()
	{
		return mCurrentAmount + "/" + mTargetAmount;
	}
	
	public override Task.Type GetTaskType()
	{
		return Task.Type.TotalEnterBG;
	}
	
	public override float GetDetailInfoShowPeriod()
	{
		return 8.0f;
	}
	
	/// <summary>
	/// Lists only the enabled games, joined by ", or ". For example, with PW and TH enabled and a
	/// target of 3, the text is "Enter in BonusGames: PrizeWheel, or TreasureHunter 3 times".
	/// </summary>
	public override string GetDetailedInfo()
	{
		if (mDetailedInfoStr != null)
			return mDetailedInfoStr;

		int separatorCount = 0;
		StringBuilder SB = new StringBuilder();
		SB.Append("Enter in BonusGames: ");
		
		const string separator = ", or ";
		StringSeparatorConcat(SB, mCountX2X4, "Card Game", separator, ref separatorCount);
		StringSeparatorConcat(SB, mCountPW, "PrizeWheel", separator, ref separatorCount);
		StringSeparatorConcat(SB, mCountTH, "TreasureHunter", separator, ref separatorCount);
		StringSeparatorConcat(SB, mCountFN, "FruitSlicing", separator, ref separatorCount);
		
		SB.Append(" ");
		SB.Append(mTargetAmount);
		SB.Append(" times");
		
		mDetailedInfoStr = SB.ToString();
		return mDetailedInfoStr;
	}

	// SERIALIZATION
	protected override void SerializeInner(SimpleXMLKeyValueExporter exporter)
	{
		exporter.WriteInt(mcTargetAmountKey, mTargetAmount);
		exporter.WriteInt(mcCurrentAmountKey, mCurrentAmount);
		
		exporter.WriteBool(mcCountX2X4_Key, mCountX2X4);
		exporter.WriteBool(mcCountPW_Key, mCountPW);
		exporter.WriteBool(mcCountTH_Key, mCountTH);
		exporter.WriteBool(mcCountFN_Key, mCountFN);
	}
	
	public override bool IsCompleted()
	{
		return mTargetAmount <= mCurrentAmount;
	}

	/// <summary>
	/// One entry adds one, even if several flagged games match. Entries into games whose flag is
	/// off are not counted.
	/// </summary>
	public override void OnBonusGameEntered(bool PW, bool TH, bool FN, bool CG_x2x4)
	{
		if ((PW && mCountPW) || (TH && mCountTH) || (FN && mCountFN) || (CG_x2x4 && mCountX2X4))
		{
			++mCurrentAmount;
		}
	}

	public Task_TotalEnterBonusGames(SimpleXMLKeyValueExporter exporter)
		: base(exporter)
	{
		mTargetAmount = exporter.ReadInt(mcTargetAmountKey, (-1));
		mCurrentAmount = exporter.ReadInt(mcCurrentAmountKey, (-1));
		
		mCountX2X4 = exporter.ReadBool(mcCountX2X4_Key, false);
		mCountPW = exporter.ReadBool(mcCountPW_Key, false);
		mCountTH = exporter.ReadBool(mcCountTH_Key, false);
		mCountFN = exporter.ReadBool(mcCountFN_Key, false);
		
		Utility.WarningThrowException("Task_TotalEnterBonusGames::Task_TotalEnterBonusGames: Can't read XML #1", 
		                              mTargetAmount > 0 && mCurrentAmount >= 0 && (mCountX2X4 || mCountPW || mCountTH || mCountFN));
	}

	/// <summary>
	/// At least one game flag must be set, or no entry could ever count toward the target.
	/// </summary>
	public Task_TotalEnterBonusGames(int goldReward, int targetSpinsAmount, bool PW, bool TH, bool FN, bool x2x4)
		: base(goldReward)
	{
		mCountPW = PW;
		mCountTH = TH;
		mCountFN = FN;
		mCountX2X4 = x2x4;
		mTargetAmount = targetSpinsAmount;
		mCurrentAmount = 0;
		
		Utility.Must(mTargetAmount >= 1 && (mCountX2X4 || mCountPW || mCountTH || mCountFN), "No Info");
	}

	[System.Serializable]
	public class GenParams
	{
		public bool mIsEnabledGeneration = false;
		
		public FloatRange mEntersPerLevel_0_100;
		public FloatRange mGoldRewardPerLevel_0_100;
		
		/// <summary>
		/// By default, generated tasks count the PW, TH and FN games but not the card game.
		/// </summary>
		public bool mCountX2X4 = false;
		public bool mCountPW = true;
		public bool mCountTH = true;
		public bool mCountFN = true;
		
		public GenParams()
		{}

		int GetTarget(bool isDebugged, int lvl)
		{
			if (isDebugged)
				return Utility.RandIntInclusuive(1, 1);
			
			return Task.GetRangeLerp_0_100_DependOnLvl(mEntersPerLevel_0_100, lvl, 1);
		}
		
		public Task_TotalEnterBonusGames Build(bool isDebugged)
		{
			if (mIsEnabledGeneration == false)
				return null;
			
			Utility.Must(mCountFN || mCountPW || mCountTH || mCountX2X4, "No Info");
			MustRangeParams(mEntersPerLevel_0_100);
			
			int lvl = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			
			return new Task_TotalEnterBonusGames(Task.GetGoldLerp_0_100(mGoldRewardPerLevel_0_100, lvl),
			                                     GetTarget(isDebugged, lvl), 
			                                     mCountPW, mCountTH, mCountFN, mCountX2X4);
		}
	}
}

///	TasksOfType: TotalEnterFreeSpins
///
public class Task_TotalEnterFreeSpins : Task
{
	const string mcTargetAmountKey = "TargetAmountKey";
	const string mcCurrentAmountKey = "CurrentAmountKey";
	
	public int mTargetAmount{ get; private set; }
	public int mCurrentAmount{ get; private set; }
	
	public override string GetInfo()
	{
		return "Hit FreeSpins "+mTargetAmount+" times";
	}
	
	public override string GetDetailedInfo()
	{
		return "Enter in FreeSpins "+mTargetAmount+" times";
	}
	
	public override string GetProgressInfo()
	{
		return mCurrentAmount + "/" + mTargetAmount;
	}
	
	/// <summary>
	/// Counts each free spin win once, whatever the number of rounds won.
	/// </summary>
	public override void OnFreeSpinWon(int freeSpinsRounds)
	{
		++mCurrentAmount;
	}
	
	public override float GetDetailInfoShowPeriod()
	{
		return 6.0f;
	}
	
	public override Task.Type GetTaskType()
	{
		return Task.Type.TotalEnterFS;
	}
	
	protected override void SerializeInner(SimpleXMLKeyValueExporter exporter)
	{
		exporter.WriteInt(mcTargetAmountKey, mTargetAmount);
		exporter.WriteInt(mcCurrentAmountKey, mCurrentAmount);
	}
	
	public override bool IsCompleted()
	{
		return mTargetAmount <= mCurrentAmount;
	}
	
	public Task_TotalEnterFreeSpins(SimpleXMLKeyValueExporter exporter)
		: base(exporter)
	{
		mTargetAmount = exporter.ReadInt(mcTargetAmountKey, (-1));
		mCurrentAmount = exporter.ReadInt(mcCurrentAmountKey, (-1));
		
		Utility.WarningThrowException("Task_FreeSpinsTotalEnter::Task_FreeSpinsTotalEnter: Can't read XML #1", 
		                              mTargetAmount > 0 && mCurrentAmount >= 0);
	}
	
	public Task_TotalEnterFreeSpins(int goldReward, int targetGoldAmount)
		: base(goldReward)
	{
		mTargetAmount = targetGoldAmount;
		mCurrentAmount = 0;
		
		Utility.Must(mTargetAmount >= 1, "No Info");
	}
	
	[System.Serializable]
	public class GenParams
	{
		public bool mIsEnabledGeneration = false;
		
		public FloatRange mTotalFSEntersPerLevel_0_100;
		public FloatRange mGoldRewardPerLevel_0_100;
		
		public GenParams()
		{}
		
		int GetTarget(bool isDebugged, int lvl)
		{
			if (isDebugged)
				return 1;
			
			return Task.GetRangeLerp_0_100_DependOnLvl(mTotalFSEntersPerLevel_0_100, lvl, 1);
		}
		
		public Task_TotalEnterFreeSpins Build(bool isDebugged)
		{
			if (mIsEnabledGeneration == false)
				return null;
			
			MustRangeParams(mTotalFSEntersPerLevel_0_100);
			int lvl = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			
			return new Task_TotalEnterFreeSpins(Task.GetGoldLerp_0_100(mGoldRewardPerLevel_0_100, lvl),
			                                    GetTarget(isDebugged, lvl));
		}
	}
}

///	TasksTotalCompleted
///
public class Task_CompletedAllTasks : Task
{
	/// <summary>
	/// Progress is read from the controller on every call, so this task keeps no counters of its
	/// own and SerializeInner writes nothing.
	/// </summary>
	TasksController mTaskCtrl;

	public override string GetInfo()
	{
		return "Complete " + mTaskCtrl.GetTotalTasksCount_Except0Task() + " Missions";
	}
	
	public override string GetDetailedInfo()
	{
		return "Complete all " + mTaskCtrl.GetTotalTasksCount_Except0Task() + " Daily Missions";
	}
	
	public override string GetProgressInfo()
	{
		return mTaskCtrl.GetCompletedTasksCount_Excepet0Task() + "/" + mTaskCtrl.GetTotalTasksCount_Except0Task();
	}
	
	public override float GetDetailInfoShowPeriod()
	{
		return 6.0f;
	}
	
	public override Task.Type GetTaskType()
	{
		return Task.Type.CompletedAllTasks;
	}
	
	protected override void SerializeInner(SimpleXMLKeyValueExporter exporter)
	{}

	/// <summary>
	/// Completed once the controller's completed count reaches its total count, as both are
	/// reported by the methods named here.
	/// </summary>
	public override bool IsCompleted()
	{
		return mTaskCtrl.GetCompletedTasksCount_Excepet0Task() >= mTaskCtrl.GetTotalTasksCount_Except0Task();
	}

	public Task_CompletedAllTasks(SimpleXMLKeyValueExporter exporter)
		: base(exporter)
	{
		mTaskCtrl = TasksController.GetInstance();
	}
	
	public Task_CompletedAllTasks(int goldReward)
		: base(goldReward)
	{
		mTaskCtrl = TasksController.GetInstance();
	}

	[System.Serializable]
	public class GenParams
	{
		public FloatRange mGoldRewardPerLevel_0_100;
		
		public GenParams()
		{}
		
		/// <summary>
		/// Has no enabled flag, so it always builds. The reward uses the current playing level,
		/// because no level is passed.
		/// </summary>
		public Task_CompletedAllTasks Build(bool isDebugged)
		{
			return new Task_CompletedAllTasks( Task.GetGoldLerp_0_100(mGoldRewardPerLevel_0_100));
		}
	}
}
