/*
 * Moves a RectTransform between the anchored positions of a start RectTransform and an end
 * RectTransform, using the curve value as the interpolation factor. In the editor, each update
 * asserts that all three share one parent and warns when their anchors differ, because anchored
 * positions only line up under matching anchors.
 */
using UnityEngine;

public class UnityUI_RectTransMoveTweener : UnityUI_Tweener 
{
	public AnimationCurve mMoveModificator;
	public RectTransform mStartRT;
	public RectTransform mEndRT;

	void Check()
	{
		Utility.Must(mStartRT != null && mEndRT != null && mTargetRT != null, "No Info");
		Utility.Must(mStartRT.parent == mEndRT.parent && mStartRT.parent == mTargetRT.parent, 
			"UnityUI_RectTransMoveTweener::Check: All RT's MUST Have the same parent!");
		if (!Utility.IsZero((mStartRT.anchorMin - mEndRT.anchorMin).sqrMagnitude, 0.0001f) ||
			!Utility.IsZero((mStartRT.anchorMax - mEndRT.anchorMax).sqrMagnitude, 0.0001f) ||
			!Utility.IsZero((mStartRT.anchorMin - mTargetRT.anchorMin).sqrMagnitude, 0.0001f) ||
			!Utility.IsZero((mStartRT.anchorMax - mTargetRT.anchorMax).sqrMagnitude, 0.0001f))
		{
			Utility.DebugWarning("UnityUI_RectTransMoveTweener::Check: 3 Anchors Min,Max are not same - could be a problem here!", false);
		}
	}

	protected override void OnUpdate(bool isOnStartedPlayLaunch)
	{
		if (Utility.IsEditorPlatform())
			Check();

		WorkStatus WS = mWorkStatus;		
		if (!UpdateTime(isOnStartedPlayLaunch))
			return;		
		float? v = EvaluateCurve(WS, mMoveModificator);
		if (!v.HasValue)
			return;
		
		// LerpUnclamped lets curve values outside 0..1 overshoot past either end.
		mTargetRT.anchoredPosition3D = Vector3.LerpUnclamped(mStartRT.anchoredPosition3D, mEndRT.anchoredPosition3D, v.Value);
	}
}
