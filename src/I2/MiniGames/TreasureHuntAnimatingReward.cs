/*
 * Fades in and animates a reward made of a child Text label and a child Image splash, driving both
 * from curves over elapsed time. Awake caches both components with their original colour and the
 * splash scale, and hides them. OnEnable resets the timer and hides them again so each activation
 * replays from the start. Every Update evaluates the curves at the clamped, normalized timer: it
 * scales each original alpha, lifts the text above a base position captured on the first frame,
 * and scales the splash from its original scale.
 */
using UnityEngine;
using UnityEngine.UI;


namespace I2.MiniGames
{
	class TreasureHuntAnimatingReward : MonoBehaviour
	{
		[Header("This is used for TEXT label (gold amount)")]
		public AnimationCurve mAlphaText_AnimCurve;
		public AnimationCurve mMoveText_AnimCurve;
		public float mMoveText_Factor = 100;
		public float mTextAnimatingTime = 2;

		[Header("This is used for TEXT label (gold amount)")]
		public AnimationCurve mAlphaSplash_AnimCurve;
		public AnimationCurve mScaleSplash_AnimCurve;
		public float mSplashAnimatingTime = 2;

		Image mSplash;
		Text mText;

		float mAnimatingTimer = 0;
		Vector3 mOriginTextPos;
		Vector3 mOriginSplashScale;

		Color mOriginTextColor;
		Color mOriginSplashColor;

		void OnDisabled()
		{
			mAnimatingTimer = 0;
		}

		private void Awake()
		{
			mText = GetComponentInChildren<Text>();
			mSplash = GetComponentInChildren<Image>();

			// The scale must be cached before anything changes it, because OnEnable and Update
			// both rebuild the splash scale from this value.
			mOriginSplashScale = mSplash.transform.localScale;

			mOriginTextColor = mText.color;
			mOriginSplashColor = mSplash.color;

			// Starts both elements fully transparent so nothing shows before the first Update
			// applies the curves.
			mText.color = new Color(1, 1, 1, 0);
			mSplash.color = new Color(1, 1, 1, 0);
		}

		private void OnEnable()
		{
			mAnimatingTimer = 0;

			mText.color = new Color(1, 1, 1, 0);
			mSplash.color = new Color(1, 1, 1, 0);

			mSplash.transform.localScale = mOriginSplashScale;
		}

		float LerpByCurve(float animTimePeriod, AnimationCurve curve)
		{
			// The timer is clamped to the period before dividing, so the curve is read on 0..1 and
			// holds its end value once the period has run out. For example, with a period of 2 and
			// a timer of 3, this reads the curve at 1.
			return curve.Evaluate(Mathf.Clamp(mAnimatingTimer, 0, animTimePeriod) / animTimePeriod);
		}

		// Update is called once per frame
		void Update()
		{
			// The text's base position is captured from this object's own transform only while the
			// timer is still zero, so the vertical offset is always measured from where the reward
			// stood on its first frame.
			if (mAnimatingTimer <= 0)
				mOriginTextPos = transform.position;

			var curColor = mOriginTextColor;
			curColor.a *= LerpByCurve(mTextAnimatingTime, mAlphaText_AnimCurve);
			mText.color = curColor;

			curColor = mOriginSplashColor;
			curColor.a *= LerpByCurve(mSplashAnimatingTime, mAlphaSplash_AnimCurve);
			mSplash.color = curColor;


			float moveText = mMoveText_Factor * LerpByCurve(mTextAnimatingTime, mMoveText_AnimCurve);
			mText.transform.position = mOriginTextPos + new Vector3(0, moveText, 0);

			var curScale = mOriginSplashScale * LerpByCurve(mSplashAnimatingTime, mScaleSplash_AnimCurve);
			mSplash.transform.localScale = curScale;

			mAnimatingTimer += Time.deltaTime;
		}
	}
}
