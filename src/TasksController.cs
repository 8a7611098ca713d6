/*
 * Keeps the current daily task group for the scene as a singleton. Start loads the saved group or
 * generates one and hands it to the info banner. Update replaces the group once the stored end
 * date has passed and no blocking banner or splash sequence is showing. Game events are forwarded
 * to every task in the group. Generation puts a completion task at index 0 and one random task per
 * difficulty unit at 1 to 3, retrying to avoid repeated types. Most members read mTaskGroup, so
 * they need Start to have run first.
 */
using System.Collections;
using UnityEngine;

public class TasksController : MonoBehaviour
{
    static TasksController msThis;

    [Header("0/3")]
    [Space(15)]

    public Task_CompletedAllTasks.GenParams mTask_CompletedAllTasks_GP;

	TaskGroup mTaskGroup;
    TaskInfoBanner mTaskInfoBanner;
	NoTasksBanner mNoTasksBanner;

    TaskFinalWonBanner mTaskFinalWonBanner;
    /// <summary>
    /// Set by TryShow_RewardedTasksBanner and cleared by TryShow_RewardedTasksBannerFinalWon, so
    /// the final banner shows at most once per rewards banner.
    /// </summary>
    bool mShouldShowFinalWon;

    [Range(10, 100)]
    [Header("If tasks are equal in one daily-task group - just regenerate them! 30-50 is OK")]
    public int mRebuildTaskRetries = 40;


    [Header("Must [].Length == 3")]
    public DifficultyTasksUnit[] mDifficultyTasksUnits = new DifficultyTasksUnit[3];


    public bool mIsDebugged { get; set; }

    /// <summary>
    /// 86400 seconds is one day; debug mode shortens it to one minute.
    /// </summary>
    public int GetNextDailyTaskOffsetSeconds()
    { return mIsDebugged ? 60: 86400; }

    /// <summary>
    /// Finds the scene object on first use when Awake has not yet stored it.
    /// </summary>
    public static TasksController GetInstance()
 	{ return msThis ?? (msThis = FindObjectOfType<TasksController>()); }

    public bool IsDailyTaskReady()
    { return mTaskGroup != null; }

	public bool HasIncompletedTask()
	{ return mTaskGroup.HasIncompletedTask(); }

    public string GetDailyTaskDowntimerString()
    {
        // Only the hour, minute and second parts of the span are shown; a null span shows as
        // zeros.
        System.TimeSpan? timeDown = Utility.IsDateOverflowedWithOffset(PlayerPrefsTasks.GetDailyTaks_EndDate(), 0, 0, 0);
        
        if(!timeDown.HasValue)
            return "00:00:00";

        return string.Format("{0:D2}:{1:D2}:{2:D2}", timeDown.Value.Hours, timeDown.Value.Minutes, timeDown.Value.Seconds);
    }

    void OnDestroy()
    {
        Utility.OnDestroySingleton<TasksController>(this, ref msThis);

        // Saving here keeps progress from events that do not save on their own, such as wins, bets
        // and bonus rounds.
        if(mTaskGroup != null)
            mTaskGroup.SerializeAndSave();
    }

    void Awake()
    {
        Utility.OnAwakeSingleton<TasksController>(this, ref msThis);

        mIsDebugged = false;
        Utility.Must(mDifficultyTasksUnits.Length == 3, "No Info");
    }

    void Start()
    {
        mTaskFinalWonBanner = TaskFinalWonBanner.GetInstance();
        
        mTaskInfoBanner = TaskInfoBanner.GetInstance();

        mTaskGroup = PlayerPrefsTasks.GetCurrentDailyTaskGroup();

		mNoTasksBanner = NoTasksBanner.GetInstance();

        // Generation also assigns the UI; the assignment below runs either way, so a loaded group
        // is shown too.
        if(mTaskGroup == null)
        { GenerateNewTaskGroup(); }

        mTaskInfoBanner.AssignTasksToUIBlocks(mTaskGroup);
    }

