/*
 * Runs the slot-machine scene: it loads one slot game at a time from the shared load-params array,
 * feeds it frame updates, and turns its spin, win and splash callbacks into UI text, button states
 * and gold. Each frame Update saves gold, ticks the ad cooldown and number tweens, then lets the
 * start/exit ad state hold back all game logic until it settles. Gold lives in mGold and is shown
 * through an InertNumber. Interstitial ads are tried in a fixed order across several ad managers,
 * and a shared cooldown timer keeps ads spaced apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace BE {
public class SceneSlotGame : MonoBehaviour
{
	/// <summary>
	/// Cached instance filled by Awake through Utility.OnAwakeSingleton, or by GetInstance's scene
	/// search.
	/// </summary>
	private static SceneSlotGame msThis = null;

	public SlotGameLoadParams[] mSlotGameLoadParams{ get; private set; }

	[Space(15)]
	public SimpleLineRenderer mWinLinesRenderer;
	public GameObject mAllLineWinRootUI;
	public Text mAllLineWinText;
	public ParticleSystem mAllLineWinTexts_PS;
	
	public GameObject[] mLineWinRootUI;
	public Text[] mLineWinTexts;
	public ParticleSystem[] mLineWinTexts_PSs;

	/// <summary>
	/// Nothing in this class reads this field; the gold it starts with comes from
	/// PlayerPrefsUtility.GetLong_Gold in Start.
	/// </summary>
	public long mOriginalGoldCount = 3000;

	/// <summary>
	/// Gold held in memory. Update writes it to PlayerPrefs every frame, capped at the literal in
	/// that call.
	/// </summary>
	[HideInInspector] public long mGold = 0;

	[Header("When spawning some sounds - use this offsets (used for SoundSystem.cs)")]
	public int mSoundSpawnFrameOffsetFilter = 3;
	public float mSoundSpawnTimeOffsetFilter = 0.1f;
	
	public bool mShouldClear_InfoPanelText = false;


	/// <summary>
	/// Seconds the cooldown is reset to after each ad is shown. With the default 70, a non-exit ad
	/// is refused until 70 seconds of time with no ad playing have passed.
	/// </summary>
	[Range(0f, 300f)] public float mWatchBetween2AdsDelay_Start_LevelPopUp = 70f;
	/// <summary>
	/// Counts down only while no ad sequence is running. While it is above zero,
	/// CanShowAds_AdMob_AdColony_TapJoy refuses every non-exit ad.
	/// </summary>
	private float mWatchBetween2AdsDowntimer_Start_LevelPopUp = 0f;

	public bool mCanShowAdsOnStart = true;
	public int mVideoRewardBonusCoins = 1000;
	
	/// <summary>
	/// Seconds the spin button has been held. It is compared with mHoldAutoSpinTime to switch into
	/// auto-spin.
	/// </summary>
	private float mAutoSpinHoldUpTimer = 0;
	public float mHoldAutoSpinTime = 0.6f;

	public Text mLineText;
	public Text mBetText;
	public Text mTotalBetText;
	public Text mTotalWinText;
	public Text mGoldBalanceText;

	public Text mInfoPanel_Text;
	public UnityUI_RectTransMoveTweener mInfoPanel_MoveTweener;
	
	public Button mX2BonusGame_Button;
	public Button mStopButton;
	public Button mSpinButton;
	public Button mPayTableButton;
	public Button mMaxLineButton;
	public Button mLinesPlusButton;
	public Button mLinesMinusButton;
	public Button mBetPlusButton;
	public Button mBetMinusButton;
	public Button mMenuButton;
	public Button mBuyCoinsButton;
	public Button mBonusCoinsButton;

	public GameObject mCoinPathManager_GO;
	public GameObject mBuyCoinsBanner;
	public GameObject mBonusGame_NGUI_PrizeWheel;
	public GameObject mBonusGame_UI_TreasureHunt;
	public GameObject mExitAds_or_StartAds_BlockerGO;
	
	private InertNumber mGoldInertTextNumber;
	private InertNumber mWinInertTextNumber;

	/// <summary>
	/// Level index handed to AfterSplashBannersController to decide whether a banner sequence may
	/// start.
	/// </summary>
	private int mCheckedLevelIndex = 0;
	
	/// <summary>
	/// Listener volume taken before any start-ad muting, so StopShowingAdsOnStart can restore it.
	/// </summary>
	private float mCachedAudioListenerVolume = 0f;

	[Header("How much we wait until Ads-Loaded on Start")]
	[Range(2f, 100f)] public float mWatchAdsOnStart_WaitLoadDelay = 5f;
	/// <summary>
	/// Starts at 1 but Start always overwrites it, with the full wait delay or with 0. While above
	/// zero, Update keeps trying to show the start ad and blocks the game loop.
	/// </summary>
	private float mWatchAdsOnStart_WaitLoadDowntimer = 1f;
	
	private enum RewardVideoStatus {NoReward, DefaultReward};		
	/// <summary>
	/// Armed by OnBonusVideoButtonPressed and consumed by OnRewardInterstitialWatched, so one press
	/// pays at most one reward.
	/// </summary>
	private RewardVideoStatus mRewardVideoStatus = RewardVideoStatus.NoReward;
	
	private AfterSplashBannersController mAfterSplashBannersController = null;
	private DeviceController mDeviceController = null;
	private LevelSystem mLevelSystem = null;
	private RewardSystem mRewardSystem = null;
	private SoundSystem mSoundSystem = null;
	private AdColonyManager mAdColonyManager = null;
	private TapJoyManager mTapJoyManager = null;
	private AdMobManager mAdMobManager = null;
	private AppLovinManager mAppLovinManager = null;
	
	private SlotGameLoadParams mSelected_SlotGameLoadParams = null;
	private SlotGame mSelected_SlotGame = null;

	private bool mIsShowingOnStartAds = false;
	private bool mIsLoadingScreenDestroyed = false;
	private bool mMustShowAdOnExit = false;
	private bool mIsSpinButtonHolded = false;

	private bool mIsLoadingSlotGame = false;
	
	private LobbyController mLobbyCtrl = null;
	private TasksController mTaskCtrl = null;
	private int? mSelectedRoomIndex = null;

	/// <summary>
	/// Searches the scene only while the cache is empty. GetInstanceNullable never searches.
	/// </summary>
	public static SceneSlotGame GetInstance()
	{
		if (msThis == null)
		{
			msThis = GameObject.FindObjectOfType<SceneSlotGame>();
		}
		
		return msThis;
	}

	public static SceneSlotGame GetInstanceNullable()
	{
		return msThis;
	}
	
	public int? GetSelectedRoomType()
	{
		return mSelectedRoomIndex;
	}
	
	public bool IsSlotGameSelected()
	{
		return mSelected_SlotGame != null;
	}
	
	public SlotGameLoadParams GetSelected_SlotGameLoadParams()
	{
		return mSelected_SlotGameLoadParams;
	}
	
	public SlotGame GetSelectedSlotGame()
	{
		return mSelected_SlotGame;
	}

	public void OnBonusVideoButtonPressed()
	{
		mRewardVideoStatus = RewardVideoStatus.DefaultReward;
	}

	public void OnButtonSpin_PointerDown()
	{
		mIsSpinButtonHolded = true;	
	}

	public void OnButtonSpin_PointerUp()
	{
		mIsSpinButtonHolded = false;	
	}
	
	/// <summary>
	/// Needs a selected slot game, because it reads that game's canvas.
	/// </summary>
	public void OnEnable_ThisCanvas(bool value)
	{
		mSelected_SlotGame.mThisCanvas.enabled = value;
	}
	
	/// <summary>
	/// Auto-spin is not kept as a flag. It is read from the stop button's visibility, which
	/// OnButtonAutoSpinButton turns on and OnButtonStop turns off.
	/// </summary>
	public bool IsInAutoSpin()
	{
		return mStopButton.gameObject.activeSelf;
	}
		
	public void AutoSpinToggled()
	{
		SoundSystem.GetInstance().OnButtonClickSound();
	}

	public GameObject GetSymbolPrefab(int idx)
	{
		return mSelected_SlotGameLoadParams.GetSymbolPrefab(idx);
	}
	
	void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}
	
	void Awake()
	{
		// Resets the per-session spin count that OnButtonSpin increments. The ad cooldown is
		// zeroed so the first ad is not held back.
		PlayerPrefsUtility.Clear_SlotSpinSessionCount();
		mWatchBetween2AdsDowntimer_Start_LevelPopUp = 0f;
		Utility.OnAwakeSingleton(this, ref msThis);
		mCheckedLevelIndex = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
	}

	/// <summary>
	/// Runs its body at most once, destroying every LoadingScreen object found in the scene.
	/// </summary>
	private void DestroyLoadingScreenBanner()
	{
		if (mIsLoadingScreenDestroyed == true)
		{
			return;
		}

		mIsLoadingScreenDestroyed = true;
        LoadingScreen[] anchor = Object.FindObjectsOfType<LoadingScreen>();
		foreach (LoadingScreen loadingScreen in anchor)
		{
		    Destroy(loadingScreen.gameObject);
		}
	}

	public bool AllowToShowGPSIndicator()
	{
		// True only when the start-ad wait is over and no ad, bonus game, slot loading, exit ad,
		// blocker overlay or lobby load is in progress.
		return mWatchAdsOnStart_WaitLoadDowntimer <= 0f &&
			   !mIsShowingOnStartAds &&
			   !mDeviceController.IsAnyBonusGameOrMiniGameActive() &&
			   !IsAnyAdsInSequenceShowingAds() &&
			   !mIsLoadingSlotGame &&
			   !mMustShowAdOnExit && 
			   !mExitAds_or_StartAds_BlockerGO.activeSelf &&
			   !mLobbyCtrl.IsInLoadingProgress();
	}
	
	/// <summary>
	/// Does nothing unless both a load-params entry and a live slot game exist. Otherwise it hides
	/// the info panel, unloads music and resources, kills the game and clears both references.
	/// </summary>
	public void UnloadSlotGame()
	{
		if (mSelected_SlotGameLoadParams == null || mSelected_SlotGame == null)
		{
			return;
		}

		StartCoroutine(HideMovePanel(false));
		
		SlotGameLoadParams.UnloadMusic(mSlotGameLoadParams, mSoundSystem.GetCrossFadeMusic());
		
		mSelected_SlotGameLoadParams.UnloadResources();
		mSelected_SlotGame.Kill();
		mSelected_SlotGame = null;
		mSelected_SlotGameLoadParams = null;
	}
	
	/// <summary>
	/// The room index is stored before the range check runs. The previous game is unloaded first,
	/// so only one slot game is ever live at a time.
	/// </summary>
	public void LoadSlotGame(int roomIndex)
	{
		mSelectedRoomIndex = roomIndex;
		
		UnloadSlotGame();

		mX2BonusGame_Button.gameObject.SetActive(false);

		Utility.Must(roomIndex >= 0 && roomIndex < mSlotGameLoadParams.Length, "No Info");

		mSelected_SlotGameLoadParams = mSlotGameLoadParams[roomIndex];
		mSelected_SlotGameLoadParams.MarkAsPreparedToLoad();

		// Update then polls UpdateLoadingSlotGame until the params report the load is done.
		mIsLoadingSlotGame = true;

		StartCoroutine(DelayedSlotGameResourcesLoad(roomIndex));


	}

	/// <summary>
	/// Waits for the lobby's base delay before asking the chosen entry to load its resources.
	/// </summary>
	IEnumerator DelayedSlotGameResourcesLoad(int loadingSlotGameIndex)
	{
		yield return new WaitForSeconds(mLobbyCtrl.mLoadSlotGameBaseDelay);
		mSlotGameLoadParams[loadingSlotGameIndex].LoadResources();
	}
	
	/// <summary>
	/// Resets selection and exit state, restores gold from PlayerPrefs and caches every manager
	/// singleton before anything uses them.
	/// </summary>
	void Start () 
	{
		mMustShowAdOnExit = false;
		mSelected_SlotGame = null;
		mSelected_SlotGameLoadParams = null;
		
		mGold = PlayerPrefsUtility.GetLong_Gold();

		mAfterSplashBannersController = AfterSplashBannersController.GetInstance();
		mTaskCtrl = TasksController.GetInstance();
		mAdColonyManager = AdColonyManager.GetInstance();
		mTapJoyManager = TapJoyManager.GetInstance();
		mLevelSystem = LevelSystem.GetInstance();
		mRewardSystem = RewardSystem.GetInstance();
		mAdMobManager = AdMobManager.GetInstance();
		mAppLovinManager = AppLovinManager.GetInstance();
		mSoundSystem = SoundSystem.GetInstance();
		mDeviceController = DeviceController.GetInstance();
		mLobbyCtrl = LobbyController.GetInstance();
		
		mSlotGameLoadParams = SlotGameLoadParamsHolder.GetInstance().mSlotGameLoadParams;
		
		mSoundSystem.CheckInit();
		
		// Must run before Check_ShowOnStartAds, which may mute the listener. Caching afterwards
		// would make the later restore set the volume to 0.
		mCachedAudioListenerVolume = AudioListener.volume;

		// Both counters start at 0 with the same format and upper bound. ChangeTo then sets their
		// targets, and Update advances them each frame.
		mGoldInertTextNumber = new InertNumber(0, "#", 0, 1.005001005e+11);
		mGoldInertTextNumber.AddUIText(mGoldBalanceText);
		mWinInertTextNumber = new InertNumber(0, "#", 0, 1.005001005e+11);
		mWinInertTextNumber.AddUIText(mTotalWinText);

		mGoldInertTextNumber.ChangeTo(mGold);
		mWinInertTextNumber.ChangeTo(0);

		mX2BonusGame_Button.gameObject.SetActive(false);
		mInfoPanel_Text.text = string.Empty;

		UpdateUILines_Bets_BEWin();
		// Puts the spin/stop button pair into the non-auto-spin state.
		OnButtonStop();
		
		Check_ShowOnStartAds();

		// Called after Check_ShowOnStartAds, so that check still reads the flag as it was before
		// this launch recorded it.
		PlayerPrefsUtility.OnGameFirstTimeLaunched_StartAdsUsed();

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// A start ad is only attempted when enabled, not yet used, online and not in the editor. In
	/// that case it mutes audio and opens a wait window of mWatchAdsOnStart_WaitLoadDelay seconds.
	/// In every other case it clears the loading screen and blocker at once and zeroes both timers.
	/// </summary>
	private void Check_ShowOnStartAds()
	{
		if (mCanShowAdsOnStart == true &&
			PlayerPrefsUtility.IsGameFirstTimeLaunched_StartAdsUsed() == false &&
			Application.internetReachability != NetworkReachability.NotReachable &&
			Utility.IsEditorPlatform() == false)
		{
			mIsShowingOnStartAds = false;
			AudioListener.volume = 0f;
			mWatchAdsOnStart_WaitLoadDowntimer = mWatchAdsOnStart_WaitLoadDelay;
		}
		else
		{
			DestroyLoadingScreenBanner();
			mExitAds_or_StartAds_BlockerGO.SetActive(false);
			mIsShowingOnStartAds = false;
			mWatchBetween2AdsDowntimer_Start_LevelPopUp = 0f;
			mWatchAdsOnStart_WaitLoadDowntimer = 0f;
		}
	}

	/// <summary>
	/// Shows the interstitial only when none is already running and the manager reports one ready.
	/// It then raises the blocker, removes the loading screen, starts the cooldown and ends the
	/// wait window.
	/// </summary>
	private void TryShowAdsOnStart()
	{
		if (mIsShowingOnStartAds == false &&
			IsAnyAdsInSequenceShowingAds() == false &&
			mAdMobManager.CanShowAds(true))
		{
			mExitAds_or_StartAds_BlockerGO.SetActive(true);
			DestroyLoadingScreenBanner();
			mAdMobManager.ShowInterstitial(true);
			mWatchBetween2AdsDowntimer_Start_LevelPopUp = mWatchBetween2AdsDelay_Start_LevelPopUp;
			mIsShowingOnStartAds = true;
			mWatchAdsOnStart_WaitLoadDowntimer = 0f;
			AudioListener.volume = 0f;
		}
	}

	private void StopShowingAdsOnStart()
	{
		AudioListener.volume = mCachedAudioListenerVolume;
		mIsShowingOnStartAds = false;
		mWatchAdsOnStart_WaitLoadDowntimer = 0f;
		DestroyLoadingScreenBanner();
		mExitAds_or_StartAds_BlockerGO.SetActive(false);
	}

	
	/// <summary>
	/// Returns false to stop the rest of Update. Phase one ticks the wait window on unscaled time
	/// and retries the start ad; with a 5 s delay the ad has about 5 s to load before
	/// StopShowingAdsOnStart gives up. Phase two waits while a start ad plays. Phase three quits
	/// the app once an exit ad's sequence ends.
	/// </summary>
	private bool Update_AdsOnStart_AdsOnExit()
	{
		if (mIsShowingOnStartAds == false && mWatchAdsOnStart_WaitLoadDowntimer > 0f)
		{
			mWatchAdsOnStart_WaitLoadDowntimer -= Time.unscaledDeltaTime;
			TryShowAdsOnStart();

			if (mIsShowingOnStartAds == false && mWatchAdsOnStart_WaitLoadDowntimer <= 0f)
			{
				StopShowingAdsOnStart();
			}

			return false;
		}

		if (mIsShowingOnStartAds)
		{
			if (IsAnyAdsInSequenceShowingAds() == false)
			{
				StopShowingAdsOnStart();
			}

			return false;
		}

		if (mMustShowAdOnExit &&
			IsAnyAdsInSequenceShowingAds() == false)
		{
			Application.Quit();
			return false;
		}

		return true;
	}

	public bool IsLoadingSlotGame()
	{
		return mIsLoadingSlotGame;
	}

	/// <summary>
	/// Once the params' Update reports done, it instantiates the game prefab and takes the first
	/// SlotGame in its children. It starts that game and refreshes the bet and line texts.
	/// </summary>
	private void UpdateLoadingSlotGame()
	{
		if (IsLoadingSlotGame() == false)
		{
			return;
		}

		if (mSelected_SlotGameLoadParams.Update())
		{
			mIsLoadingSlotGame = false;

			GameObject clone = Utility.Instantiate(mSelected_SlotGameLoadParams.GetSlotGamePrefab());
			mSelected_SlotGame = clone.GetComponentInChildren<SlotGame>();
			mSelected_SlotGame.StartBySceneSlotGame();
			UpdateUILines_Bets_BEWin();
		}
	}

	
	/// <summary>
	/// Turns buttons on when no game is loaded, or when the game is idle and spinable and no splash
	/// or banner sequence is pending. It never turns them off; spin and splash code does that.
	/// </summary>
	private void Update_ButtonEnable()
	{
		if (mSelected_SlotGame == null || 
			(!mSelected_SlotGame.IsInFreeSpin() && 
			!mSelected_SlotGame.IsSpining() && 
			mSelected_SlotGame.Spinable() && 
			mAfterSplashBannersController.CanEnableSceneSlotGameUI() &&
			 mAfterSplashBannersController.CanActivate(mCheckedLevelIndex) == false &&
			 mSelected_SlotGame.HasActiveSplasheInStack() == false))
		{
			ButtonEnable(true);
		}
	}

	void Update ()
	{
		EventSpawnFilter.GetInstance().UpdateBy_SceneSlotGame();
		
		// Gold at or above the literal is saved as the literal itself. The in-memory value is left
		// as it is.
		PlayerPrefsUtility.SetLong_Gold(mGold >= 9223372036821221375L ? 9223372036821221375L : mGold);
		
		// The ad cooldown pauses while any ad sequence runs, so ad playback time does not count
		// toward the gap between ads.
		if (IsAnyAdsInSequenceShowingAds() == false)
		{
			mWatchBetween2AdsDowntimer_Start_LevelPopUp -= Time.unscaledDeltaTime;
		}
		
		mGoldInertTextNumber.Update();
		mWinInertTextNumber.Update();
		
		if (Update_AdsOnStart_AdsOnExit() == false)
		{
			return;
		}
		
		UpdateLoadingSlotGame();
		if (mSelected_SlotGame == null)
		{
			return;
		}
		
		Update_ButtonEnable();
		
		mSelected_SlotGame.UpdateBySceneSlotGame();

		if (mSelected_SlotGame.Spinable() && !mDeviceController.IsAnyBonusGameOrMiniGameActive() && mAfterSplashBannersController.CanEnableSceneSlotGameUI())
		{
			// Holding the spin button past mHoldAutoSpinTime spins once and enters auto-spin. With
			// the default 0.6 s at 60 fps, that is about 36 frames. Releasing or disabling the
			// button resets the hold timer.
			if (mSpinButton.gameObject.activeSelf && mSpinButton.interactable && mIsSpinButtonHolded && !mSelected_SlotGame.IsInFreeSpin())
			{
				mAutoSpinHoldUpTimer += Time.deltaTime;
				if (mAutoSpinHoldUpTimer >= mHoldAutoSpinTime)
				{
					OnButtonSpin();
					OnButtonAutoSpinButton();
				}
			}
			else
			{
				mAutoSpinHoldUpTimer = 0;
			}
			
			// This keeps auto-spin and free spins going: while the spin and X2 buttons are both
			// hidden, or free spins run, each spinable frame starts the next spin.
			if (mSelected_SlotGame.IsInFreeSpin() || 
				(!mSpinButton.gameObject.activeSelf && 
				!mX2BonusGame_Button.gameObject.activeSelf))
			{
				OnButtonSpin();
			}
		}
	}

	/// <summary>
	/// Called when the banner sequence ends. It re-reads the level index so the next StartSequence
	/// sees the current level.
	/// </summary>
	public void OnAfterSplashCtrlFinished()
	{
		ButtonEnable(true);

		mCheckedLevelIndex = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
	}

	#region Button OnPress
	public void OnButtonMaxLine()
	{
		mSoundSystem.OnButtonClickSound();
		// The game's LineSet receives every change here, including out-of-range values such as one
		// past the current count, or zero.
		mSelected_SlotGame.LineSet(mSelected_SlotGame.Lines.Count);
		UpdateUILines_Bets_BEWin();
	}
	
	public void OnButtonLinesPlus()
	{
		mSoundSystem.OnButtonClickSound();
		mSelected_SlotGame.LineSet(mSelected_SlotGame.mLineCount + 1);
		UpdateUILines_Bets_BEWin();
	}
	
	public void OnButtonLinesMinus()
	{
		mSoundSystem.OnButtonClickSound();
		mSelected_SlotGame.LineSet(mSelected_SlotGame.mLineCount - 1);
		UpdateUILines_Bets_BEWin();
	}
	
	public void OnButtonBetPlus()
	{
		mSoundSystem.OnButtonClickSound();
		mSelected_SlotGame.AddBetIndex(1);
		UpdateUILines_Bets_BEWin();
	}

	public void OnButtonBetMinus()
	{
		mSoundSystem.OnButtonClickSound();
		mSelected_SlotGame.AddBetIndex(-1);
		UpdateUILines_Bets_BEWin();
	}
	
	/// <summary>
	/// Hides the win lines and starts the card double-up game with the current win. OnDoubleGameEnd
	/// later applies the result.
	/// </summary>
	public void OnButtonDouble()
	{
		mSelected_SlotGame.StopAndHideAllWinLines();
		mTaskCtrl.OnBonusGameEntered(0, 0, 0, 1);
		BonusGameX2_GuessCard.GetInstance().RunGame(mSelected_SlotGame.mGameWin);
	}

	public void OnButtonAutoSpinButton()
	{
		mIsSpinButtonHolded = false;
		mAutoSpinHoldUpTimer = 0;
		mStopButton.gameObject.SetActive(true);
		mSpinButton.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Leaves auto-spin by swapping back to the spin button. The hold timer is reset so a button
	/// still held cannot re-trigger auto-spin at once.
	/// </summary>
	public void OnButtonStop()
	{
		mIsSpinButtonHolded = false;
		mAutoSpinHoldUpTimer = 0;
		mStopButton.gameObject.SetActive(false);
		mSpinButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clears the hold state first, so one long press can produce only one hold-triggered spin.
	/// </summary>
	public void OnButtonSpin()
	{
		mIsSpinButtonHolded = false;
		mAutoSpinHoldUpTimer = 0;
		
		SlotReturnCode retCode = mSelected_SlotGame.Spin();

		// A normal spin hides the info panel. A free spin shows its counter instead, such as "Free
		// Spin 3 of 10".
		if (mSelected_SlotGame.IsInFreeSpin() == false)
		{
			mInfoPanel_MoveTweener.ContinuePlayBackward();
			mSelected_SlotGame.mIsInSplashShow = false;
			if (mShouldClear_InfoPanelText)
			{
				mInfoPanel_Text.text = string.Empty;
			}
		}
		else
		{
			mInfoPanel_Text.text = "Free Spin " + (mSelected_SlotGame.mFreeSpinCount) + " of " + (mSelected_SlotGame.mFreeSpinTotalCount);
		}

		// A spin that went through is reported to tasks, levels, banners and spin counters, using
		// the total bet cast to int. Buttons are disabled until the spin ends.
		if (retCode == SlotReturnCode.Spinned)
		{
			mAfterSplashBannersController.OnSpinStarted();
			GetSelectedSlotGame().mSlotGameProbabilityController.OnSpinnedSlotGame();
			PlayerPrefsUtility.AddInt_SlotSpinWorldCount(1);
			PlayerPrefsUtility.AddInt_SlotSpinSessionCount(1);
			
			mDeviceController.OnSpinStarted((int)mSelected_SlotGame.mTotalBetValue);
			mTaskCtrl.OnSpinned(mSelected_SlotGame.IsInFreeSpin());
			mTaskCtrl.OnBetPerformed((int)mSelected_SlotGame.mTotalBetValue);
			
			mSoundSystem.SoundPlay_SpinStarted();
			ButtonEnable(false);
			mX2BonusGame_Button.gameObject.SetActive(false);
			UpdateUILines_Bets_BEWin();
			mGoldInertTextNumber.ChangeTo(mGold);
			mLevelSystem.AddLevelExperience((int)mSelected_SlotGame.mTotalBetValue);
		}
		
		// Not enough gold: the buy-coins banner opens unless already open, auto-spin stops and
		// buttons are re-enabled, so auto-spin cannot loop on empty gold.
		if (retCode == SlotReturnCode.NoGold)
		{
			if (mBuyCoinsBanner.activeSelf == false)
			{
				mSoundSystem.OnButtonClickSound();
				mBuyCoinsBanner.SetActive(true);
			}
			OnButtonStop();
			ButtonEnable(true);
		}
	}
	

	/// <summary>
	/// With no game loaded it blanks the line and bet texts and sends the win counter toward 0.
	/// </summary>
	private void UpdateUILines_Bets_BEWin()
	{
		if (mSelected_SlotGame == null)
		{
			mLineText.text = string.Empty;
			mBetText.text = string.Empty;
			mTotalBetText.text = string.Empty;
			mWinInertTextNumber.ChangeTo(0);
			return;
		}
		mLineText.text = mSelected_SlotGame.mLineCount.ToString();
		mBetText.text = string.Empty + (int)mSelected_SlotGame.mCurrentBetValue;
		mTotalBetText.text = string.Empty + (int)mSelected_SlotGame.mTotalBetValue;
		mWinInertTextNumber.ChangeTo(mSelected_SlotGame.mGameWin);
	}
	
	
	private bool CheckMustDisableButtons()
	{
		return mSelected_SlotGame != null && (mSelected_SlotGame.IsInFreeSpin() || mSelected_SlotGame.IsInFreeSpin() || IsInAutoSpin());
	}
	#endregion

	#region ButtonDisableEnable
	/// <summary>
	/// Free spin or auto-spin forces every button off, whatever value is passed.
	/// </summary>
	public void ButtonEnable(bool enabled)
	{
		if (CheckMustDisableButtons())
		{	
			enabled = false;
		}	

		ButtonEnableAfterLine(enabled);
		mPayTableButton.interactable = enabled;
		mMenuButton.interactable = enabled;
		mBuyCoinsButton.interactable = enabled;
		mBonusCoinsButton.interactable = enabled;
	}
	
	/// <summary>
	/// Covers only the line, bet and spin controls. ButtonEnable also sets the menu, pay-table and
	/// coin buttons.
	/// </summary>
	public void ButtonEnableAfterLine(bool enabled)
	{
		if (CheckMustDisableButtons())
		{	
			enabled = false;
		}	

		mMaxLineButton.interactable = enabled;
		mSpinButton.interactable = enabled;
		mLinesPlusButton.interactable = enabled;
		mLinesMinusButton.interactable = enabled;
		mBetPlusButton.interactable = enabled;
		mBetMinusButton.interactable = enabled;
	}
	#endregion

	/// <summary>
	/// Adds the double-up result to both gold and the current win, so a negative delta lowers both.
	/// The X2 button is then hidden.
	/// </summary>
	public void OnDoubleGameEnd(long delta)
	{
		mGold += delta;
		mGoldInertTextNumber.ChangeTo(mGold);
			
		mSelected_SlotGame.mGameWin += delta;
		mWinInertTextNumber.ChangeTo(mSelected_SlotGame.mGameWin);
			
		mX2BonusGame_Button.gameObject.SetActive(false);
	}


	public void OnReelStop(int value)
	{
		if (DeveloperMenu.GetInstance().IsGameDebugged ())
		{
			Utility.DebugLog("SceneSlotGame::OnReelStop: " + value + " Time: " + (int)(Time.realtimeSinceStartup * 100) / 100.0f + " ms");
		}

		SoundSystem.GetInstance().SoundPlay_StopSound();
	}

	/// <summary>
	/// Shows the winning-line count, refreshes the counters and, for a non-free-spin win above
	/// zero, activates the coin path object. Last, it tells the banner controller the spin ended.
	/// </summary>
	public void OnSpinEnd()
	{
		if (mSelected_SlotGame.mLineWinItems.Count > 0)
		{
			mInfoPanel_MoveTweener.ContinuePlayForward();
			mInfoPanel_Text.text = "Win " + (mSelected_SlotGame.mLineWinItems.Count) + " Lines ";
		}

		UpdateUILines_Bets_BEWin();
		mGoldInertTextNumber.ChangeTo(mGold);

		if (mSelected_SlotGame.IsInFreeSpin() == false && mSelected_SlotGame.mGameWin > 0)
		{
			mCoinPathManager_GO.SetActive(true);
		}
		
		mAfterSplashBannersController.OnSpinEnded();
	}

	public void OnSplashShow(int splashStackIndex)
	{
		SlotSplashSystem.GetInstance().Show(splashStackIndex);
		// Passes whether the index is 5 and whether it is 6 as the two background flags.
		mSelected_SlotGame.UpdateBackground(splashStackIndex == 5, splashStackIndex == 6);
	}

	/// <summary>
	/// Adds the given amount to the game win and shows the X2 button. The pending-double flag is
	/// cleared so the button is activated only once.
	/// </summary>
	public void ActivatePlayDoubleButton(int fakeGold)
	{
		mSelected_SlotGame.mGameWin +=  fakeGold;
		mSelected_SlotGame.mShouldActivatePlayDoubleButton = false;
		mX2BonusGame_Button.gameObject.SetActive(true);
	}

	/// <summary>
	/// Negative indices are logged and ignored. Hiding splash 1 with a pending double activates the
	/// X2 button before the stack entry is cleared 0.5 s later.
	/// </summary>
	public void OnSplashHided(int splashStackIndex)
	{
		if (splashStackIndex < 0)
		{
			Utility.DebugError("SceneSlotGame::OnSplashHided  splashStackIndex < 0");
			return;
		}

		if (mSelected_SlotGame.mShouldActivatePlayDoubleButton && splashStackIndex == 1)
		{
			ActivatePlayDoubleButton(0); // As we already giving this reward !
		}

		StartCoroutine(SlotSplashHide(splashStackIndex, 0.5f));
	}

	/// <summary>
	/// Free spins reopen the panel with the counter. Otherwise the panel hides and any pending
	/// double is activated. Either way the banner sequence then starts for the checked level.
	/// </summary>
	public void OnAllSplashesEnd()
	{
		if (mSelected_SlotGame.IsInFreeSpin())
		{
			mInfoPanel_MoveTweener.ContinuePlayForward();
			mInfoPanel_Text.text = "Free Spin " + (mSelected_SlotGame.mFreeSpinCount) + " of " + (mSelected_SlotGame.mFreeSpinTotalCount);
		}
		else
		{
			StartCoroutine(HideMovePanel(true));

			if (mSelected_SlotGame.mShouldActivatePlayDoubleButton)
			{
				ActivatePlayDoubleButton(0);
			}
		}

		mAfterSplashBannersController.StartSequence(mCheckedLevelIndex);
	}

	/// <summary>
	/// Delays of 0.01 s or less skip the wait. It then clears this stack slot and moves on to the
	/// next splash.
	/// </summary>
	private IEnumerator SlotSplashHide(int splashStackIndex, float delay)
	{
		if (delay > 0.01f)
		{
			yield return new WaitForSeconds(delay);
		}
		mSelected_SlotGame.mSplashStack[splashStackIndex] = 0;
		mSelected_SlotGame.mActiveSplash_StackIndex++;
		mSelected_SlotGame.mIsInSplashShow = false;
	}

	public void SetCheckedLevelIndex(int level)
	{
		mCheckedLevelIndex = level;
	}

	public int GetCheckedLevelIndex()
	{
		return mCheckedLevelIndex;
	}
	
	/// <summary>
	/// Sets the exit flag before trying an ad, so Update_AdsOnStart_AdsOnExit quits once the shown
	/// ad ends. If offline, or if no ad could be shown, it quits at once.
	/// </summary>
	private IEnumerator ExitGame_ShowAdsDelayed()
	{
		yield return new WaitForSeconds(0.02f);
		mTapJoyManager.SwitchToExitApplicationMode();
		mMustShowAdOnExit = true;
		if (Application.internetReachability == NetworkReachability.NotReachable || ShowAds_AdMob_AdColony_Tapjoy(true) ==  false)
		{
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Blocks input and mutes audio before the delayed exit-ad attempt.
	/// </summary>
	public void OnButton_ExitGame()
	{
		SoundSystem.GetInstance().OnButtonClickSound();
		mExitAds_or_StartAds_BlockerGO.SetActive(true);
		AudioListener.volume = 0;
		ButtonEnable(false);
		StartCoroutine(ExitGame_ShowAdsDelayed());
	}

    /// <summary>
    /// When asked to wait, it pauses 1 s only if exactly one line won, then hides the info panel.
    /// </summary>
    private IEnumerator HideMovePanel(bool waitFoAWhile)
	{
		if (waitFoAWhile && mSelected_SlotGame.mLineWinItems.Count == 1)
		{
			yield return new WaitForSeconds(1f);
		}

		mInfoPanel_MoveTweener.ContinuePlayBackward();
		if (mShouldClear_InfoPanelText)
		{
			mInfoPanel_Text.text = string.Empty;
		}
	}

	public void AcceptGold(long goldReward)
	{
		SetGold(mGold + goldReward);
	}

	public void SetGold(long gold)
	{
		mGold = gold;
		mGoldInertTextNumber.ChangeTo(mGold);
	}

	public void AcceptGoldAndPlaySound(long goldReward)
	{
		AcceptGold(goldReward);
		SoundSystem.GetInstance().SoundPlay_GoldAchieved();
	}

	/// <summary>
	/// Pays mVideoRewardBonusCoins (default 1000) only when the bonus button armed the reward, then
	/// disarms it.
	/// </summary>
	public void OnRewardInterstitialWatched()
	{
		if (mRewardVideoStatus == RewardVideoStatus.DefaultReward)
		{
			AcceptGoldAndPlaySound(mVideoRewardBonusCoins);
			mRewardVideoStatus = RewardVideoStatus.NoReward;
			Utility.DebugLog("SceneSlotGame::OnRewardInterstitialWatched rewarded: " + mVideoRewardBonusCoins);
		}
		else 
		{
			Utility.DebugLog("SceneSlotGame::OnRewardInterstitialWatched NO-reward");
		}
	}

	public bool CanShow_MediatedAds()
	{
		return CanShowAds_AdMob_AdColony_TapJoy(false);
	}

	public bool Show_MediatedAds()
	{
		return ShowAds_AdMob_AdColony_Tapjoy(false);
	}

	/// <summary>
	/// Non-exit requests honour the cooldown, exit requests skip it. Both are refused while any
	/// manager is mid-sequence.
	/// </summary>
	private bool CanShowAds_AdMob_AdColony_TapJoy(bool isOnExit)
	{
		if (isOnExit == false && mWatchBetween2AdsDowntimer_Start_LevelPopUp > 0f)
		{
			return false;
		}

		if (IsAnyAdsInSequenceShowingAds())
		{
			return false;
		}

		return mAdMobManager.CanShowAds(isOnExit) || mAdColonyManager.CanShowVideo() || mTapJoyManager.CanShowAdsNow(TapJoyManager.AdTypeTapJoy.Video_LowCost);
	}
	
	private bool IsAnyAdsInSequenceShowingAds()
	{
		return mAdMobManager.mIsInShowAdsSequence ||
			   mAdColonyManager.mIsInShowAdsSequence ||
			   mTapJoyManager.mIsInShowAdsSequenceUntilEndPlacement ||
			   mAppLovinManager.mIsInShowAdsSequence;
	}

	/// <summary>
	/// Tries the managers in order, AdMob, AdColony, then TapJoy low-cost video. The first one that
	/// can show is used and restarts the cooldown, so a true result means exactly one ad was
	/// requested.
	/// </summary>
	private bool ShowAds_AdMob_AdColony_Tapjoy(bool isOnExit)
	{
		if (CanShowAds_AdMob_AdColony_TapJoy(isOnExit) == false)
		{
			return false;
		}
		
		if (mAdMobManager.CanShowAds(isOnExit))
		{
			mAdMobManager.ShowInterstitial(isOnExit);
			mWatchBetween2AdsDowntimer_Start_LevelPopUp = mWatchBetween2AdsDelay_Start_LevelPopUp;
			return true;
		}
		else if (mAdColonyManager.CanShowVideo())
		{
			mAdColonyManager.ShowVideoAd();
			mWatchBetween2AdsDowntimer_Start_LevelPopUp = mWatchBetween2AdsDelay_Start_LevelPopUp;
			return true;
		}
		else if (mTapJoyManager.CanShowAdsNow(TapJoyManager.AdTypeTapJoy.Video_LowCost))
		{
			mTapJoyManager.OnTryShowAds(TapJoyManager.AdTypeTapJoy.Video_LowCost);
			mWatchBetween2AdsDowntimer_Start_LevelPopUp = mWatchBetween2AdsDelay_Start_LevelPopUp;
			return true;
		}
		
		return false;
	}
}
}
