/*
 * Runs the hourly and daily coin bonuses: each frame Update checks the stored reward dates against
 * a 1-hour and a 24-hour offset and shows either a collect button or countdowns for both.
 * Collecting adds the level-based gold from LevelSystem for every bonus that is ready, stamps its
 * date and progress, then plays sounds and credits the gold through BE.SceneSlotGame after a
 * delay. When nothing is ready, the daily and hourly button groups take turns on screen, swapped
 * by a down-timer that pauses while an info banner is open.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class RewardSystem : MonoBehaviour 
{
	const string mcBonusGoldAchievedSuffix = " Coins";

	static RewardSystem msThis;

	[Serializable]
	public class BonusSound
	{
		public AudioClip mSound;
		[Range(0,1)]public float mPower;
		[Range(0,3)]public float mDelay;

		/// <summary>
		/// Plays nothing when no clip is assigned; otherwise uses this entry's delay and volume.
		/// </summary>
		public void Play(SoundSystem SS)
		{
			if (mSound != null)
				SS.SoundPlayDelayed (mSound, mDelay, mPower);
		}
	}

	[Serializable]
	public class BonusGroup
	{
		public GameObject mInfoPopUp_GORoot;
		public GameObject[] m5ProgressLights;
		public Button mBonus_Button;
		public GameObject mGlowEffect;
		public Text mCountDownText;
		public Text mInfoBannerGoldText;

		/// <summary>
		/// Toggles only the button and glow; the info banner is switched by SetDHInfoBannersActive.
		/// </summary>
		public void SetActive (bool value)
		{
			mBonus_Button.gameObject.SetActive (value);
			mGlowEffect.SetActive (value);
		}
	}

	public BonusSound[] mBonusSounds;

	public GameObject mFeedBackMenu_1;
	public GameObject mFeedBackMenu_2;
	public GameObject mFeedBackMenu_3;
	public GameObject mChangeDHButtonsBlink;

	public BonusGroup mDailyBonusGroup;
	public BonusGroup mHourlyBonusGroup;

	public GameObject mGoldAchievedGORoot;
	public Text mGoldAchievedText;

	public GameObject[] mCollectBonuses_ButtonAdditionEffects;
	public ParticleSystem mCollectBonuses_ButtonPS;
	public Button mCollectBonuses_Button;

	public string mAndroid_PlayMarket_AppURL = "https://play.google.com/store/apps/details?id=com.example.app";
	public float mBonusCoinsEmissionTime = 0.5f;
	public float mBonusCoinsEmissionDelay = 1f;
	public float mRoomLockVibrationTime = 1f;
	[Range(3,10)]public float mExchangeDHBannersTime;

	/// <summary>
	/// Counts down to the next swap of the daily and hourly groups; it starts at 0, so the first
	/// frame without a ready bonus swaps at once and shows the daily group.
	/// </summary>
	float mExchangeDHBannerDowntimer;
	bool mIsDailyShowOrder;

	BE.SceneSlotGame mSceneSlotGame;
	LevelSystem mLevelSystem;
	GoldCoinsPSCtrl mGoldCoinsCtrl;
	SoundSystem mSoundSystem;

	public static RewardSystem GetInstance()
	{
		return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<RewardSystem> ());
	}

	public void OnGoingToSlotGame()
	{
		SetDHInfoBannersActive (false, false);
		mGoldAchievedGORoot.SetActive (false);
	}

	// Use this for initialization
	void Awake () 
	{
		Utility.OnAwakeSingleton(this, ref msThis);
		SetDHInfoBannersActive (false, false);
		mGoldAchievedGORoot.SetActive (false);
		mCollectBonuses_Button.gameObject.SetActive (false);
		mDailyBonusGroup.SetActive (false);
		mHourlyBonusGroup.SetActive (false);
		// Stopping and replaying with emission off leaves the system running but empty, so Update
		// only has to toggle emission.
		mCollectBonuses_ButtonPS.Stop ();
		mCollectBonuses_ButtonPS.Play ();
		mCollectBonuses_ButtonPS.enableEmission = false;
		Utility.SetActive (mCollectBonuses_ButtonAdditionEffects, false);
		mChangeDHButtonsBlink.SetActive (false);
	}

	void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}
	
	void Start () 
	{
		mSoundSystem = SoundSystem.GetInstance ();
		mGoldCoinsCtrl = GoldCoinsPSCtrl.GetInstance ();
		mLevelSystem = LevelSystem.GetInstance ();	
		mSceneSlotGame = BE.SceneSlotGame.GetInstance ();
	}

	IEnumerator DelyaedEmitGoldAcceptGold(int goldCount)
	{
		// Gold is credited after mBonusCoinsEmissionDelay seconds, together with the coin burst,
		// not when the button is pressed.
		yield return new WaitForSeconds (mBonusCoinsEmissionDelay);
		mGoldCoinsCtrl.EmitBonusCoins (mBonusCoinsEmissionTime);
		mSceneSlotGame.AcceptGold (goldCount);
	}

	public void OnButton_CollectBonuses()
	{
		// A null result means that bonus is ready; both can pay out in one press, and their sum is
		// shown.
		var rDailyTime = Utility.IsDateOverflowedWithOffset(PlayerPrefsUtility.GetHourlyBonus_RewardedDate(), 1, 0, 0);
		var rHourlyTime = Utility.IsDateOverflowedWithOffset(PlayerPrefsUtility.GetDailyBonus_RewardedDate(), 24, 0, 0);

		int totalWinGold = 0;

		if (rDailyTime == null) {			
			totalWinGold += mLevelSystem.GetGoldBonusPer_HourlyBonus ();
			PlayerPrefsUtility.SetHourlyBonus_RewardedDate (DateTime.Now);
			PlayerPrefsUtility.IncInt_CurrHourlyBonusProgressIndex (5, 0);
		} 

		if (rHourlyTime == null) {			
			totalWinGold += mLevelSystem.GetGoldBonusPer_DailyBonus ();
			PlayerPrefsUtility.SetDailyBonus_RewardedDate (DateTime.Now);
			PlayerPrefsUtility.IncInt_CurrDailyBonusProgressIndex (5, 0);
		}

		// When neither bonus is ready nothing is shown or credited.
		if (totalWinGold <= 0)
			return;

		NotificationManager.GetInstance().ProcessNotifications();
		mGoldAchievedText.text = totalWinGold.ToString () ;
		mGoldAchievedGORoot.SetActive (true);
		SoundPlay ();
		StartCoroutine (DelyaedEmitGoldAcceptGold(totalWinGold));
	}

	void SetDHInfoBannersActive (bool daily, bool hourly)
	{
		mDailyBonusGroup.mInfoPopUp_GORoot.SetActive (daily);
		mHourlyBonusGroup.mInfoPopUp_GORoot.SetActive (hourly);
	}

	public void OnButton_DailyBonusBanner()
	{
		mSoundSystem.OnButtonClickSound ();
		SetDHInfoBannersActive (true, false);
		mDailyBonusGroup.mInfoBannerGoldText.text = mLevelSystem.GetGoldBonusPer_DailyBonus () + mcBonusGoldAchievedSuffix;
	}

	public void OnButton_HourlyBonusBanner()
	{
		mSoundSystem.OnButtonClickSound ();
		SetDHInfoBannersActive (false, true);
		mHourlyBonusGroup.mInfoBannerGoldText.text = mLevelSystem.GetGoldBonusPer_HourlyBonus () + mcBonusGoldAchievedSuffix;
	}

	void LightsProcess(int id, GameObject[] lights)
	{
		// Lights up to id are lit: an id of 3 lights indices 0 to 2, and 0 lights none.
		id--;
		for (int i = 0; i < lights.Length; i++) {
			lights [i].SetActive (i <= id);
		}
	}

	public void KillDailyBonusKey()
	{
		PlayerPrefsUtility.KillDailyBonus_RewardedDate ();
	}

	public void KillHourlyBonusKey()
	{
		PlayerPrefsUtility.KillHourlyBonus_RewardedDate ();
	}

	public void KillAllBonusKeys()
	{
		KillHourlyBonusKey ();
		KillDailyBonusKey ();
	}

	void Update () 
	{
		LightsProcess (PlayerPrefsUtility.GetInt_CurrDailyBonusProgressIndex (0), mDailyBonusGroup.m5ProgressLights);
		LightsProcess (PlayerPrefsUtility.GetInt_CurrHourlyBonusProgressIndex (0), mHourlyBonusGroup.m5ProgressLights);

		var rDailyTime = Utility.IsDateOverflowedWithOffset (PlayerPrefsUtility.GetHourlyBonus_RewardedDate(), 1, 0, 0);
		var rHourlyTime = Utility.IsDateOverflowedWithOffset (PlayerPrefsUtility.GetDailyBonus_RewardedDate(), 24, 0, 0);
		// Either ready bonus hides the banners and both groups and shows the collect button with
		// its effects.
		if (rDailyTime == null || rHourlyTime == null) {
			SetDHInfoBannersActive (false, false);
			mCollectBonuses_ButtonPS.enableEmission = true;
			Utility.SetActive (mCollectBonuses_ButtonAdditionEffects, true);
			mCollectBonuses_Button.gameObject.SetActive (true);
			mDailyBonusGroup.SetActive (false);
			mHourlyBonusGroup.SetActive (false);
		} else {
			Utility.SetActive (mCollectBonuses_ButtonAdditionEffects, false);
			mCollectBonuses_ButtonPS.enableEmission = false;
			// Both timers are non-null in this branch, so both countdowns are always shown; the
			// hourly one is rDailyTime and the daily one rHourlyTime.
			if (rDailyTime != null)
				mHourlyBonusGroup.mCountDownText.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", rDailyTime.Value.Hours, rDailyTime.Value.Minutes, rDailyTime.Value.Seconds);
			else
				mHourlyBonusGroup.mCountDownText.text = string.Empty;
			// D2 pads each part, so 1 h 5 min 9 s reads 01:05:09.
			mDailyBonusGroup.mCountDownText.text = string.Format ("{0:D2}:{1:D2}:{2:D2}", rHourlyTime.Value.Hours, rHourlyTime.Value.Minutes, rHourlyTime.Value.Seconds);

			mCollectBonuses_Button.gameObject.SetActive (false);
			// The swap timer runs only while neither info banner is open, and the blink object is
			// shown from 1.1 s before the swap.
			if (!mDailyBonusGroup.mInfoPopUp_GORoot.activeSelf && !mHourlyBonusGroup.mInfoPopUp_GORoot.activeSelf) {
				mExchangeDHBannerDowntimer -= Time.deltaTime;
				if (mExchangeDHBannerDowntimer <= 1.1f) {
					mChangeDHButtonsBlink.SetActive (true);
				}
			}
			// A swap flips which group is shown, restarts the timer from mExchangeDHBannersTime
			// and closes any open banner.
			if (mExchangeDHBannerDowntimer <= 0) {
				mIsDailyShowOrder = !mIsDailyShowOrder;
				mExchangeDHBannerDowntimer = mExchangeDHBannersTime;
				SetDHInfoBannersActive (false, false);
			}
			mDailyBonusGroup.SetActive (mIsDailyShowOrder);
			mHourlyBonusGroup.SetActive (!mIsDailyShowOrder);
		}
	}

	void SoundPlay()
	{		
		foreach (var vSound in mBonusSounds)
			vSound.Play (mSoundSystem);
	}

	//*** This method was implemented because the "hurry menu" must be displayed with high priority
	public bool IsAnyDHBonusesActive()
	{
		// Uses the same condition under which Update shows the collect button.
		var rDailyTime = Utility.IsDateOverflowedWithOffset (PlayerPrefsUtility.GetHourlyBonus_RewardedDate (), 1, 0, 0);
		var rHourlyTime = Utility.IsDateOverflowedWithOffset (PlayerPrefsUtility.GetDailyBonus_RewardedDate (), 24, 0, 0);
		return (rDailyTime == null) || (rHourlyTime == null);
	}

	public void SendUserTo_RateMeOnPlayStore()
	{		
		// Does nothing in the editor; iOS and Android each open their own store page.
		if (Utility.IsEditorPlatform ())
			return;

		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			IOSNativeUtility.RedirectToAppStoreRatingPage ();
		}		
		if(Application.platform == RuntimePlatform.Android) {
			AndroidNativeUtility.OpenAppRatingPage (mAndroid_PlayMarket_AppURL);
		}
	}
}