    public void RemoveCurrentDailyTasks()
    {
        GenerateNewTaskGroup();
    }

    void Update()
    {
        // Rechecked every frame, so the group changes only after the date has passed and none of
        // the listed banners or sequences is active.
        if( Utility.IsDateOverflowed(PlayerPrefsTasks.GetDailyTaks_EndDate()) &&
		    !AfterSplashBannersController.GetInstance().IsInSequence() &&
			!mTaskFinalWonBanner.IsShowingBanner() &&
			!mTaskInfoBanner.IsShowingBanner() )
			{ GenerateNewTaskGroup(); }
    }

    void GenerateNewTaskGroup()
    {
        Utility.Must(mDifficultyTasksUnits.Length == 3, "No Info");

        // One extra slot: index 0 holds the completion task, and the rest hold one task per
        // difficulty unit.
        Task[] tasks = new Task[mDifficultyTasksUnits.Length + 1];
        tasks[0] = mTask_CompletedAllTasks_GP.Build(mIsDebugged);

        int rebuildIter = 0;

		for( ; rebuildIter < mRebuildTaskRetries; rebuildIter ++)
		{
            for(int i = 0; i < mDifficultyTasksUnits.Length; i ++)
                tasks[i + 1] = mDifficultyTasksUnits[i].BuildRandomTask(mIsDebugged);
            
            // Task 1 must differ from tasks 2 and 3, and 2 must differ from 3 except in the last
            // five tries. With 40 retries, tries 35 to 39 accept a 2-3 match; if no try passes,
            // rebuildIter ends at 40 and the last set is kept.
            if( tasks[1].GetTaskType() != tasks[2].GetTaskType() &&
                tasks[1].GetTaskType() != tasks[3].GetTaskType() &&
                ((rebuildIter >= mRebuildTaskRetries - 5) || (tasks[2].GetTaskType() != tasks[3].GetTaskType())))
                { break; }
		}
		
		if(Utility.IsEditorPlatform() && rebuildIter >= 1)
			Utility.DebugLog("TaskController::GenerateNewTaskGroup: tried to regenerate Tasks " + rebuildIter + " times!");
        
        // Never assigns more tasks than the banner has UI blocks.
        int taskCountAsigned = Mathf.Min(tasks.Length, mTaskInfoBanner.mTaskUIBlocks.Length);

        mTaskGroup = TaskGroup.BuildNewTaskGroup(tasks, taskCountAsigned);
        mTaskGroup.SerializeAndSave();
        
        mTaskInfoBanner.AssignTasksToUIBlocks(mTaskGroup);
    }

	public bool ShouldBeginAwardSequence()
	{ return mTaskGroup.HasCompletedNotAwarded(); }

    public int GetTotalTasksCount_Except0Task()
    {
        return mTaskGroup.mTasks.Length - 1;
    }

	public int GetCompletedTasksCount_Excepet0Task()
	{ return mTaskGroup.GetCompletedTasksCount_Except0Task(); }
	
	public void RewardAccept(Task task, float timeOffsetGoldReceive)
	{
		// The task must be rewardable. Its rewarded state is marked and saved before the gold
		// coroutine starts.
		Utility.Must(task.CanPerformReward(), "No Info");
		
		task.OnRewarded();

		mTaskGroup.SerializeAndSave();

		StartCoroutine(DelayedGoldAccept(task.mGoldReward, timeOffsetGoldReceive));
	}

	IEnumerator DelayedGoldAccept(long goldAmount, float delay)
	{
		// Delays of 0.002 s or less skip the wait, so the gold is granted inside the
		// StartCoroutine call.
		if(delay > 0.002f)
			yield return new WaitForSeconds(delay);

        BE.SceneSlotGame.GetInstance().AcceptGoldAndPlaySound(goldAmount);
	}

