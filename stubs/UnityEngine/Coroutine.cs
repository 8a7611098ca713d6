// Stand-in for UnityEngine's yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation, ResourceRequest.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour mOwner;
		internal IEnumerator mRoutine;
		internal bool mDone;
		internal object mWait;
		internal long mResumeFrame;
		internal long mEndOfFrameMark;
		internal double mResumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			mOwner = owner;
			mRoutine = routine;
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mSeconds;

		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// Done on the frame after the one it was made in; then its completion action has run.
	public class AsyncOperation : YieldInstruction
	{
		internal bool mDone;
		internal long mFrame;
		internal Action mOnComplete;

		internal AsyncOperation(Action onComplete)
		{
			mOnComplete = onComplete;
			Engine.AddOperation(this);
		}

		public bool isDone { get { return mDone; } }
		/// <summary>
		/// Jumps from 0 to 1 here, whereas Unity's loading operations also report values in
		/// between.
		/// </summary>
		public float progress { get { return mDone ? 1f : 0f; } }
		public int priority { get; set; }
	}

	public sealed class ResourceRequest : AsyncOperation
	{
		internal Object mAsset;

		internal ResourceRequest(Object asset) : base(null) { mAsset = asset; }

		public Object asset { get { return mAsset; } }
	}
}
