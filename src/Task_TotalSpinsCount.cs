/// <summary>
/// A daily task that counts spins. GenParams builds it from inspector ranges and the stored playing
/// level, each OnSpinned call adds one, and target and count are stored through the XML exporter
/// under fixed keys.
/// </summary>
public class Task_TotalSpinsCount : Task
{
	[System.Serializable]
	public class GenParams
	{
		public bool mIsEnabledGeneration;
        public FloatRange mSpinsCountPerLevel_0_100;
        public FloatRange mGoldRewardPerLevel_0_100;

		int GetTarget(bool isDebugged, int lvl)
		{
			// Debug targets come from a 1-to-1 range, so one spin finishes the task.
			if(isDebugged)
				return Utility.RandIntInclusuive(1, 1);
		
			// Passes 5 as the last argument to the shared helper, where the extra-round and
			// slot-win tasks pass 1.
			return Task.GetRangeLerp_0_100_DependOnLvl(mSpinsCountPerLevel_0_100, lvl, 5);
		}

        public Task_TotalSpinsCount Build(bool isDebugged)
		{
			if(!mIsEnabledGeneration)
				return null;

			int  currLvlForGeneration = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
			int  goldRewardTask = Task.GetGoldLerp_0_100(mGoldRewardPerLevel_0_100, currLvlForGeneration);
			int  targetAmount = GetTarget(isDebugged, currLvlForGeneration);

            return new Task_TotalSpinsCount(goldRewardTask, targetAmount);
		}
	}

	const string mcTargetAmountKey = "TargetAmountKey";
	const string mcCurrentAmountKey = "CurrentAmountKey";

	public int mTargetAmount { get; private set; }
	public int mCurrentAmount { get; private set; }

	public Task_TotalSpinsCount(SimpleXMLKeyValueExporter exporter)
		: base(exporter)
	{
		// Missing keys default to -1, so a record without a positive target or a non-negative
		// count fails the check.
		mTargetAmount = exporter.ReadInt(mcTargetAmountKey, -1);
		mCurrentAmount = exporter.ReadInt(mcCurrentAmountKey, -1);

		Utility.WarningThrowException("Task_TotalSpinsCount::Task_TotalSpinsCount: Can't read XML #1",
		                              (mTargetAmount > 0) && (mCurrentAmount >= 0));
	}

    public Task_TotalSpinsCount(int goldReward, int targetSpinsAmount)
		:base(goldReward)
	{
		mTargetAmount = targetSpinsAmount;
		mCurrentAmount = 0;

		Utility.Must((mTargetAmount >= 1), "No Info");
	}


	public override string GetInfo()
	{ return "Spin " + mTargetAmount + " times"; }

	public override string GetDetailedInfo()
	{ return "Spin slots " + mTargetAmount + " times"; }

	public override string GetProgressInfo()
	{ return mCurrentAmount + "/" + mTargetAmount; }

	/// <summary>
	/// Every spin counts, free or paid, since isFreeSpin is not read; the controller saves the
	/// group after each spin.
	/// </summary>
	public override void OnSpinned(bool isFreeSpin)
	{ mCurrentAmount ++; }

	public override float GetDetailInfoShowPeriod()
	{ return 6; }

	public override Type GetTaskType()
	{ return Type.TotalSpinsCount; }

	protected override void SerializeInner(SimpleXMLKeyValueExporter exporter)
	{
		exporter.WriteInt(mcTargetAmountKey, mTargetAmount);
		exporter.WriteInt(mcCurrentAmountKey, mCurrentAmount);
	}

	/// <summary>
	/// The count keeps rising past the target; completion only needs it to reach the target.
	/// </summary>
	public override bool IsCompleted()
	{ return mTargetAmount <= mCurrentAmount; }
}
