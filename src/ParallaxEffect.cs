using UnityEngine;

public class ParallaxEffect : MonoBehaviour 
{
	#region Public
	public RectTransform mPos1;
	public RectTransform mPos2;
	public bool mIsEnabled = true;
	#endregion

	#region Private
	RectTransform mThisRT;
	Vector3 mOriginPos;
	#endregion

	// Use this for initialization
	void Awake () 
	{
		mThisRT = GetComponent<RectTransform>();

		// All three transforms must share one parent, because the lerp mixes world positions of
		// the two markers.
		Utility.Must(mPos1 != null && mPos2 != null && mThisRT != null && 
			mPos2.parent == mPos1.parent && mThisRT.parent == mPos1.parent, "No Info");

		mOriginPos = mThisRT.position;
	}

	// v == 0 - pos1 position
	// v == 1 - pos2 position
	// You may use any value by your logic
	public void Apply (float v) 
	{
		if (mIsEnabled)
			mThisRT.position = Vector3.LerpUnclamped(mPos1.position, mPos2.position, v);
		else
			mThisRT.position = mOriginPos;
	}
}
