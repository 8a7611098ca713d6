// Stand-in for NGUI's UITweener, TweenPosition, TweenRotation and TweenScale: runs for its duration in game time, then calls its finished list.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public static UITweener current;

	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	float mDirection = 1f;
	float mDelayLeft = -1f;

	/// <summary>
	/// 0 is the start (from), 1 the end (to).
	/// </summary>
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		mDelayLeft = delay;
		enabled = true;
	}

	/// <summary>
	/// Goes back to the start of the current direction and shows it.
	/// </summary>
	public void ResetToBeginning()
	{
		mFactor = mDirection < 0f ? 1f : 0f;
		mDelayLeft = delay;
		Apply(mFactor);
	}


	public void AddOnFinished(EventDelegate.Callback call) { EventDelegate.Add(onFinished, call); }

	protected void Update()
	{
		float dt = Time.deltaTime;
		if(mDelayLeft > 0f)
		{
			mDelayLeft -= dt;
			return;
		}

		mFactor += (duration > 0f ? dt / duration : 1f) * mDirection;
		bool finished = false;
		if(style == Style.Once)
		{
			if(mFactor >= 1f || mFactor <= 0f)
			{
				mFactor = Mathf.Clamp01(mFactor);
				finished = true;
			}
		}
		else if(style == Style.Loop)
		{
			if(mFactor > 1f)
				mFactor -= 1f;
			else if(mFactor < 0f)
				mFactor += 1f;
		}
		else if(mFactor > 1f || mFactor < 0f)
		{
			mFactor = mFactor > 1f ? 2f - mFactor : -mFactor;
			mDirection = -mDirection;
		}
		Apply(mFactor);

		if(finished)
		{
			enabled = false;
			UITweener prev = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = prev;
		}
	}

	protected abstract void Apply(float factor);

	protected static Vector3 Lerp(Vector3 from, Vector3 to, float factor)
	{
		return from + (to - from) * factor;
	}
}

/// <summary>
/// Moves the local position from "from" to "to". When both are left equal, they take the position
/// the object has when the tween wakes.
/// </summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	void Awake()
	{
		if(from == to)
			from = to = transform.localPosition;
	}

	protected override void Apply(float factor) { transform.localPosition = Lerp(from, to, factor); }
}

/// <summary>
/// Turns the local rotation between two sets of Euler angles.
/// </summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	void Awake()
	{
		if(from == to)
			from = to = transform.localEulerAngles;
	}

	protected override void Apply(float factor) { transform.localRotation = Quaternion.Euler(Lerp(from, to, factor)); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	void Awake()
	{
		if(from == to)
			from = to = transform.localScale;
	}

	protected override void Apply(float factor) { transform.localScale = Lerp(from, to, factor); }
}
