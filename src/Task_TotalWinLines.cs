/*
 * A daily task that accumulates the number of winning lines across spins. GenParams builds it from
 * inspector ranges and the stored playing level, giving a gold reward and a line target. The
 * controller forwards each spin's line count to OnWonLinesCount, which adds it to the running
 * total. Target and total are kept through the XML exporter under fixed keys.
 */
using UnityEngine;

public class Task_TotalWinLines : Task
{
	[System.Serializable]
	public class GenParams
	{
		public bool      mIsEnabledGeneration;
        public FloatRange mLinesCountPerLevel_0_100;
        public FloatRange mGoldRewardPerLevel_0_100;

		int GetTarget(bool isDebugged, int lvl)
		{
			// Debug targets come from a 1-to-1 range, so one won line completes the task.
			if(isDebugged)
				return Utility.RandIntInclusuive(1, 1);
		
			return Task.GetRangeLerp_0_100_DependOnLvl(mLinesCountPerLevel_0_100, lvl, 5);
		}

        public Task_TotalWinLines Build(bool isDebugged)
		{
			if(!mIsEnabledGeneration)
				return null;

			int  currLvlForGeneration = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			int  goldRewardTask = Task.GetGoldLerp_0_100(mGoldRewardPerLevel_0_100, currLvlForGeneration);
			int  targetAmount = GetTarget(isDebugged, currLvlForGeneration);
			
            return new Task_TotalWinLines(goldRewardTask, targetAmount);
		}
	}

	const string mcTargetAmountKey = "TargetAmountKey";
	const string mcCurrentAmountKey = "CurrentAmountKey";

	public int mTargetAmount { get; private set; }
	public int mCurrentAmount { get; private set; }

	public Task_TotalWinLines(SimpleXMLKeyValueExporter exporter)
		: base(exporter)
	{
		// Defaults of -1 make the check below fail when either key is missing.
		mTargetAmount = exporter.ReadInt(mcTargetAmountKey, -1);
		mCurrentAmount = exporter.ReadInt(mcCurrentAmountKey, -1);

		Utility.WarningThrowException("Task_TotalSpinsCount::Task_TotalSpinsCount: Can't read XML #1",
		                              (mTargetAmount > 0) && (mCurrentAmount >= 0));
	}

    public Task_TotalWinLines(int goldReward, int targetSpinsAmount)
		:base(goldReward)
	{
		mTargetAmount = targetSpinsAmount;
		mCurrentAmount = 0;

		Utility.Must((mTargetAmount >= 1), "No Info");
	}

	public override string GetInfo()
	{ return "Win total Lines " + mTargetAmount + " count"; }

	public override string GetDetailedInfo()
	{ return "Win total Lines " + mTargetAmount + " count in any SlotGame"; }

	public override string GetProgressInfo()
	{ return mCurrentAmount + "/" + mTargetAmount; }

	public override float GetDetailInfoShowPeriod()
	{ return 7; }
	
	public override Type GetTaskType()
	{ return Type.TotalWinLinesCount; }

	/// <summary>
	/// Adds the whole per-spin count at once. Example: with a target of 10, spins winning 3, 4 and
	/// 3 lines reach 10 and complete the task.
	/// </summary>
	public override void OnWonLinesCount(int linesCount)
	{ mCurrentAmount += linesCount; }

	protected override void SerializeInner(SimpleXMLKeyValueExporter exporter)
	{
		exporter.WriteInt(mcTargetAmountKey, mTargetAmount);
		exporter.WriteInt(mcCurrentAmountKey, mCurrentAmount);
	}

	/// <summary>
	/// The total is not capped and may exceed the target after a multi-line spin.
	/// </summary>
	public override bool IsCompleted()
	{ return mTargetAmount <= mCurrentAmount; }
}
