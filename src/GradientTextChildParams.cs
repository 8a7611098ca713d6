using UnityEngine;
using UnityEngine.UI;


public class GradientTextChildParams : MonoBehaviour 
{
	public Color mColor1 = new Color(1, 1, 1, 1);
	public Color mColor2 = new Color(1, 1, 1, 1);
	public Color mColor3 = new Color(1, 1, 1, 1);
	public Color mColor4 = new Color(1, 1, 1, 1);
	public GradientHeightFillType mGradientHeightFillType = GradientHeightFillType.PerTargetSymbolQuad;
	public enum GradientHeightFillType
	{
		PerTargetSymbolQuad,
		PerAllTextQuads
	}
	#region Private Data
	bool mSomethingChanged = false;
	double mReductor = 0f;
	GradientText mText = null;
	#endregion

	#region Interface - What host GradientText can do here
	#region Interface for host - GradientText
	public void OnChangedParams() 
	{
		mSomethingChanged = true;
	}
	#endregion

	#endregion

	#region Auto Logic
	// Called by Unity Engine; Designed to grab cached links to some components, to adjust internal state for better performance
	void Awake() 
	{
		mText = GetComponent<GradientText>();
		if (mText == null) 
			return;
		// If we got standalone GradientTextChildParams - we can link host here
		if (mText.mGradientTextChildParams == null)
			mText.mGradientTextChildParams = this;
	}
	// Called by Unity Engine every frame; rebuilds the host text when params were changed
	void Update() 
	{	
		// If we got standalone GradientTextChildParams - do nothing
		if (mText == null) 
			return;
		// Find params were changed by host
		if (mSomethingChanged)
		{
			// The flag is cleared before the rebuild, so one change yields exactly one rebuild
			// however many times OnChangedParams was called.
			mSomethingChanged = false;
			SendRebuildMessage();
			return;
		}
	}
	#endregion

	#region Support Logic
	void CheckColorExchange()
	{
		double reductor = 0;
		reductor += Utility.ColorSum(mColor1) * 1;
		reductor += Utility.ColorSum(mColor2) * 10;
		reductor += Utility.ColorSum(mColor3) * 100;
		reductor += Utility.ColorSum(mColor4) * 1000;
		// The four color sums are weighted by 1, 10, 100 and 1000 so each color position counts
		// differently; only a change above 0.01 triggers a rebuild.
		if (System.Math.Abs(reductor - mReductor) > 0.01)
		{
			mReductor = reductor;
			SendRebuildMessage();
		}
	}
	void SendRebuildMessage()
	{
		if (mText == null) 
			return;
		// Stepping the font size up and back down forces the host text to rebuild its mesh without
		// leaving the size changed.
		mText.fontSize ++;
		mText.fontSize --;
	}
	#endregion
}