    public bool TryShow_RewardedTasksBannerFinalWon()
    {
        bool result = mShouldShowFinalWon;
        mShouldShowFinalWon = false;

        if(result)
            mTaskFinalWonBanner.ShowBanner();

        return result;
    }

	public bool TryShow_RewardedTasksBanner()
    {
        mShouldShowFinalWon = false;

        if(mTaskGroup.HasCompletedNotAwarded())
        {
            // The final banner is queued only when every task is complete and some are still
            // unrewarded.
            mShouldShowFinalWon = !mTaskGroup.HasIncompletedTask() &&
                mTaskGroup.HasUnrewardedTasks();
            ShowTasksBanner();
			return true;
        }

		return false;
    }

	public bool HasUnrewardedTasks()
	{ return mTaskGroup.HasUnrewardedTasks(); }

	public int GetDailyMissionsTotalGoldReward()
	{
		int result = 0;
		
		// Includes the completion task at index 0.
		foreach(Task t in mTaskGroup.mTasks)
			result += t.mGoldReward;
		
		return result;
	}

    public void ShowTasksBanner()
    {
        mTaskInfoBanner.ShowBanner();
    }

	public void ShowTasksInfoBanner_Or_NoTaskBanner()
	{
		if(mTaskGroup.HasUnrewardedTasks())
            mTaskInfoBanner.ShowBanner();
		else  mNoTasksBanner.ShowBanner();
	}

	public bool IsShowing_RewardedTasksBanner()
	{ return mTaskInfoBanner.IsShowingBanner(); }

    public bool IsShowing_RewardedTasksBannerFinalWon()
    { return mTaskFinalWonBanner.IsShowingBanner(); }


	public void OnFreeSpinWon(int freeSpinsRounds)
	{
		foreach(Task t in mTaskGroup.mTasks)
			t.OnFreeSpinWon(freeSpinsRounds);
	}

	public void OnCardGameX2X4RoundPerformed(bool wonX2, bool wonX4)
	{
        foreach(Task t in mTaskGroup.mTasks)
			t.OnCardGameX2X4RoundPerformed(wonX2, wonX4);
	}

    public void OnBetPerformed(int gold)
	{
        foreach(Task t in mTaskGroup.mTasks)
            t.OnBetPerformed(gold);
    }

    public void OnSpinned(bool isFreeSpin)
    {
		foreach(Task t in mTaskGroup.mTasks)
			t.OnSpinned(isFreeSpin);

		mTaskGroup.SerializeAndSave();
    }

	public void OnSlotWonCheck(bool _5_in_row, bool BW, bool MW, bool Jp, bool MJp)
	{
		// Spins with no qualifying win return before reaching any task.
		if(!_5_in_row && !BW && !MW && !Jp && !MJp)
			return;
        
        foreach(Task t in mTaskGroup.mTasks)
            t.OnSlotWon(_5_in_row, BW, MW, Jp, MJp);
	}
	
	public void OnBonusGameEntered(int PW, int TH, int FN, int CG_x2x4)
	{
		// Counts become flags, so three entries of a kind report the same as one.
		if(PW <= 0 && TH <= 0 && FN <= 0 && CG_x2x4 <= 0)
			return;
        
        foreach(Task t in mTaskGroup.mTasks)
			t.OnBonusGameEntered(PW > 0, TH > 0, FN > 0, CG_x2x4 > 0);
	}

	public void OnExtraRoundBonusGame(int PW, int TH, int FN)
	{
		// As with bonus entries, any positive count becomes one flag, so an extra-round task gains
		// at most one per call.
		if(PW <= 0 && TH <= 0 && FN <= 0)
			return;
		
		foreach(Task t in mTaskGroup.mTasks)
			t.OnBonusGameExtraRoundEntered(PW > 0, TH > 0, FN > 0);
	}

	public void OnWonLines(int linesCount)
	{
		// Unlike OnSpinned, this does not save; progress is stored by the next save point.
		foreach(Task t in mTaskGroup.mTasks)
			t.OnWonLinesCount(linesCount);
	}
}
