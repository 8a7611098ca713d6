/*
 * Scales a RectTransform by the curve value, multiplying the local scale captured the first time
 * the tween starts or is enabled.
 */
using UnityEngine;

public class UnityUI_ScaleTweener : UnityUI_Tweener 
{
	public AnimationCurve mScaleModificator;

	Vector3? mTargetsOriginScale = null;

	protected override void OnStart()
	{
		if (!mTargetsOriginScale.HasValue)
			mTargetsOriginScale = mTargetRT.localScale;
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
		float? v = EvaluateCurve(WS, mScaleModificator);
		if (!v.HasValue)
			return;
		
		// A curve value of 0 collapses the target, and 1 restores its original scale.
		mTargetRT.localScale = mTargetsOriginScale.Value * v.Value;
	}
}
