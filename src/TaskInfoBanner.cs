/*
 * Drives the daily task banner: it fills its rows from a TaskGroup and, while the banner is
 * visible, refreshes the rows every frame and runs one reward sequence at a time. A sequence
 * starts when a row's TryStartGoldRewardingAnimation succeeds. It first waits
 * mCheckboxAnimationTimeLimit for the checkbox, then shows the reward window for
 * mRewardAnimationTimeLimit. ShowBanner and HideBanner both reset the two timers and the active
 * row id.
 */
using UnityEngine;

public class TaskInfoBanner : MonoBehaviour
{
	static TaskInfoBanner msThis = null;

	public TaskUIBlock[] mTaskUIBlocks;

	[Range(0.2f, 2.0f)]
	public float mCheckboxAnimationTimeLimit = 1.0f;
	[Range(1.0f, 10.0f)]
	public float mRewardAnimationTimeLimit = 2.8f;

	[Space(15.0f)]
	public GameObject mBannerRoot;
	public GameObject mHideButtonRoot;
	public UILabel mDowntimer;

	public UILabel mRewardInfo;
	public UILabel mRewardTotalAmount;
	public GameObject mRewardAnimationRoot;

	float mRewardAnimationDowntimer = 0.0f;
	float mCheckboxAnimationDowntimer = 0.0f;

	TasksController mTaskCtrl;
	/// <summary>
	/// Index of the row whose reward sequence is running; -1 means none, which allows Update to
	/// search for a completed row.
	/// </summary>
	int mShowingWinAnimationUIBlock_Id = -1;

	public static TaskInfoBanner GetInstance()
	{
		if (msThis == null)
		{
			msThis = GameObject.FindObjectOfType<TaskInfoBanner>();
		}

		return msThis;
	}

	public bool IsShowingBanner()
	{
		return mBannerRoot.activeInHierarchy;
	}

