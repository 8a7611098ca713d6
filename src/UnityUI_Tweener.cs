/*
 * Drives a time-based tween for UI subclasses. The base class advances mTimer and handles once,
 * loop and ping-pong timing plus a start delay, while each subclass maps the timer through a curve
 * in OnUpdate. Each subclass's OnUpdate snapshots mWorkStatus, calls UpdateTime and then
 * EvaluateCurve, and applies the value. Start methods set the timer from the phase; Continue
 * methods keep the timer and only set the direction. Checked1TimeStart resolves the targets and
 * runs OnStart once, before anything else.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class UnityUI_Tweener : MonoBehaviour 
{
	public enum TimingType
	{
		Once,
		Loop,
		PingPong
	}

	protected enum WorkStatus
	{
		PlayForward,
		PlayBackward,
		Suspend
	}

	[Range(0.03f, 2002002f)]
	public float mDurationForward; // Sec
	[Range(0.03f, 2002002f)]
	public float mDurationBackward; // Sec
	[Range(0.0f, 2002002f)]
	public float mPhase = 0f; // Sec
	[Range(0.0f, 2002002f)]
	public float mStartDelay = 0f;
	public bool mIsStartDelay_LoopIncluded = false;
	[Header("If null then searched as component")]
	public Graphic mTarget = null;
	[Header("If null then searched as Target's component, or component")]
	public RectTransform mTargetRT = null;
	public bool mOnEnable_GoStartForward = false;
	public bool mOnEnable_GoStartBackward = false;
	protected bool mIsStarted = false;
	float mStartDowntimer = 0f;


	// Public
	public TimingType mTimingType;


	// Protected
	protected float mTimer { get; private set; }
	protected WorkStatus mWorkStatus = WorkStatus.Suspend;


	public float GetMaxDurationSingleShot()
	{
		return Mathf.Max(mDurationForward, mDurationBackward);
	}

	public bool IsPlaying()
	{
		return (mWorkStatus != WorkStatus.Suspend);
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnEnableMB()
	{
	}

	protected virtual void OnUpdate(bool isOnStartedPlayLaunch)
	{
	}

	public virtual void ResetToOriginStateAndStop()
	{
		mTimer = 0f;
		mWorkStatus = WorkStatus.Suspend;		
	}

	void OnEnable()
	{
		Checked1TimeStart();
		// When a start flag is set, OnEnableMB runs first so subclasses can capture origin values,
		// and forward takes priority if both flags are set.
		if (mOnEnable_GoStartForward || mOnEnable_GoStartBackward)
		{
			OnEnableMB();

			if (mOnEnable_GoStartForward)
				StartPlayForward();
			else
				StartPlayBackward();
		}
	}
	
	void OnDisable()
	{
		StopAllCoroutines();

		Checked1TimeStart();
		// Only tweens that auto-play on enable are reset here; any other tween keeps its timer and
		// status across a disable.
		if (mOnEnable_GoStartForward || mOnEnable_GoStartBackward)
			ResetToOriginStateAndStop();
	}

	void Checked1TimeStart()
	{
		if (mIsStarted)
			return;
		
		if (mTarget == null)
			mTarget = GetComponent<Graphic>();

		if (mTargetRT == null)
		{
			if (mTarget != null)
				mTargetRT = mTarget.rectTransform;
			else
				mTargetRT = GetComponent<RectTransform>();
		}

		// OnStart runs after the targets are resolved and before mIsStarted is set, so subclasses
		// can read mTarget and mTargetRT inside it.
		OnStart();
		mIsStarted = true;

		string err = "GO.name: " + gameObject.name;
		Utility.Must(mDurationBackward >= 0.001f, err);
		Utility.Must(mDurationForward >= 0.001f, err);
		Utility.Must(!mOnEnable_GoStartForward || !mOnEnable_GoStartBackward, err);
	}

	public void ContinuePlayForward()
	{
		Checked1TimeStart();
		Utility.Must(mTargetRT != null, "No Info");

		mWorkStatus = WorkStatus.PlayForward;
		
		OnUpdate(true);
	}

	public void StartPlayForward()
	{
		Checked1TimeStart();
		Utility.Must(mTargetRT != null, "No Info");

		// The phase sets where playback begins: phase 0.5 with a forward duration of 2 starts the
		// timer at 0.5, and the clamp keeps it at or below 1.99.
		mTimer = Mathf.Clamp(mPhase, 0f, System.Math.Abs(mDurationForward - 0.01f));
		mWorkStatus = WorkStatus.PlayForward;
		mStartDowntimer = mStartDelay;

		OnUpdate(true);
	}

	public void ContinuePlayBackward()
	{
		Checked1TimeStart();		
		Utility.Must(mTargetRT != null, "No Info");

		mWorkStatus = WorkStatus.PlayBackward;
		
		OnUpdate(true);
	}

	public void StartPlayBackward()
	{
		Checked1TimeStart();
		Utility.Must(mTargetRT != null, "No Info");

		// Backward play counts down, so the phase is measured from the end: a duration of 2 with
		// phase 0.5 starts the timer at 1.5.
		mTimer = mDurationBackward - Mathf.Clamp(mPhase, 0f, System.Math.Abs(mDurationBackward - 0.01f));
		mWorkStatus = WorkStatus.PlayBackward;
		mStartDowntimer = mStartDelay;

		OnUpdate(true);
	}

	void Update()
	{
		Checked1TimeStart();
		mStartDowntimer -= Time.deltaTime;

		if (mWorkStatus == WorkStatus.Suspend ||
			mTargetRT == null ||
		    mStartDowntimer > 0f)
			return;		

		OnUpdate(false);
	}	

	protected bool UpdateTime(bool isOnStartedPlayLaunch) // return false means - no more work needed (with mTimer)
	{
		// A launch call from a start or continue method does not advance time, so the first pose
		// is evaluated at exactly the chosen timer.
		if (mWorkStatus == WorkStatus.PlayForward && !isOnStartedPlayLaunch)
			mTimer += Time.deltaTime;
		else if (mWorkStatus == WorkStatus.PlayBackward && !isOnStartedPlayLaunch)
			mTimer -= Time.deltaTime;

		switch (mTimingType)
		{
		case TimingType.Once:
				if (mWorkStatus == WorkStatus.PlayForward)
				{
					if (mTimer > mDurationForward)
					{
						// Clamping to the end before suspending makes the final evaluation land on
						// curve time 1 going forward, or 0 going backward.
						mWorkStatus = WorkStatus.Suspend;
						mTimer = mDurationForward;
						return CheckStartDelayLoopIntegrity();
					}
				}
				else if (mWorkStatus == WorkStatus.PlayBackward)
				{
					if (mTimer < 0f)
					{
						mTimer = 0f;
						mWorkStatus = WorkStatus.Suspend;
						return CheckStartDelayLoopIntegrity();
					}
				}
				return true;

		case TimingType.Loop:
				if (mWorkStatus == WorkStatus.PlayForward)
				{
					if (mTimer > mDurationForward)
					{
						// Loop keeps the overshoot, so a duration of 1 and a timer of 1.2 wrap to
						// 0.2.
						mTimer -= mDurationForward;
						mTimer = Mathf.Clamp(mTimer, 0f, mDurationForward);
						return CheckStartDelayLoopIntegrity();
					}
				}
				else if (mWorkStatus == WorkStatus.PlayBackward)
				{
					if (mTimer < 0f)
					{
						mTimer += mDurationBackward;
						mTimer = Mathf.Clamp(mTimer, 0f, mDurationBackward);
						return CheckStartDelayLoopIntegrity();
					}
				}
				return true;

		case TimingType.PingPong:
				// Ping Pong works in full duration range. Part 1 - 0..mDurationForward and Part 2 - mDurationForward..mDurationForward + mDurationBackward
				if (mWorkStatus == WorkStatus.PlayForward)
				{
					if (mTimer > mDurationForward)
					{
						// The overshoot is reflected and rescaled into backward units: forward 2,
						// backward 4 and timer 2.5 give (2 - 0.5) / 2 * 4 = 3.
						mTimer = ((mDurationForward - (mTimer - mDurationForward)) / mDurationForward) * mDurationBackward;
						if (mTimer <= 0f)
							mTimer = 0f;
						mWorkStatus = WorkStatus.PlayBackward;
						return CheckStartDelayLoopIntegrity();
					}
				}
				else if (mWorkStatus == WorkStatus.PlayBackward)
				{
					if (mTimer < 0f)
					{
						// The undershoot is reflected into forward time without rescaling: -0.1
						// becomes 0.1, kept below the forward duration.
						mTimer = Mathf.Abs(mTimer);
						if (mTimer >= mDurationForward)
							mTimer = mDurationForward - 0.0001f;
						mWorkStatus = WorkStatus.PlayForward;
						return CheckStartDelayLoopIntegrity();
					}
				}			
				return true;

		default:
				Utility.DebugError("UnityUI_Tweener::UpdateTime #1");
				return true;
		}
	}

	bool CheckStartDelayLoopIntegrity()
	{
		// When the delay applies on every loop, the pose is reset to time 0 and the countdown
		// restarts; returning false skips this frame's evaluation. A finished Once play has no
		// next loop, so its final frame is evaluated.
		if (!mIsStartDelay_LoopIncluded || mStartDelay <= 0.002f || mWorkStatus == WorkStatus.Suspend)
			return true;

		// The nested OnUpdate(true) neither advances time nor, with the timer at 0, hits a
		// boundary, so it does not recurse; restoring the timer resumes from the wrapped position.
		float bkp = mTimer;
		mTimer = 0f;
		OnUpdate(true);
		mTimer = bkp;
		mStartDowntimer = mStartDelay;
		return false;
	}

	/// <summary>
	/// Returns null while suspended, which makes subclasses leave the target untouched. A ping-pong
	/// turn is evaluated in the new direction, whose units the timer is already in.
	/// </summary>
	protected float? EvaluateCurve(WorkStatus WS, AnimationCurve AC)
	{
		// The live status wins unless it is Suspend, in which case the caller's snapshot from
		// before UpdateTime is used.
		if (mWorkStatus != WorkStatus.Suspend)
			WS = mWorkStatus;
		if (WS == WorkStatus.PlayForward)
			return AC.Evaluate(mTimer / mDurationForward);
		else if (WS == WorkStatus.PlayBackward)
			return AC.Evaluate(mTimer / mDurationBackward);
		return null;
	}
}
