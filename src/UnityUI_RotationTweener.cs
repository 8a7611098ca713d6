/*
 * Rotates a RectTransform relative to the local rotation captured at start, interpolating Euler
 * angles between two settings by the curve value.
 */
using UnityEngine;

public class UnityUI_RotationTweener : UnityUI_Tweener 
{
	public AnimationCurve mRotModificator;
	public Vector3 mStartLocRotE;
	public Vector3 mEndLocRotE;

	Quaternion? mTargetsOriginLocRot = null;
	
	protected override void OnStart()
	{
		if (!mTargetsOriginLocRot.HasValue)
			mTargetsOriginLocRot = mTargetRT.localRotation;
	}

	protected override void OnEnableMB()
	{
		OnStart();
	}

	protected override void OnUpdate(bool isOnStartedPlayLaunch)
	{
		WorkStatus WS = mWorkStatus;		
		if (!UpdateTime(isOnStartedPlayLaunch))
			return;		
		float? v = EvaluateCurve(WS, mRotModificator);
		if (!v.HasValue)
			return;
		
		// Vector3.Lerp clamps the factor to 0..1, so curve overshoot never rotates past the end
		// angles.
		mTargetRT.localRotation = mTargetsOriginLocRot.Value * Quaternion.Euler(Vector3.Lerp(mStartLocRotE, mEndLocRotE, v.Value));
	}
}
