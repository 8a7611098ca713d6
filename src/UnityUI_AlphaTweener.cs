/*
 * Fades a UI Graphic's alpha along an AnimationCurve, scaling the alpha captured the first time
 * the tween starts or is enabled.
 */
using UnityEngine;

public class UnityUI_AlphaTweener : UnityUI_Tweener 
{
	public AnimationCurve mAlphaTransition;

	Color? mTargetsOriginColor = null;

	protected override void OnStart()
	{
		if (!mTargetsOriginColor.HasValue)
			mTargetsOriginColor = mTarget.color;
	}

	protected override void OnEnableMB()
	{
		OnStart();
	}

	protected override void OnUpdate(bool isOnStartedPlayLaunch)
	{
		Color c = mTarget.color;
		c.a = mTargetsOriginColor.Value.a;
		WorkStatus WS = mWorkStatus;		
		if (!UpdateTime(isOnStartedPlayLaunch))
			return;		
		float? v = EvaluateCurve(WS, mAlphaTransition);
		if (!v.HasValue)
			return;
		
		// The curve multiplies the stored alpha, so an original alpha of 0.8 and a curve value of
		// 0.5 give 0.4.
		c.a = Mathf.Clamp01(c.a * v.Value);
		mTarget.color = c;
	}
}
