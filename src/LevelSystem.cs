/*
 * Tracks the player's level from a stored experience counter and shows it on UI texts and
 * shader-driven progress bars. Awake builds the per-level threshold table, then Init reads the
 * stored counter, band bounds and level to draw the bar. Experience enters through
 * AddLevelExperience or SetCurrentLevelPlayingAndCorrespondingAchievments, and both end in
 * CheckLevelAchievement_and_MoveLevelProgressBar, which must recompute the level before the bar
 * reads it. The level and counter are kept in PlayerPrefsUtility, which PlayerPrefsRoomProgress
 * also reads.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LevelSystem : MonoBehaviour
{
	const string mcLvlProgressBar_RangePropertyName = "_Value";
	public const int mcMax_NonCloned_LevelIndex = 111;
	/// <summary>
	/// Levels run from mcMinLevelIndex - 1, which is 1, up to mMaxLevelIndex; a level L covers
	/// counter values from mLevelParams[L].mLevelAchievments up to, but not including, those of L +
	/// 1.
	/// </summary>
	public const int mcMinLevelIndex = 2;

	static LevelSystem msThis;

	public Text[] mCurrentLevelIndex_Texts;
	public Text[] mCurrentLevelProgress_Texts;
	public Graphic[] mLevelProgressGraphics;

	int mLevelPlaying;
	long mNextAchievementCompare;
	long mLastAchievementCompare;
	/// <summary>
	/// Indexed by level number; Init checks that each entry's mIndex equals its position, and the
	/// last entry's threshold is the counter value that wraps progress back to level 1.
	/// </summary>
	LevelParams [] mLevelParams;
	/// <summary>
	/// Set only after mLevelParams exists; GetMaxLevelId_SAFE checks this flag before reading the
	/// table.
	/// </summary>
	bool mIsStarted;

	[Header ("if > \"mcMax_NonCloned_LevelIndex\" - means no additional level, else - clone the last one")]
	public int mMaxAdditionalLevelIndex = 1001;

	[Header ("Last achievment Dt * lerp(1..this.Value)")]
	[Range (1, 10)]
	public float mMaxLevelAchievmentsGrowFactor = 2;

	[Header ("Empirio value == 3000 ")]
	public int mLvlProgressGraphic_RenderQueue = 3000;

	/// <summary>
	/// Holds the constant until Awake replaces it with the last index of the built table.
	/// </summary>
	int mMaxLevelIndex = mcMax_NonCloned_LevelIndex;

	//################################################################

	//*** Call to this method is safe, but end user must check
	//***	if method returns null - there is no LevelSystem instance in the scene
	public static LevelSystem GetInstance()
	{
		return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<LevelSystem> ());
	}

	void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}

	//*** Call to this method is safe, but end user must check
	//***	a) instance != null
	//***	b) 
	//*** 	if mIsStarted == true
	public static int GetMaxLevelId_SAFE()
	{
		var vInstance = LevelSystem.GetInstance ();
		Utility.Must (vInstance != null && vInstance.mIsStarted, "No Info");
		return vInstance.mLevelParams.Length - 1;
	}

	void Awake() 
	{
		Utility.OnAwakeSingleton(this, ref msThis);

		mLevelParams = LevelParams.BuildLevelParams(mMaxAdditionalLevelIndex, mMaxLevelAchievmentsGrowFactor);
		mMaxLevelIndex = mLevelParams.Length - 1;
		mIsStarted = true;

		Init ();

		foreach (var vGraphic in mLevelProgressGraphics) {
			// Update reapplies this every frame in the editor so inspector edits show while
			// playing.
			vGraphic.material.renderQueue = mLvlProgressGraphic_RenderQueue;
		}
	}

	void Init()
	{
		for (int i = 0; i < mLevelParams.Length; i++) {
			Utility.Must (mLevelParams [i].mIndex == i, "No Info");
		}

		mLastAchievementCompare = PlayerPrefsUtility.GetLong_LastAchievementCompare (0);
		mNextAchievementCompare = PlayerPrefsUtility.GetLong_NextAchievementCompare (mLevelParams [mcMinLevelIndex].mLevelAchievments);
		mLevelPlaying = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE ();

		foreach (var vText in mCurrentLevelIndex_Texts) {
			vText.text = mLevelPlaying.ToString ();
		}

		// Progress is the counter's share of the stored band: counter 150 with bounds 100 and 200
		// gives (150 - 100) / 100 = 0.5.
		float vFloat = PlayerPrefsUtility.GetLong_LevelCounter () - mLastAchievementCompare;
		vFloat /= mNextAchievementCompare - mLastAchievementCompare;
		ApplySliderProgress (vFloat);
	}

	public void AddLevelExperience (long totalBet)
	{
		var CurrentLevel = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
		// Near the top of the table experience is scaled down hard: a bet of 50000 adds 1 + 5 = 6.
		if (CurrentLevel >= (mMaxLevelIndex - 1)) // the last level - we think that will be not reached at all
			AddLevelExperienceOrdinal ((long)( 1 +  (totalBet * 0.0001f)));
		else if (CurrentLevel <= 1 || mLevelParams[CurrentLevel].mRealExperienceStep <= 0) {
			// Level 1, or a level with no positive real step, receives the whole bet.
			AddLevelExperienceOrdinal (totalBet);
		} else {
			double lvlAchievementDifference = System.Math.Abs(mLevelParams[CurrentLevel+1].mLevelAchievments - mLevelParams[CurrentLevel].mLevelAchievments);
			// The factor is the band width over the level's real step, kept within 0..1; width 500
			// and step 1000 give 0.5, so a bet of 200 adds 1 + 100 = 101.
			double factor = Utility.Clamp(lvlAchievementDifference/mLevelParams[CurrentLevel].mRealExperienceStep,0.0,1.0);
			AddLevelExperienceOrdinal((long)(1+totalBet*factor));
		}
	}

	void AddLevelExperienceOrdinal(long addExperience)
	{
		// Adding and then rechecking keeps the stored level, band bounds and bar in step with the
		// counter.
		PlayerPrefsUtility.AddLong_LevelCounter (addExperience);
		CheckLevelAchievement_and_MoveLevelProgressBar ();
	}

	public void SetCurrentLevelPlayingAndCorrespondingAchievments(int levelId, int levelAchievmentsAdd)
	{
		// Ids of 1 or less just zero the counter, which puts the player at level 1.
		if (levelId <= mcMinLevelIndex - 1) {
			PlayerPrefsUtility.SetLong_LevelCounter (0);
		} else {
			levelId = Mathf.Clamp (levelId, mcMinLevelIndex - 1, mMaxLevelIndex - 1);
			// The counter is the level's threshold plus the extra amount, kept between 1 and 100
			// below the final threshold so the recheck below never reaches the wrap-around to
			// level 1.
			var vAchievementCounter =
				Utility.Clamp (levelAchievmentsAdd + mLevelParams [levelId].mLevelAchievments, 1L, mLevelParams [mMaxLevelIndex].mLevelAchievments - 100L);
			PlayerPrefsUtility.SetLong_LevelCounter (vAchievementCounter);
		}
		CheckLevelAchievement_and_MoveLevelProgressBar ();

		BE.SceneSlotGame.GetInstance ().SetCheckedLevelIndex (PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE());
	}

	public void ResetProgressAndPlayingLevel()
	{
		PlayerPrefsUtility.ResetUserAccepetedGPSConnection();
		PlayerPrefsUtility.KillKey_SlotSpinWorldCount();
		PlayerPrefsUtility.KillKey_UserBoughtIAP ();
		PlayerPrefsUtility.KillKey_AllowUserUseGPS();
		PlayerPrefsUtility.KillKey_LevelCounter();
		PlayerPrefsUtility.KillKey_LastAchievementCompare();
		PlayerPrefsUtility.KillKey_LevelPlaying();
		PlayerPrefsUtility.KillKey_NextAchievementCompare();
		PlayerPrefsUtility.SetInt_LevelPlaying(1);
		PlayerPrefsUtility.SetLong_LevelCounter(0);
		mLevelPlaying = 1;
		Init();
		CheckLevelAchievement_and_MoveLevelProgressBar();
	}

	public int GetGoldBonusPer_LevelPopUp()
	{
		// The three bonus getters index the table by the stored level, not by mLevelPlaying.
		return mLevelParams[PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE()].mGoldPerLevelUp;
	}

	public int GetGoldBonusPer_DailyBonus()
	{
		return mLevelParams[PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE()].mBonus.GetDailyBonus();
	}

	public int GetGoldBonusPer_HourlyBonus()
	{
		return mLevelParams[PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE()].mBonus.GetHourlyBonus();
	}

	void Update()
	{
		if (Utility.IsEditorPlatform ()) {
			foreach (var vGraphic in mLevelProgressGraphics) {
				vGraphic.material.renderQueue = mLvlProgressGraphic_RenderQueue;
			}
		}
	}

	//*** CheckLevelAchievement() must be the first method that response for the levels !
	//*** 	  (add more logic upper then this method) 
	void CheckLevelAchievement() 
	{
		var vAcheimence = PlayerPrefsUtility.GetLong_LevelCounter ();
		// Starts at level 1 and keeps it when the counter lies in none of the bands the loop
		// tests.
		mLevelPlaying = mcMinLevelIndex - 1;
		// Scans bands 1 to mMaxLevelIndex - 1; with thresholds 100 and 200 at levels 3 and 4, a
		// counter of 150 selects level 3.
		for (int i = mcMinLevelIndex - 1; i < mMaxLevelIndex; i++) {
			if (vAcheimence >= mLevelParams[i].mLevelAchievments && vAcheimence < mLevelParams [i + 1].mLevelAchievments) {
				mLevelPlaying = i;
			}
		}

		foreach (var vText in mCurrentLevelIndex_Texts) {
			vText.text = mLevelPlaying.ToString ();
		}

		PlayerPrefsUtility.SetInt_LevelPlaying (mLevelPlaying);
		PlayerPrefsUtility.SetLong_LastAchievementCompare (mLevelParams [mLevelPlaying].mLevelAchievments);
		PlayerPrefsUtility.SetLong_NextAchievementCompare (mLevelParams [mLevelPlaying + 1].mLevelAchievments);

		// A counter at or beyond the final threshold restarts progress: level 1, counter 0, and
		// bounds from 0 to the level-2 threshold.
		if (vAcheimence >= mLevelParams[mMaxLevelIndex].mLevelAchievments) {
			mLevelPlaying = mcMinLevelIndex - 1;
			foreach (var vText in mCurrentLevelIndex_Texts) {
				vText.text = mLevelPlaying.ToString ();
			}
			PlayerPrefsUtility.SetLong_LevelCounter (0);
			PlayerPrefsUtility.SetInt_LevelPlaying (mcMinLevelIndex - 1);
			PlayerPrefsUtility.SetLong_LastAchievementCompare (0);
			PlayerPrefsUtility.SetLong_NextAchievementCompare (mLevelParams [mcMinLevelIndex].mLevelAchievments);
		}
	}

	void ApplySliderProgress (float levelProgress) 
	{
		levelProgress = Mathf.Abs (levelProgress);
		foreach (var vGraphic in mLevelProgressGraphics) {			
			if(Utility.IsEditorPlatform())
				Utility.Must (vGraphic.material.HasProperty (mcLvlProgressBar_RangePropertyName), "No Info");
			// Each material must expose the float _Value, checked only in the editor, which
			// receives the fraction directly.
			vGraphic.material.SetFloat (mcLvlProgressBar_RangePropertyName, levelProgress);
		}	

		foreach (var vText in mCurrentLevelProgress_Texts) {
			// The percentage is truncated, so 0.456 shows as 45%.
			vText.text = ((int)(levelProgress * 100f)) + "%";
		}
	}

	public void CheckLevelAchievement_and_MoveLevelProgressBar()
	{
		// Order matters: MoveLevelProgressBar reads mLevelPlaying, which CheckLevelAchievement has
		// just set.
		CheckLevelAchievement ();
		MoveLevelProgressBar ();
	}

	void MoveLevelProgressBar() 
	{
		var level = PlayerPrefsUtility.GetLong_LevelCounter ();
		// Level 1's band starts at 0, so its fraction is the counter over the level-2 threshold:
		// 50 of 100 gives 0.5.
		if (mLevelPlaying <= mcMinLevelIndex - 1) {
			mLevelPlaying = mcMinLevelIndex - 1;
			// 1 / 2 = 0.5 
			ApplySliderProgress ((float)level / (float)mLevelParams [mcMinLevelIndex].mLevelAchievments);
		} else 
		if (mLevelPlaying >= mcMinLevelIndex && mLevelPlaying < mMaxLevelIndex) {
			var vLevelPlaying = mLevelPlaying;
			// Other levels use the position inside their band, (counter - low) / (high - low).
			ApplySliderProgress ((float)(level - mLevelParams [vLevelPlaying].mLevelAchievments) / (float)(mLevelParams [vLevelPlaying+1].mLevelAchievments - mLevelParams [vLevelPlaying].mLevelAchievments));
		} else
		if (mLevelPlaying == mMaxLevelIndex) {
			ApplySliderProgress (0);
		}
	}
}
