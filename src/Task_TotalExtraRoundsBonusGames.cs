/*
 * A daily task that counts bonus-game extra rounds of the chosen kinds. GenParams turns inspector
 * settings plus the stored playing level into a new task with a gold reward and a target. The
 * controller then calls OnBonusGameExtraRoundEntered to raise the count. Target, count and kind
 * flags round-trip through the XML exporter under fixed keys. IsCompleted compares the two
 * numbers, and the detail text is built once and cached.
 */
using System.Text;
using UnityEngine;

public class Task_TotalExtraRoundsBonusGames : Task
{
	[System.Serializable]
	public class GenParams
	{
		public bool     mIsEnabledGeneration;
        public FloatRange mExtraRoundsPerLevel_0_100;
        public FloatRange mGoldRewardPerLevel_0_100;
		public bool     mCountPW = true;
		public bool     mCountTH = true;
		public bool     mCountFN = true;

		/// <summary>
		/// In debug mode the target comes from a 1-to-1 range, so one matching round is enough.
		/// </summary>
		int GetTarget(bool isDebugged, int lvl)
		{
			if(isDebugged)
				return Utility.RandIntInclusuive(1, 1);
		
			return Task.GetRangeLerp_0_100_DependOnLvl(mExtraRoundsPerLevel_0_100, lvl, 1);
		}

        public Task_TotalExtraRoundsBonusGames Build(bool isDebugged)
		{
			// Returns null when generation is switched off; otherwise at least one kind flag must
			// be set and the range is checked before the level is read.
			if(!mIsEnabledGeneration)
				return null;
			
			Utility.Must(mCountFN || mCountPW || mCountTH, "No Info");
			MustRangeParams(mExtraRoundsPerLevel_0_100);

			int  currLvlForGeneration = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			int  goldRewardTask = Task.GetGoldLerp_0_100(mGoldRewardPerLevel_0_100, currLvlForGeneration);
			int  targetAmount = GetTarget(isDebugged, currLvlForGeneration);

            return new Task_TotalExtraRoundsBonusGames(goldRewardTask, targetAmount, mCountPW, mCountTH, mCountFN);
		}
	}

	const string mcCountPW_Key = "CountPW_Key";
	const string mcCountTH_Key = "CountTH_Key";
	const string mcCountFN_Key = "CountFN_Key";

	const string mcTargetAmountKey = "TargetAmountKey";
	const string mcCurrentAmountKey = "CurrentAmountKey";

	public int mTargetAmount { get; private set; }
	public int mCurrentAmount { get; private set; }
	public bool mCountPW { get; private set; }
	public bool mCountTH { get; private set; }
	public bool mCountFN { get; private set; }

	/// <summary>
	/// Built on first request. The flags and target it uses are set only in constructors, so the
	/// cached text stays accurate.
	/// </summary>
	string mDetailedInfoStr;

	public Task_TotalExtraRoundsBonusGames(SimpleXMLKeyValueExporter exporter)
		: base(exporter)
	{
		// Missing keys fall back to -1 or false, so the check below fails for any record without a
		// positive target, a non-negative count and at least one flag.
		mTargetAmount 	= exporter.ReadInt(mcTargetAmountKey, -1);
		mCurrentAmount	= exporter.ReadInt(mcCurrentAmountKey, -1);
		mCountPW 		= exporter.ReadBool(mcCountPW_Key, false);
		mCountTH 		= exporter.ReadBool(mcCountTH_Key, false);
		mCountFN 		= exporter.ReadBool(mcCountFN_Key, false);

		Utility.WarningThrowException("Task_TotalExtraRoundsBonusGames::Task_TotalExtraRoundsBonusGames: Can't read XML #1",
		                              (mTargetAmount > 0) && (mCurrentAmount >= 0) && (mCountPW || mCountTH || mCountFN));
	}

    public Task_TotalExtraRoundsBonusGames(int goldReward, int targetSpinsAmount, bool PW, bool TH, bool FN)
		:base(goldReward)
	{
		mCountPW	 = PW;
		mCountTH 	= TH;
		mCountFN  	= FN;
		mTargetAmount = targetSpinsAmount;
		mCurrentAmount = 0;

		// Both the target and at least one kind flag are required here, matching what the XML
		// constructor demands.
		Utility.Must((mTargetAmount >= 1) && (mCountPW || mCountTH || mCountFN), "No Info");
	}

	public override string GetInfo()
	{ return "Play Extra-Rounds in BonusGames " + mTargetAmount + " times"; }

	public override string GetProgressInfo()
	{ return mCurrentAmount + "/" + mTargetAmount; }

	public override Type GetTaskType()
	{ return Type.TotalExtraRoundsBG; }

	public override float GetDetailInfoShowPeriod()
	{ return 8; }

	public override string GetDetailedInfo()
	{
		if(mDetailedInfoStr != null)
			return mDetailedInfoStr;

		// i is passed by reference to each StringSeparatorConcat call, so the helper shares one
		// running count across the three kinds.
		int i = 0;

        StringBuilder strBuilder = new StringBuilder();

        strBuilder.Append("Play Extra-Rounds in BonusGames: ");

		string separatorStr = ", or ";
		StringSeparatorConcat(strBuilder, mCountPW, "PrizeWheel",   separatorStr, ref i);
		StringSeparatorConcat(strBuilder, mCountTH, "TreasureHunter", separatorStr, ref i);
		StringSeparatorConcat(strBuilder, mCountFN, "FruitSlicing",    separatorStr, ref i);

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
		exporter.WriteBool(mcCountPW_Key, mCountPW);
		exporter.WriteBool(mcCountTH_Key, mCountTH);
		exporter.WriteBool(mcCountFN_Key, mCountFN);
	}

	/// <summary>
	/// The count is not capped and can pass the target; completion holds from the moment they are
	/// equal.
	/// </summary>
	public override bool IsCompleted()
	{ return mTargetAmount <= mCurrentAmount; }

	public override void OnBonusGameExtraRoundEntered(bool PW, bool TH, bool FN)
	{
		// One call adds at most one, even when several enabled kinds are flagged: PW and TH both
		// true, with both counted, still gives +1.
		if((PW && mCountPW) || (TH && mCountTH) || (FN && mCountFN))
			mCurrentAmount ++;
	}
}
