/*
 * A daily task that counts slot wins of selected categories. GenParams reads its inspector flags
 * and ranges, takes the stored playing level, and builds a task with a gold reward and a win
 * target. Each OnSlotWon call forwarded by the controller may raise the count by one. Target,
 * count and five category flags are written and read back through the XML exporter under fixed
 * keys. The detail text lists only the enabled categories and is cached after its first build.
 */
using System.Text;
using UnityEngine;

public class Task_TotalSlotWins : Task
{
	[System.Serializable]
	public class GenParams
	{
		public bool     mIsEnabledGeneration;
        public FloatRange mWinsPerLevel_0_100;
        public FloatRange mGoldRewardPerLevel_0_100;
		public bool     mCount5_in_row;
		public bool     mCountBW = true;
		public bool     mCountMW = true;
		public bool     mCountJp = true;
		public bool     mCountMJp = true;

		int GetTarget(bool isDebugged, int lvl)
		{
			// Debug targets come from a 1-to-1 range, so a single qualifying win completes the
			// task.
			if(isDebugged)
				return Utility.RandIntInclusuive(1, 1);
		
			return Task.GetRangeLerp_0_100_DependOnLvl(mWinsPerLevel_0_100, lvl, 1);
		}

        public Task_TotalSlotWins Build(bool isDebugged)
		{
			// Returns null when generation is off; otherwise at least one category must be enabled
			// and the range is checked before the level is read.
			if(!mIsEnabledGeneration)
				return null;

			Utility.Must(mCount5_in_row || mCountBW || mCountMW || mCountJp || mCountMJp, "No Info");
			MustRangeParams(mWinsPerLevel_0_100);

			int  currLvlForGeneration = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			int  goldRewardTask = Task.GetGoldLerp_0_100(mGoldRewardPerLevel_0_100, currLvlForGeneration);
			// The last argument 1 is passed through to the shared Task helper together with the
			// range and level.
			int  targetAmount = GetTarget(isDebugged, currLvlForGeneration);
			
            return new Task_TotalSlotWins(goldRewardTask, targetAmount, mCount5_in_row, mCountBW, mCountMW, mCountJp, mCountMJp);
		}
	}

	const string mcCount5_in_row_Key = "Count5_in_row_Key";
	const string mcCountBW_Key = "CountBW_Key";
	const string mcCountMW_Key = "CountMW_Key";
	const string mcCountJp_Key = "CountJp_Key";
	const string mcCountMJp_Key = "CountMJp_Key";

	const string mcTargetAmountKey = "TargetAmountKey";
	const string mcCurrentAmountKey = "CurrentAmountKey";


	public int mTargetAmount { get; private set; }
	public int mCurrentAmount { get; private set; }

	public bool mCount5_in_row { get; private set; }
    public bool mCountBW { get; private set; }
    public bool mCountMW { get; private set; }
    public bool mCountJp { get; private set; }
    public bool mCountMJp { get; private set; }

	/// <summary>
	/// Cached on first build; the flags and target are set only in constructors, so the cache never
	/// needs clearing.
	/// </summary>
	string mDetailedInfoStr;

	public Task_TotalSlotWins(SimpleXMLKeyValueExporter exporter)
		: base(exporter)
	{
		mTargetAmount 	= exporter.ReadInt(mcTargetAmountKey, -1);
		// Defaults of -1 and false make the check below fail when a record lacks a positive
		// target, a non-negative count or any enabled category.
		mCurrentAmount	= exporter.ReadInt(mcCurrentAmountKey, -1);
		
		mCount5_in_row 	= exporter.ReadBool(mcCount5_in_row_Key, false);
		mCountBW 		= exporter.ReadBool(mcCountBW_Key, false);
		mCountMW 		= exporter.ReadBool(mcCountMW_Key, false);
		mCountJp 		= exporter.ReadBool(mcCountJp_Key, false);
		mCountMJp 		= exporter.ReadBool(mcCountMJp_Key, false);

		Utility.WarningThrowException("Task_TotalSlotWins::Task_TotalSpinsCount: Can't read XML #1",
		                              (mTargetAmount > 0) && (mCurrentAmount >= 0) && (mCount5_in_row || mCountBW || mCountMW || mCountJp || mCountMJp));
	}