	void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}

	void Awake()
	{
		mTaskCtrl = TasksController.GetInstance();
		Utility.OnAwakeSingleton(this, ref msThis);

		HideBanner();

		// Each block gets its array position as its index, which Assign later requires to equal
		// the task's mTaskId.
		for (int i = 0; i < mTaskUIBlocks.Length; ++i)
		{
			mTaskUIBlocks[i].StartByTaskInfoBanner(i);
		}
	}

	public void AssignTasksToUIBlocks(TaskGroup taskGroup)
	{ // ASSIGN
		// The group may hold fewer tasks than there are rows, but never more; the leftover rows
		// get null and are hidden.
		Utility.Must(taskGroup != null && (taskGroup.mTasks.Length <= mTaskUIBlocks.Length), "No Info");

		for (int i = 0; i < mTaskUIBlocks.Length; ++i)
		{
			mTaskUIBlocks[i].Assign((taskGroup.mTasks.Length > i) ? (taskGroup.mTasks[i]) : null);
		}
	}

	public void HideBanner()
	{
		mCheckboxAnimationDowntimer = 0.0f;
		mRewardAnimationDowntimer = 0.0f;
		mShowingWinAnimationUIBlock_Id = -1;
		
		foreach (TaskUIBlock taskUIBlock in mTaskUIBlocks)
		{
			taskUIBlock.OnHideBanner();
		}
		
		mBannerRoot.SetActive(false);
		mRewardAnimationRoot.SetActive(false);
		mHideButtonRoot.SetActive(false);
	}

	public void ShowBanner()
	{
		mCheckboxAnimationDowntimer = 0.0f;
		mRewardAnimationDowntimer = 0.0f;
		mShowingWinAnimationUIBlock_Id = -1;

		mBannerRoot.SetActive(true);
		mHideButtonRoot.SetActive(false);
		mRewardAnimationRoot.SetActive(false);
	}

	void Update()
	{
		if (IsShowingBanner() == false)
			return;

		mDowntimer.text = TasksController.GetInstance().GetDailyTaskDowntimerString();

		foreach (TaskUIBlock uiBlock in mTaskUIBlocks)
		{
			uiBlock.Update();
		}

		mCheckboxAnimationDowntimer -= Time.deltaTime;
		mRewardAnimationDowntimer -= Time.deltaTime;
		// Both timers have run out, so the reward window is closed and the next completed row can
		// be searched for in this same frame.
		if ((mCheckboxAnimationDowntimer <= 0.0f) && (mRewardAnimationDowntimer <= 0.0f) && 
		    (mRewardAnimationRoot.activeInHierarchy == true))
		{ // PREREWARD ANIMATION WINDOW IS HIDDED
			mShowingWinAnimationUIBlock_Id = -1;
			mRewardAnimationRoot.SetActive(false);
		}

		if (mShowingWinAnimationUIBlock_Id <= -1)
		{ // SEARCH FOR COMPLETED TASKS
			// The scan visits rows 1 to Length-1 and then wraps to row 0, so row 0 is checked
			// last. With 4 rows the order is 1, 2, 3, 0. With one row, i starts equal to Length,
			// wraps to 0 and breaks after that single check. With no rows, the loop does not run.
			for (int i = 1; i <= mTaskUIBlocks.Length; ++i)
			{
				if (i == mTaskUIBlocks.Length)
				{
					i = 0;
				}

				if (mTaskUIBlocks[i].TryStartGoldRewardingAnimation())
				{ // NEED REWARD ANIMATION
					mCheckboxAnimationDowntimer = mCheckboxAnimationTimeLimit;
					mShowingWinAnimationUIBlock_Id = i;
					break;
				}

				if (i == 0)
					break;
			}
		}

		// The reward window opens only after the checkbox timer has expired for the chosen row,
		// and only once per sequence, because the window being active blocks a second opening.
		if ((mCheckboxAnimationDowntimer <= 0.0f) && (mShowingWinAnimationUIBlock_Id >= 0) && 
		    (mRewardAnimationRoot.activeInHierarchy == false))
		{
			mRewardAnimationDowntimer = mRewardAnimationTimeLimit;
			mRewardAnimationRoot.SetActive(true);

			Task task = mTaskUIBlocks[mShowingWinAnimationUIBlock_Id].GetAssignedTask();
			mRewardInfo.text = task.GetInfo();
			mRewardTotalAmount.text = task.mGoldReward.ToString();
		}

		// Closing the banner is allowed only while no reward sequence is running.
		mHideButtonRoot.SetActive(mShowingWinAnimationUIBlock_Id <= -1);
	}

	/// <summary>
	/// Ids past the last row are ignored. Opening one row's details closes the details of every
	/// other row, so at most one is shown at a time.
	/// </summary>
	void OnDetailedInfo_Button(int id)
	{
		if (id >= mTaskUIBlocks.Length)
			return;

		for (int i = 0; i < mTaskUIBlocks.Length; ++i)
		{
			if (i != id)
			{
				mTaskUIBlocks[i].HideDetailedInfo();
			}
		}
		mTaskUIBlocks[id].ShowDetailedInfo();
		SoundSystem.GetInstance().OnButtonClickSound();
	}

	/// <summary>
	/// These parameterless wrappers exist for UI buttons. Each one passes a fixed row id from 0 to
	/// 5.
	/// </summary>
	public void OnDetailedInfoBanner_Button_0()
	{
		OnDetailedInfo_Button(0);		
	}

	public void OnDetailedInfoBanner_Button_1()
	{
		OnDetailedInfo_Button(1);
	}

	public void OnDetailedInfoBanner_Button_2()
	{
		OnDetailedInfo_Button(2);
	}

	public void OnDetailedInfoBanner_Button_3()
	{
		OnDetailedInfo_Button(3);
	}

	public void OnDetailedInfoBanner_Button_4()
	{
		OnDetailedInfo_Button(4);
	}

	public void OnDetailedInfoBanner_Button_5()
	{
		OnDetailedInfo_Button(5);
	}

	void OnDetailedInfo_HideButton(int id)
	{
		if (id >= mTaskUIBlocks.Length)
			return;

		mTaskUIBlocks[id].HideDetailedInfo();
		SoundSystem.GetInstance().OnButtonClickSound();
	}

	public void OnDetailedInfo_HideButton_0()
	{
		OnDetailedInfo_HideButton(0);		
	}
	
	public void OnDetailedInfo_HideButton_1()
	{
		OnDetailedInfo_HideButton(1);
	}
	
	public void OnDetailedInfo_HideButton_2()
	{
		OnDetailedInfo_HideButton(2);
	}
	
	public void OnDetailedInfo_HideButton_3()
	{
		OnDetailedInfo_HideButton(3);
	}
	
	public void OnDetailedInfo_HideButton_4()
	{
		OnDetailedInfo_HideButton(4);
	}
	
	public void OnDetailedInfo_HideButton_5()
	{
		OnDetailedInfo_HideButton(5);
	}
}
