using UnityEngine;

/// <summary>
/// One mission row. It is owned by TaskInfoBanner and driven from its Update rather than by Unity.
/// </summary>
[System.Serializable]
public class TaskUIBlock
{
	public UILabel mInfoText;
	public UILabel mDetailedInfoText;
	public UILabel mProgressInfoText;
	public UILabel mGoldText;

	public GameObject mDetailedInfoRoot;
	public GameObject mCheckboxRoot;
	
	public GameObject mRoot;
	public UITweener[] mCheckboxTweeners;

	Task mAssignedTask;
	float mShowDetailedInfoDowntimer = 0.0f;

	public int mIndex{ get; private set; }

	/// <summary>
	/// Tweeners are collected once here. Later calls reuse this array, so children added to the
	/// checkbox afterwards are not animated.
	/// </summary>
	public void StartByTaskInfoBanner(int id)
	{
		mIndex = id;

		mCheckboxTweeners = mCheckboxRoot.GetComponentsInChildren<UITweener>();
		Assign(null);
		HideDetailedInfo();
	}

	/// <summary>
	/// Snaps each checkbox tween to its end if the reward was given, or to its start if not or if
	/// no task is assigned, then disables it so it stays put until a reward animation plays it.
	/// </summary>
	void SetCheckboxTweeners()
	{
		foreach (UITweener tweener in mCheckboxTweeners)
		{
			tweener.style = UITweener.Style.Once;
			tweener.enabled = true;

			if (mAssignedTask != null && mAssignedTask.mIsGoldRewarded == true)
			{
				tweener.tweenFactor = 1.0f;
				tweener.PlayForward();
			}
			else
			{
				tweener.tweenFactor = 0.0f;
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}

			tweener.enabled = false;
		}
	}

	/// <summary>
	/// A null task hides the row and drops the previous task. A non-null task must carry an id
	/// equal to this block's index.
	/// </summary>
	public void Assign(Task task)
	{ // ASSIGN TO NULL IF NEED TO REMOVE
		if (task == null)
		{
			mAssignedTask = null;
			mRoot.SetActive(false);
			return;
		}
		mRoot.SetActive(true);

		Utility.Must(task.mTaskId == mIndex, "No Info");

		mAssignedTask = task;
		mDetailedInfoRoot.SetActive(false);
		// The checkbox is visible only for tasks that have already been rewarded.
		mCheckboxRoot.SetActive(task.mIsGoldRewarded);

		mInfoText.text = task.GetInfo();
		mDetailedInfoText.text = task.GetDetailedInfo();
		mProgressInfoText.text = task.GetProgressInfo();
		mGoldText.text = "+" + task.mGoldReward;

		SetCheckboxTweeners();
	}

	// TASK INTERNAL LOGIC METHODS
	public bool TryStartGoldRewardingAnimation()
	{
		// Succeeds only for a task that is completed and not yet rewarded.
		if (mAssignedTask != null && mAssignedTask.CanPerformReward())
		{ // START REWARD TIME
			mCheckboxRoot.SetActive(true);
			foreach (UITweener tweener in mCheckboxTweeners)
			{
				tweener.enabled = true;
				tweener.style = UITweener.Style.Once;
				tweener.PlayForward();
			}

			TaskInfoBanner taskBanner = TaskInfoBanner.GetInstance();
			TasksController taskBase = TasksController.GetInstance();
			// The controller receives a delay equal to the checkbox time plus 0.25 s. With the
			// default 1.0 s that is 1.25 s.
			taskBase.RewardAccept(mAssignedTask, Mathf.Max( taskBanner.mCheckboxAnimationTimeLimit + 0.25f ));

			return true;
		}

		return false;
	}

	public void Update()
	{
		if (mAssignedTask == null)
		{ // NO TASK ASSIGNED
			mDetailedInfoRoot.SetActive(false);
			mShowDetailedInfoDowntimer = 0.0f;
			return;
		}

		// Progress is re-read every frame because the task's counters change during play.
		mProgressInfoText.text = mAssignedTask.GetProgressInfo();
		mShowDetailedInfoDowntimer -= Time.deltaTime;
		// Details close by themselves once their show period has elapsed.
		if (mShowDetailedInfoDowntimer <= 0.0f)
		{
			mDetailedInfoRoot.SetActive(false);
		}
	}

	public Task GetAssignedTask()
	{
		return mAssignedTask;
	}

	// BUTTON LOGIC METHODS
	public void OnHideBanner()
	{ // Throw in HIDE stage for correct rendering
		HideDetailedInfo();
		SetCheckboxTweeners();
	}
	
	public void HideDetailedInfo()
	{
		mDetailedInfoRoot.SetActive(false);
		mShowDetailedInfoDowntimer = 0.0f;
	}

	public void ShowDetailedInfo()
	{
		mDetailedInfoRoot.SetActive(true);
		// Requires an assigned task. The show period depends on the task type, for example 6 s for
		// bet missions and 8 s for card-game missions.
		mShowDetailedInfoDowntimer = mAssignedTask.GetDetailInfoShowPeriod();
	}
}