    public Task_TotalSlotWins(int goldReward, int targetSpinsAmount, bool _5_in_row, bool BW, bool MW, bool Jp, bool MJp)
		:base(goldReward)
	{
		mCount5_in_row	= _5_in_row;
        mCountBW 	= BW;
        mCountMW  	= MW;
        mCountJp 	= Jp;
        mCountMJp	= MJp;
		mTargetAmount = targetSpinsAmount;
		mCurrentAmount = 0;

		// Only the target is checked here; the category flags are taken as given by the caller.
		Utility.Must((mTargetAmount >= 1), "No Info");
	}

	public override string GetInfo()
	{ return "Win slots " + mTargetAmount + " times"; }

	public override string GetProgressInfo()
	{ return mCurrentAmount + "/" + mTargetAmount; }

	public override Type GetTaskType()
	{ return Type.TotalSlotWins; }

	public override float GetDetailInfoShowPeriod()
	{ return 8; }
	
	public override string GetDetailedInfo()
	{
		if(mDetailedInfoStr != null)
			return mDetailedInfoStr;

		// i travels by reference through all five StringSeparatorConcat calls, so the helper
		// shares one running count of appended names.
		int i = 0;

        StringBuilder strBuilder = new StringBuilder();

        strBuilder.Append("Win any of: ");

		string separatorStr = ", or ";
		// Names appear in the same order as the flags, and disabled ones are left out of the text.
		StringSeparatorConcat(strBuilder, mCount5_in_row, "5-in-row",   separatorStr, ref i);
		StringSeparatorConcat(strBuilder, mCountBW,       "BigWin",     separatorStr, ref i);
		StringSeparatorConcat(strBuilder, mCountMW,       "MegaWin",    separatorStr, ref i);
		StringSeparatorConcat(strBuilder, mCountJp,       "Jackpot",    separatorStr, ref i);
		StringSeparatorConcat(strBuilder, mCountMJp,      "MegaJackpot", separatorStr, ref i);
		
		strBuilder.Append(" ");
		strBuilder.Append(mTargetAmount);
		strBuilder.Append(" times");

        mDetailedInfoStr = strBuilder.ToString();
        return mDetailedInfoStr;
	}
    
	protected override void SerializeInner(SimpleXMLKeyValueExporter exporter)
	{
		exporter.WriteInt(mcTargetAmountKey, mTargetAmount);
		exporter.WriteInt(mcCurrentAmountKey, mCurrentAmount);
		
		exporter.WriteBool(mcCount5_in_row_Key, mCount5_in_row);
		exporter.WriteBool(mcCountBW_Key, mCountBW);
		exporter.WriteBool(mcCountMW_Key, mCountMW);
		exporter.WriteBool(mcCountJp_Key, mCountJp);
		exporter.WriteBool(mcCountMJp_Key, mCountMJp);
	}

	/// <summary>
	/// The count is not capped; the task stays completed once the count reaches the target.
	/// </summary>
	public override bool IsCompleted()
	{ return mTargetAmount <= mCurrentAmount; }

	public override void OnSlotWon(bool _5_in_row, bool BW, bool MW, bool Jp, bool MJp)
	{
		// One win adds at most one no matter how many enabled categories it hits: a jackpot that
		// is also a big win, with both counted, gives +1.
		if((_5_in_row && mCount5_in_row) ||
		    (BW && mCountBW) ||
		    (MW && mCountMW) ||
		    (Jp && mCountJp) ||
		    (MJp && mCountMJp))
			mCurrentAmount ++;
	}
}
