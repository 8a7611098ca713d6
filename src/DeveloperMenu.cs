/*
 * Provides an in-game developer panel for a slot game, built as a singleton MonoBehaviour whose
 * public handlers are wired to UI buttons. Awake registers the singleton and hides every menu
 * root. Start caches the other systems' singletons, checks the required ones, and then runs either
 * the debug setup or the release setup depending on mIsGameDebugged. The button handlers flip
 * flags or step through fixed value tables in those systems: symbol frequencies, forced win
 * splashes, gold, bet, time scale, target frame rates, offer timing and probability parameters.
 * Update redraws the status labels only while a menu root is open and a slot game is selected.
 */
using UnityEngine;
using System;
using SharedPrefsUtility = PlayerPrefsUtility;


public class DeveloperMenu : MonoBehaviour 
{
	/// <summary>
	/// Cached instance. Awake fills it through Utility.OnAwakeSingleton, and GetInstance fills it
	/// on demand; GetInstanceNullable returns it without searching.
	/// </summary>
	static DeveloperMenu
	msThis = null;

	[Header("+ if in DebugMode")]
	[Space(10f)]
	public bool mIsGameDebugged = false;

	/// <summary>
	/// The activeSelf state of this object is the visibility of the in-slot debug buttons;
	/// IsHidedDebugButtons returns its inverse.
	/// </summary>
	public GameObject		mDeveloperButtonsRoot_in_Slots;
	/// <summary>
	/// Awake deactivates every root. Update does its refresh work only while at least one of these
	/// roots is active.
	/// </summary>
	public GameObject[] 	mDeveloperMenuNGUIRoots;

	public UILabel 			mStatus_GPSManager_IsLogging;
	public UILabel 			mStatus_TapJoyManager_IsLogging;
	public UILabel			mStatus_DeviceController_IsLogging;

	/// <summary>
	/// Start requires exactly 10 entries. UpdateSymbolChancesNGUI fills entry i from
	/// GetSymbolSimple(i), so the order must match the simple-symbol indices 0 to 9.
	/// </summary>
	public UILabel[] 		mStatus_SimpleSymbol_Chances;

	public UILabel			mStatus_ScatterImage_Chance;
	public UILabel			mStatus_BonusImage_Chance;
	public UILabel			mStatus_WildImage_Chance;
	public UILabel			mStatus_WildX2Image_Chance;

	
	public UILabel 			mStatus_FPS_Idle;
	public UILabel 			mStatus_FPS_BonusGames;
	public UILabel 			mStatus_FPS_WinPopUps_X2Button;
	public UILabel 			mStatus_FPS_Spining;
	public UILabel 			mStatus_FPS_DailyHourlyBonus;

	public UILabel 			mStatus_FruitNinjaDebug;
	public UILabel 			mStatus_TreasureHuntDebug;
	public UILabel 			mStatus_PrizeWheelDebug;

	public UILabel 			mStatus_OfferTimerController;

	public UILabel 			mStatus_SlotGameProbabilityController_FreeSpins;
	public UILabel 			mStatus_SlotGameProbabilityController_BonusGames;
	public UILabel 			mStatus_SlotGameProbabilityController_Suspended;
	public UILabel 			mStatus_BonusSymbolWarning;

	public UILabel			mStatus_EnableDisableAllAds;
	public UILabel			mStatus_DisableFPSLimitations;

	public UILabel 			mStatus_EnableAds_AdMob;
	public UILabel 			mStatus_EnableAds_AdColony;
	public UILabel 			mStatus_EnableAds_AppLovin;
	public UILabel 			mStatus_EnableAds_TapJoy;

	public UILabel 			mStatus_DebugAllNotifications;
	public UILabel 			mStatus_DebugGoldAmount;
	public UILabel 			mStatus_SwitchBet02;
	public UILabel			mStatus_EmailUsLogging;

	public UILabel			mStatus_TimeScaleCurrent;

	/// <summary>
	/// OnButton_SetLevelPlaying_AlmostReached parses this text, and the field is cleared after each
	/// use.
	/// </summary>
	public UIInput			mInput_LevelIndexer;

	/// <summary>
	/// Start requires exactly 3 buttons. Release mode moves them far off-screen and deactivates
	/// them; debug mode activates them.
	/// </summary>
	public UnityEngine.UI.Button[] mDeveloperMenuButtons = null;

	public UILabel			mStatus_WINs_BigWin_Debug;
	public UILabel			mStatus_WINs_MegaWin_Debug;
	public UILabel			mStatus_WINs_Jakcpot_Debug;
	public UILabel			mStatus_WINs_MegaJackpot_Debug;
	public UILabel			mStatus_WINs_DisableAllWins;

	public UILabel			mStatus_SetLevePlayingInfoText;


	public UILabel			mStatus_WildChanceController;
	/// <summary>
	/// These buttons are treated the same way as mDeveloperMenuButtons in release and debug start,
	/// but their count is not checked.
	/// </summary>
	public UnityEngine.UI.Button[] mDebugPlayX2Game_Buttons;


	public UILabel			mStatus_FNSimulation;
	public UnityEngine.UI.Text		mStatus_PuchaseOpennAllRoomsSimulation;


	/// <summary>
	/// Hidden and moved off-screen in release mode and activated in debug mode. Its handler is
	/// OnButton_TestLinesNoWins.
	/// </summary>
	public UnityEngine.UI.Button	mSetTesingLinesNoWin;
	public UnityEngine.UI.Text		mStatus_TaskCtrlDbg;


	private BE.SlotSplashSystem 	mUISGSplash = null;
	private BE.SceneSlotGame 		mSceneSlotGame = null;
	private EmailCallBack 			mEmailCallBack = null;

	private AdMobManager	 		mAdMobManager = null;
	private AdColonyManager 		mAdColonyManager = null;
	private AppLovinManager 		mAppLovinManager = null;
	private TapJoyManager			mTapJoyManager = null;
	
	private LevelSystem 			mLevelSystem = null;
	private DeviceController 		mDeviceController = null;
	private GooglePlayServicesManager mGPSManager = null;
	private BonusGames_SelectorUpgrader 
									mBonusGames_SelectorUpgrader = null;
	private BonusCoinsMediationManager 
									mBonusCoinsButtonMediation = null;
	private OffersTimerButtonController
									mOffersTimerButtonController = null;

	private NotificationManager 	mNotificationManager = null;

	private RewardSystem 			mRewardSystem = null;
	private SoundSystem 			mSoundSystem = null;
	private AndroidPaymentManager	mAndroidPaymentManager = null;
	private TasksController 		mTaskCtrl = null;


	/// <summary>
	/// Index into msBet02Values. The handler increments before reading, so the first press lands on
	/// index 1 and writes 100.
	/// </summary>
	private int 					mBet02_IndexValue = 0;
	/// <summary>
	/// Index into msTimeScale. It starts at 0 (scale 1.0), and Switch_TimeScale wraps it in both
	/// directions.
	/// </summary>
	private int 					mTimeScale_IndexValue = 0;
	/// <summary>
	/// A value of -1 means no row has been applied yet, and the status label then shows "ORIGINAL
	/// Values". The first press computes Clamp(-1 + 1, 0, 100500) % length = 0, which selects row
	/// 0.
	/// </summary>
	private int 					mSlotGameProbabilityController_BonusGames_IndexValue = -1;
	private int 					mSlotGameProbabilityController_FreeSpins_IndexValue = -1;
	private int 					mOffersTimerButtonController_IndexValues = -1;


	/// <summary>
	/// Shown by UpdateAds_NGUI: negative shows "Original params", 1 shows "All Enabled", 0 shows
	/// "All Disabled". Start sets it to 1 through ResetEnableAds, and the all-ads switch moves it
	/// only between 0 and 1.
	/// </summary>
	private int 					mEnableAds = -1;
	/// <summary>
	/// Starts at -1, so the first press of OnButtonSwitch_Gold selects index 0 and sets gold to 0.
	/// </summary>
	private int 					mSwitchGold_IndexValue = -1;

	/// <summary>
	/// Only the toggle handler and release start change these, because the setters are private.
	/// Update shows them as "Faked-IAP" or "True-IAP".
	/// </summary>
	public bool						mIsFNPurchaseFaked { get; private set; }
	public bool						mIsOpenAllRoomsPurchaseFaked { get; private set; }
	
	
	
	/// <summary>
	/// Cycled by the time-scale buttons. The value 1.0 appears at index 0 and again at index 4, so
	/// two positions give normal speed.
	/// </summary>
	private static float[] msTimeScale = { 
		1.0f,
		0.1f, 0.25f,
		0.50f, 1.0f, 1.5f, 2.0f, 
		5.0f, 10.0f, 25.0f
	};
	
	/// <summary>
	/// Absolute gold values cycled by OnButtonSwitch_Gold and written through SetGoldValue, which
	/// replaces the current gold rather than adding to it.
	/// </summary>
	private static int[] msGoldAmount = { 
		0,
		100, 500, 
		1000, 2500, 5000 };
	
	/// <summary>
	/// Written into mBetTable[1].mBetValue of the selected slot game. After the last value (50000)
	/// the cycle wraps back to 3.
	/// </summary>
	private static int[] msBet02Values = { 
		3, 100, 200,
		500,
		2000, 5000, 10000, 50000
	};

	/// <summary>
	/// Frequency cycles used by SwitchSymbolChance. Entry 0 is also the jump target when the
	/// current frequency is not in the array. For example, a bonus frequency of 3.0 steps to 0.0, a
	/// frequency of 7.0 jumps to 3.0, and 200.0 wraps back to 3.0.
	/// </summary>
	private static float[] msChanceSymbolBonusArray = {
		3.0f, 0.0f, 10.0f, 50.0f, 100.0f, 200.0f,
	};
	
	private static float[] msChanceSymbolWildArray = {
		5.0f, 0.0f, 50.0f, 100.0f, 200.0f,
	};
	
	private static float[] msChanceSymbolWildX2Array = {
		2.0f, 0.0f, 10.0f, 20.0f, 50.0f, 100.0f,
	};
	
	private static float[] msChanceSymbolScatterArray = {
		3.0f, 0.0f, 20.0f, 60.0f, 100.0f,
	};
	
	/// <summary>
	/// One cycle shared by all ten simple-symbol buttons, so each simple symbol steps through the
	/// same seven frequencies.
	/// </summary>
	private static float[] msChanceSymbol_Simple = {
		10.0f, 20.0f, 30.0f, 50.0f, 8.0f, 5.0f, 2.0f
	};





	/// <summary>
	/// Returns the cached instance. Otherwise it searches enabled and disabled objects and stores
	/// whatever the search returns, so later calls skip the search.
	/// </summary>
	public static DeveloperMenu
	GetInstance()
	{
		if(msThis != null)
		{
			return msThis;
		}

		msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<DeveloperMenu>();
		return msThis;
	}

	/// <summary>
	/// Never searches. It returns null until Awake or GetInstance has stored an instance.
	/// </summary>
	public static DeveloperMenu
	GetInstanceNullable()
	{
		return msThis;
	}
	
	

	public void
	OnButtonSwitch_FNPurchaseSimulation() 
	{
		mIsFNPurchaseFaked = !mIsFNPurchaseFaked;
	}
	
	public void
	OnButtonSwitch_OpenAllRoomsPurchaseSimulation() 
	{
		mIsOpenAllRoomsPurchaseFaked = !mIsOpenAllRoomsPurchaseFaked;
	}
	
	
	
	public bool
	IsHidedDebugButtons()
	{
		// The result is true when the root object is inactive.
		return ! mDeveloperButtonsRoot_in_Slots.activeSelf;
	}

	public void 
	OnButton_HideUnhide_DeveloperButtonsInSlots()
	{
		// In release mode the button does nothing; it does not even play the click sound.
		if(false == mIsGameDebugged)
		{
			return;
		}

		mSoundSystem.OnButtonClickSound();

		// The new visibility is the opposite of the current one. It is stored because the logging
		// switches below follow it.
		var isActive = (false == mDeveloperButtonsRoot_in_Slots.activeSelf);
		mDeveloperButtonsRoot_in_Slots.SetActive(isActive);

		// Showing the buttons turns on time-parameter and email logging, and hiding them turns
		// both off. Game statistics and TapJoyManager logging are forced off either way.
		mDeviceController.mIsGameStatisticsLogged = false;
		mDeviceController.mIsTimeParamsLogged = isActive;
		mEmailCallBack.mIsLogging = isActive;
		mTapJoyManager.mIsLogging = false;
		
		// mGPSManager is not part of Start's required-reference check, so it is null-checked at
		// every use.
		if(null != mGPSManager)
		{
			mGPSManager.mIsLogging = false;
		}
	}
	
	/// <summary>
	/// Sets up a no-win test. Wins end up disabled, both chance controllers are suspended, the
	/// bonus, scatter and Wild2X frequencies are set to 0 with Wild at 150, frame-rate limits are
	/// lifted, and max lines is pressed.
	/// </summary>
	public void 
	OnButton_TestLinesNoWins()
	{
		BE.SlotGame slotGame = mSceneSlotGame.GetSelectedSlotGame();
		
		// The toggle is called only when wins are still enabled, so the result is always disabled.
		// The toggle also plays the click sound and clears all four splash debug flags.
		if( false == slotGame.mDisableAllWINs )
		{
			OnButtonSwitch_DisableAllWINs();
		}
		
		// The controllers are suspended before the frequencies are set, which matches the other
		// frequency switches in this class.
		mSceneSlotGame.GetSelectedSlotGame().mSlotGameProbabilityController.mServiceIsSuspended = true;
		mSceneSlotGame.GetSelectedSlotGame().mWildChanceController.mIsServiceSuspended = true;
		
		slotGame.SetSymbolFromTableByType_Chance(BE.SymbolType.Bonus,		0.0f);
		slotGame.SetSymbolFromTableByType_Chance(BE.SymbolType.Scatter,		0.0f);
		slotGame.SetSymbolFromTableByType_Chance(BE.SymbolType.Wild2X,		0.0f);
		slotGame.SetSymbolFromTableByType_Chance(BE.SymbolType.Wild,		150.0f);
		
		mDeviceController.mDisableAllFPSLimitations = true;
		
		mSceneSlotGame.OnButtonMaxLine();
		
		
		
	}

	public void 
	OnButtonSwitch_DebugTaskCtrl()
	{
		mTaskCtrl.mIsDebugged = !mTaskCtrl.mIsDebugged;
	}
	
	public void 
	OnButtonSwitch_DisableAllWINs()
	{
		var slotGame = mSceneSlotGame.GetSelectedSlotGame();
		
		mSoundSystem.OnButtonClickSound();
		
		slotGame.mDisableAllWINs = !slotGame.mDisableAllWINs;
		
		mUISGSplash.mIsBW_Debugged = false;
		mUISGSplash.mIsMW_Debugged = false;
		mUISGSplash.mIsJP_Debugged = false;
		mUISGSplash.mIsMJP_Debugged = false;
	}

	public void 
	OnButtonSwitch_SwitchBigWin()
	{
		mSoundSystem.OnButtonClickSound();
		mSceneSlotGame.GetSelectedSlotGame().mDisableAllWINs = false; 
		
		mUISGSplash.mIsBW_Debugged = !mUISGSplash.mIsBW_Debugged;
		mUISGSplash.mIsMW_Debugged = false;
		mUISGSplash.mIsJP_Debugged = false;
		mUISGSplash.mIsMJP_Debugged = false;
	}
	
	public void 
	OnButtonSwitch_SwitchMegaWin()
	{
		mSoundSystem.OnButtonClickSound();
		mSceneSlotGame.GetSelectedSlotGame().mDisableAllWINs = false;
		
		mUISGSplash.mIsBW_Debugged = false;	
		mUISGSplash.mIsMW_Debugged = !mUISGSplash.mIsMW_Debugged;
		mUISGSplash.mIsJP_Debugged = false;
		mUISGSplash.mIsMJP_Debugged = false;
	}
	
	public void
	OnButtonSwitch_SwitchJackpot() 
	{
		mSoundSystem.OnButtonClickSound();
		mSceneSlotGame.GetSelectedSlotGame().mDisableAllWINs = false;
		
		mUISGSplash.mIsBW_Debugged = false;
		mUISGSplash.mIsMW_Debugged = false;	
		mUISGSplash.mIsJP_Debugged = !mUISGSplash.mIsJP_Debugged;
		mUISGSplash.mIsMJP_Debugged = false;
	}

	public void
	OnButtonSwitch_SwitchMegaJackpot() 
	{
		mSoundSystem.OnButtonClickSound();
		mSceneSlotGame.GetSelectedSlotGame().mDisableAllWINs = false;
		
		mUISGSplash.mIsBW_Debugged = false;
		mUISGSplash.mIsMW_Debugged = false;
		mUISGSplash.mIsJP_Debugged = false;
		mUISGSplash.mIsMJP_Debugged = !mUISGSplash.mIsMJP_Debugged;
	}
	
	
	
	public bool 
	IsGameDebugged()
	{
		return mIsGameDebugged;
	}

	public static bool
	IsGameDebugged_SAFE()
	{
		if(msThis == null)
		{
			return false;
		}
		
		return msThis.IsGameDebugged();
	}

	public bool
	IsAnyDevMenuActiveNow()
	{
		foreach(var go in mDeveloperMenuNGUIRoots)
		{
			if(go.activeSelf)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Finds the current value in nextValues, using a tolerance of 0.0001 to absorb float error,
	/// and returns the next entry with wrap-around. If the current value is not in the array, it
	/// returns entry 0.
	/// </summary>
	private static float 
	SwitchSymbolChance(float currentChance, float[] nextValues)
	{
		var indexFound = -1;
		
		for(var i = 0; i < nextValues.Length; ++i)
		{
			if(Utility.Equals(currentChance, nextValues[i], 0.0001f))
			{
				indexFound = i;
				break;
			}
		}
		
		if(indexFound < 0)
		{
			return nextValues[0];
		}
		
		// With 5 entries, a match at index 4 gives (4 + 1) % 5 = 0, which wraps back to the start.
		indexFound = (indexFound + 1) % nextValues.Length;
		
		return nextValues[ indexFound ];
	}
	
	public void OnButtonSwitch_Bet02() 
	{
		mSoundSystem.OnButtonClickSound();
		
		// Increment and wrap manually. Index 7 (50000) goes to 8, which fails the bounds test and
		// is reset to 0 (3).
		mBet02_IndexValue++;
	
		if( mBet02_IndexValue >= msBet02Values.Length )
		{
			mBet02_IndexValue = 0;
		}
		
		mSceneSlotGame.GetSelectedSlotGame().mBetTable[ 1 ].mBetValue = msBet02Values[ mBet02_IndexValue ];
	}
	
	/// <summary>
	/// Writes the gold value to player prefs, forces a save so it persists at once, and then pushes
	/// the same value into the scene so its displayed gold matches.
	/// </summary>
	void SetGoldValue(long gold)
	{
		mSoundSystem.OnButtonClickSound();

		PlayerPrefsUtility.SetLong_Gold(gold);
		PlayerPrefs.Save();
		
		mSceneSlotGame.SetGold( gold );
	}

	public void OnButtonAdd_Gold_10k() 
	{
		// The base is the stored prefs value, not the scene's mGold. If the two differ, the stored
		// value wins. For example, stored 1000 plus 10000 sets both to 11000.
		SetGoldValue ( PlayerPrefsUtility.GetLong_Gold() + 10000L );
	}

	public void OnButtonAdd_Gold_50k() 
	{
		SetGoldValue ( PlayerPrefsUtility.GetLong_Gold() + 50000L );
	}

	public void OnButtonAdd_Gold_250k() 
	{
		SetGoldValue ( PlayerPrefsUtility.GetLong_Gold() + 250000L );
	}

	public void OnButtonAdd_Gold_5m() 
	{
		SetGoldValue ( PlayerPrefsUtility.GetLong_Gold() + 5000000L );
	}

	public void OnButtonAdd_Gold_100m() 
	{
		SetGoldValue ( PlayerPrefsUtility.GetLong_Gold() + 100000000L );
	}

	/// <summary>
	/// Steps to the next absolute amount and wraps after the last one: 5000 goes back to 0.
	/// </summary>
	public void OnButtonSwitch_Gold() 
	{
		mSwitchGold_IndexValue++;
		if(mSwitchGold_IndexValue >= msGoldAmount.Length)
		{
			mSwitchGold_IndexValue = 0;
		}

		SetGoldValue( msGoldAmount[mSwitchGold_IndexValue] );
	}
	
	
	/// <summary>
	/// Reads the frequency of the symbol of the given type in the selected slot game, moves it one
	/// step through the values cycle, and writes it back.
	/// </summary>
	private void
	SwitchNextSymbolChance(BE.SymbolType type, float[] values)
	{
		mSoundSystem.OnButtonClickSound();

		var symbol = mSceneSlotGame.GetSelectedSlotGame().GetSymbolFromTableByType( type );
		var newChance = SwitchSymbolChance( symbol.GetFrequency(), values );
		
		symbol.SetFrequency( newChance );
	}

	/// <summary>
	/// Same as SwitchNextSymbolChance, but the symbol is picked by simple-symbol index instead of
	/// by type.
	/// </summary>
	private void
	SwitchNextSymbolSimpleChance(Int32 symbolIndex, float[] values)
	{
		mSoundSystem.OnButtonClickSound();
		
		var symbol = mSceneSlotGame.GetSelectedSlotGame().GetSymbolSimple( symbolIndex );
		var newChance = SwitchSymbolChance( symbol.GetFrequency(), values );
		
		symbol.SetFrequency( newChance );
	}
	

	
	void OnDestroy()
	{
		// Hands the cached instance to Utility for singleton teardown.
		Utility.OnDestroySingleton(this, ref msThis);
	}

	
	void Awake()
	{
		// Registers the singleton before anything else, so GetInstanceNullable can see it from
		// Awake on.
		Utility.OnAwakeSingleton(this, ref msThis);	

		// All menu roots start hidden, which keeps Update from refreshing labels until a root is
		// opened.
		foreach(var go in mDeveloperMenuNGUIRoots)
		{
			go.SetActive(false);
		}

	}

	/// <summary>
	/// Caches every collaborating singleton. The handlers dereference these fields without checks,
	/// so they rely on Start having run.
	/// </summary>
	void Start () 
	{
		mAndroidPaymentManager = AndroidPaymentManager.GetInstance();
		mTaskCtrl = TasksController.GetInstance();
		mSceneSlotGame = BE.SceneSlotGame.GetInstance();
		mSoundSystem = SoundSystem.GetInstance();
		mRewardSystem = RewardSystem.GetInstance();
		mGPSManager = GooglePlayServicesManager.GetInstance();
		mEmailCallBack = EmailCallBack.GetInstance();
		
		mDeviceController = DeviceController.GetInstance();
		mLevelSystem = LevelSystem.GetInstance();		

		mAdMobManager = AdMobManager.GetInstance();
		mAdColonyManager = AdColonyManager.GetInstance();
		mAppLovinManager = AppLovinManager.GetInstance();
		mTapJoyManager = TapJoyManager.GetInstance();
		
		
		mUISGSplash = BE.SlotSplashSystem.GetInstance();

		mBonusGames_SelectorUpgrader = BonusGames_SelectorUpgrader.GetInstance();
		mOffersTimerButtonController = OffersTimerButtonController.GetInstance();
		mBonusCoinsButtonMediation = BonusCoinsMediationManager.GetInstance();

		mNotificationManager = NotificationManager.GetInstance();

		// A single combined assertion covering most references and the two array lengths.
		// mGPSManager, mAndroidPaymentManager, mTaskCtrl, mSceneSlotGame and mUISGSplash are not
		// part of it.
		Utility.Must(
			mDeviceController != null &&
			mOffersTimerButtonController != null &&
			mBonusCoinsButtonMediation != null &&
			mLevelSystem != null &&
			mAdMobManager != null &&
			mAdColonyManager != null &&
			mAppLovinManager != null &&
			mTapJoyManager != null &&
			mNotificationManager != null &&
			mEmailCallBack != null &&
			mBonusGames_SelectorUpgrader != null &&
		    mRewardSystem != null &&
		    mSoundSystem != null &&
		    mStatus_SimpleSymbol_Chances.Length == 10 &&
		    mDeveloperMenuButtons.Length == 3,
		    "No Info"
		    );
		
		
		// mEnableAds becomes 1 here, so the ads label reads "All Enabled" before any button is
		// pressed.
		ResetEnableAds();
		
		ResetButtonUIInput_SetLevelPlaying();


		if( true == mIsGameDebugged )
		{
			Start_In_DEBUG_Mode();
		}
		else
		{
			Start_In_RELEASE_Mode();
		}
	}

	void
	Start_In_RELEASE_Mode()
	{
		// Clears the fake-purchase flags, payment logging, the four forced-win flags and the
		// logging flags, so nothing left over from debug starts in release.
		mIsOpenAllRoomsPurchaseFaked = false;
		mIsFNPurchaseFaked = false;

		mAndroidPaymentManager.mIsLogging = false;

		mUISGSplash.mIsBW_Debugged = false;
		mUISGSplash.mIsMW_Debugged = false;
		mUISGSplash.mIsJP_Debugged = false;
		mUISGSplash.mIsMJP_Debugged = false;

		mDeviceController.mIsGameStatisticsLogged = false;
		mDeviceController.mIsTimeParamsLogged = false;
		mEmailCallBack.mIsLogging = false;
		mTapJoyManager.mIsLogging = false;
		
		if(null != mGPSManager)
		{
			mGPSManager.mIsLogging = false;
		}

		// The second check holds only when all three bonus-game debug flags are false. TH must be
		// false, PW equals TH, and FN equals PW.
		Utility.Must( false == mNotificationManager.mDebug_AllNotifications, "DeveloperMenu::PostInitialize_In_RELEASE_Mode: #1" );
		Utility.Must(	mBonusGames_SelectorUpgrader.mFruitNinja_IsDebugged == mBonusGames_SelectorUpgrader.mPrizeWheel_IsDebugged &&
		            	mBonusGames_SelectorUpgrader.mTreasureHunt_IsDebugged == false &&
		            	mBonusGames_SelectorUpgrader.mPrizeWheel_IsDebugged == mBonusGames_SelectorUpgrader.mTreasureHunt_IsDebugged, "DeveloperMenu::PostInitialize_In_RELEASE_Mode: #2" );
        
		// posNow is -3 * 1,000,000 = -3,000,000. Every hidden debug button is placed at (-3e6,
		// -3e6, -3e6) as well as deactivated.
		var posNow = -3.0f;
		posNow *= ( 1000.0f * 1000.0f );
		
		foreach(var b in mDeveloperMenuButtons)
		{
            b.transform.position = posNow * Vector3.one;
			b.gameObject.SetActive(false);
		}

		foreach(var b in mDebugPlayX2Game_Buttons)
		{
			b.transform.position = posNow * Vector3.one;
            b.gameObject.SetActive(false);
		}

		// Repeats the hiding done in Awake, in case a root was activated between Awake and Start.
		foreach(var go in mDeveloperMenuNGUIRoots)
		{
			go.SetActive(false);
		}

		mSetTesingLinesNoWin.gameObject.SetActive(false);
        mSetTesingLinesNoWin.transform.position = posNow * Vector3.one;
	}
	
	/// <summary>
	/// Opens the double-up game with argument 0. Presses during a free spin or while the reels are
	/// spinning are ignored.
	/// </summary>
	public void OnButton_DebugX2Game() 
	{
		mSoundSystem.OnButtonClickSound();
		
		var slotGame = mSceneSlotGame.GetSelectedSlotGame();		

		if( slotGame.IsInFreeSpin() )
		{
			return;
		}
		
		if( slotGame.IsSpining() )
		{
			return;
		}

		mSceneSlotGame.ActivatePlayDoubleButton( 0 );
	}
	
	/// <summary>
	/// Same guards as OnButton_DebugX2Game, but passes 100 to ActivatePlayDoubleButton.
	/// </summary>
	public void OnButton_DebugX2Game_100Gold() 
	{
		mSoundSystem.OnButtonClickSound();

		var slotGame = mSceneSlotGame.GetSelectedSlotGame();
		
		if( slotGame.IsInFreeSpin() )
		{
			return;
		}
		
		if( slotGame.IsSpining() )
		{
			return;
		}
		
		mSceneSlotGame.ActivatePlayDoubleButton( 100 );
	}



	private
	void
	Start_In_DEBUG_Mode()
	{
		// Shows all debug buttons and turns on time-parameter, email and payment logging. Other
		// flags keep their inspector values.
		foreach(var b in mDeveloperMenuButtons)
		{
			b.gameObject.SetActive(true);
		}
		
		foreach(var b in mDebugPlayX2Game_Buttons)
		{
			b.gameObject.SetActive(true);
		}
		
		mSetTesingLinesNoWin.gameObject.SetActive(true);
		
		mDeviceController.mIsTimeParamsLogged = true;
		mEmailCallBack.mIsLogging = true;

		mAndroidPaymentManager.mIsLogging = true;
	}
	

	
	/// <summary>
	/// Marks the global ads state as 1, "All Enabled". The per-network switches call this after
	/// changing one network, so the next press of the all-ads switch goes 1, 2, wraps to 0 and
	/// disables every network.
	/// </summary>
	private void
	ResetEnableAds()
	{
		mEnableAds = ( 1 );
	}
	
	
	private void
	ResetButtonUIInput_SetLevelPlaying()
	{
		// Clears both the placeholder and the typed text.
		mInput_LevelIndexer.defaultText = string.Empty;
		mInput_LevelIndexer.text = string.Empty;
	}



	public void OnButtonSwitch_DevCtrl_LogGameStats()
	{
		mSoundSystem.OnButtonClickSound();
		
		// Flips game-statistics logging. OnButton_HideUnhide_DeveloperButtonsInSlots forces the
		// same flag to false.
		mDeviceController.mIsGameStatisticsLogged = ! mDeviceController.mIsGameStatisticsLogged;
	}
	

	public void OnButton_DevCtrl_ResetGameStats()
	{
		mSoundSystem.OnButtonClickSound();
		
		mDeviceController.ResetGameStatistics();
	}


	/// <summary>
	/// Reads a level number from the input field and passes it to the level system. The field is
	/// cleared first.
	/// </summary>
	public void OnButton_SetLevelPlaying_AlmostReached()
	{
		mSoundSystem.OnButtonClickSound();
		
		var level = 1;
		
		try
		{
			// On text that is empty or not a number, TryParse sets level to 0, and 0 is what gets
			// passed on.
			Int32.TryParse(mInput_LevelIndexer.text, out level);
		}
		catch(System.Exception)
		{
			ResetButtonUIInput_SetLevelPlaying();
			return;
		}
		
		ResetButtonUIInput_SetLevelPlaying();
		
		mLevelSystem.SetCurrentLevelPlayingAndCorrespondingAchievments(level, -2);
	}
	
	
	
	/// <summary>
	/// Flips the debug-all-notifications flag and calls ProcessNotifications at once so the change
	/// takes effect on this press.
	/// </summary>
	public void OnButtonSwitch_DebugAllNotifications()
	{
		mSoundSystem.OnButtonClickSound();
		
		mNotificationManager.mDebug_AllNotifications = !mNotificationManager.mDebug_AllNotifications;
		mNotificationManager.ProcessNotifications();
	}
	
	
	public void OnButtonSwitch_DisableEnableAllAds()
	{
		mSoundSystem.OnButtonClickSound();
		
		//0,1,-1
		mEnableAds = mEnableAds + 1;
		
		if(mEnableAds > 1)
		{
			mEnableAds = 0;
		}
		
		// The same boolean is written to all four ad managers, which overrides any single-network
		// toggle.
		var enabledAds = (mEnableAds >= 1);
		
		mAdMobManager.mEnabledAds = enabledAds;
		mAppLovinManager.mEnabledAds = enabledAds;
		mAdColonyManager.mEnabledAds = enabledAds;
		mTapJoyManager.mEnabledAds = enabledAds;
	}
	
	/// <summary>
	/// Sets the checked level index to 1 in the scene, then has the level system reset progress and
	/// the playing level.
	/// </summary>
	public void OnButton_ResetPlayingLevels()
	{
		mSoundSystem.OnButtonClickSound();
		
		mSceneSlotGame.SetCheckedLevelIndex( 1 );
		mLevelSystem.ResetProgressAndPlayingLevel();
	}
	
	public void OnButton_RemoveAllPlayerPrefsKeys()
	{
		mSoundSystem.OnButtonClickSound();
		
		// Removes every player-prefs key, including the stored gold that the gold buttons read.
		PlayerPrefs.DeleteAll();
	}
	
	public void OnButton_RemoveHourlyDailyBonusDates()
	{
		mSoundSystem.OnButtonClickSound();
		
		// Deletes only the stored reward dates of the daily and hourly bonuses.
		PlayerPrefsUtility.KillDailyBonus_RewardedDate();
		PlayerPrefsUtility.KillHourlyBonus_RewardedDate();
	}
	
	/// <summary>
	/// Cycles the offer-timer parameters through six fixed rows. Stored offer keys are removed
	/// first, then the selected row is copied into the controller's four fields.
	/// </summary>
	public void OnButtonSwitch_OfferTimerParams()
	{
		var data = new dg<int, int, int, int>[] {
			new dg<int, int, int, int>(  1,   30,    10,  2 ),
			new dg<int, int, int, int>(  1,  120,    10,  5 ),
			new dg<int, int, int, int>(  1,   15,    30,  5 ),
			new dg<int, int, int, int>(  3,   15,    30,  5 ),
			new dg<int, int, int, int>(  3,  120,   120, 30 ),
			new dg<int, int, int, int>( 30, 3600, 86400, 300 )
		};
		
		mSoundSystem.OnButtonClickSound();
		
		mOffersTimerButtonController.RemoveAllUsedPlayerPrefKeys_DEBUG();
		
		
		// From -1 the first press gives row 0. After row 5, (5 + 1) % 6 = 0 wraps back. The clamp
		// keeps the index non-negative before the modulo.
		mOffersTimerButtonController_IndexValues = 
			Mathf.Clamp(mOffersTimerButtonController_IndexValues + 1, 0, 100500) % data.Length;
		
		
		mOffersTimerButtonController.mMinimalSpinCountBeforeOffersStarts 	= data[ mOffersTimerButtonController_IndexValues ].spins;
		mOffersTimerButtonController.mOffersTimeGate_Seconds 				= data[ mOffersTimerButtonController_IndexValues ].d1;
		mOffersTimerButtonController.mOffersPermissionDelay_Seconds 		= data[ mOffersTimerButtonController_IndexValues ].d2;
		mOffersTimerButtonController.mAttentionAnimationDelay				= data[ mOffersTimerButtonController_IndexValues ].attentionAnimDelay;
	}
	
	/// <summary>
	/// Cycles seven fixed rows into ChangeBonusSymbolParams of the selected slot game's probability
	/// controller. The rows differ only in their two range values.
	/// </summary>
	public void OnButtonSwitch_BonusSymbolChance_SlotGameProbabilityCtrl()
	{
		var data = new dh<int, int, int, int, FloatRange, IntRange>[] {
			new dh<int, int, int, int, FloatRange, IntRange>( 4, 13, 19, 23, new FloatRange(  5.0f, 10.0f ), new IntRange(  2,  3 ) ),
			new dh<int, int, int, int, FloatRange, IntRange>( 4, 13, 19, 23, new FloatRange( 30.0f, 40.0f ), new IntRange( 15, 20 ) ),
			new dh<int, int, int, int, FloatRange, IntRange>( 4, 13, 19, 23, new FloatRange( 30.0f, 40.0f ), new IntRange( 15, 30 ) ),
			new dh<int, int, int, int, FloatRange, IntRange>( 4, 13, 19, 23, new FloatRange( 35.0f, 50.0f ), new IntRange( 20, 35 ) ),
			new dh<int, int, int, int, FloatRange, IntRange>( 4, 13, 19, 23, new FloatRange( 35.0f, 50.0f ), new IntRange( 20, 40 ) ),
			new dh<int, int, int, int, FloatRange, IntRange>( 4, 13, 19, 23, new FloatRange( 35.0f, 50.0f ), new IntRange( 20, 40 ) ),
			new dh<int, int, int, int, FloatRange, IntRange>( 4, 13, 19, 23, new FloatRange( 45.0f, 75.0f ), new IntRange( 15, 30 ) )
		};
		

		mSoundSystem.OnButtonClickSound();
		
		
		// Same clamp-and-modulo stepping as the offer-timer table: -1 goes to 0, and 6 goes to (6
		// + 1) % 7 = 0.
		mSlotGameProbabilityController_BonusGames_IndexValue = 
			Mathf.Clamp(mSlotGameProbabilityController_BonusGames_IndexValue + 1, 0, 100500) % data.Length;
		
		
		
		GetSelectedSlotGame().mSlotGameProbabilityController.ChangeBonusSymbolParams( 
			data[ mSlotGameProbabilityController_BonusGames_IndexValue ].cNo, 
			data[ mSlotGameProbabilityController_BonusGames_IndexValue ].cYes_1_2,
			data[ mSlotGameProbabilityController_BonusGames_IndexValue ].cYes_3_5,
			data[ mSlotGameProbabilityController_BonusGames_IndexValue ].cYes_6,
			data[ mSlotGameProbabilityController_BonusGames_IndexValue ].time,
			data[ mSlotGameProbabilityController_BonusGames_IndexValue ].spins );
	}

	/// <summary>
	/// Cycles six fixed rows into ChangeScatterSymbolParams, with its own index so the bonus and
	/// scatter cycles advance independently.
	/// </summary>
	public void OnButtonSwitch_ScatterSymbolChance_SlotGameProbabilityCtrl()
	{
		var data = new di<int, int, int, int, int, FloatRange, IntRange>[] {
			new di<int, int, int, int, int, FloatRange, IntRange>( 4,  6, 13, 16, 22, new FloatRange(  5.0f, 10.0f ), new IntRange(  2,  3 ) ),
			new di<int, int, int, int, int, FloatRange, IntRange>( 4,  6, 13, 16, 22, new FloatRange( 20.0f, 30.0f ), new IntRange( 15, 20 ) ),
			new di<int, int, int, int, int, FloatRange, IntRange>( 4,  6, 13, 16, 22, new FloatRange( 20.0f, 30.0f ), new IntRange( 15, 30 ) ),
			new di<int, int, int, int, int, FloatRange, IntRange>( 4,  6, 13, 16, 22, new FloatRange( 30.0f, 40.0f ), new IntRange( 20, 35 ) ),
			new di<int, int, int, int, int, FloatRange, IntRange>( 4,  6, 13, 16, 22, new FloatRange( 40.0f, 60.0f ), new IntRange( 25, 40 ) ),
			new di<int, int, int, int, int, FloatRange, IntRange>( 4,  6, 13, 16, 22, new FloatRange( 50.0f, 80.0f ), new IntRange( 25, 50 ) )
		};

		
		mSoundSystem.OnButtonClickSound();	
			
			
		mSlotGameProbabilityController_FreeSpins_IndexValue = 
			Mathf.Clamp(mSlotGameProbabilityController_FreeSpins_IndexValue + 1, 0, 100500) % data.Length;
		
		
		
		GetSelectedSlotGame().mSlotGameProbabilityController.ChangeScatterSymbolParams( 
			data[ mSlotGameProbabilityController_FreeSpins_IndexValue ].cNo,
			data[ mSlotGameProbabilityController_FreeSpins_IndexValue ].cIn,
			data[ mSlotGameProbabilityController_FreeSpins_IndexValue ].cYes_1_2,
			data[ mSlotGameProbabilityController_FreeSpins_IndexValue ].cYes_3_5,
			data[ mSlotGameProbabilityController_FreeSpins_IndexValue ].cYes_6,
			data[ mSlotGameProbabilityController_FreeSpins_IndexValue ].time,
			data[ mSlotGameProbabilityController_FreeSpins_IndexValue ].spins );		
	}

	public void OnButtonSwitch_LogDeviceController()
	{
		mSoundSystem.OnButtonClickSound();
		
		mDeviceController.mIsTimeParamsLogged = ! mDeviceController.mIsTimeParamsLogged;
	}
	
	public void OnButtonSwitch_LogEmailUs()
	{
		mSoundSystem.OnButtonClickSound();
		
		mEmailCallBack.mIsLogging = ! mEmailCallBack.mIsLogging;
	}

	public void OnButtonSwitch_LogGPSManager()
	{
		mSoundSystem.OnButtonClickSound();

		if(null == mGPSManager)
		{
			return;
		}
		
		// This runs only when the manager exists; the click sound plays either way.
		mGPSManager.mIsLogging = !mGPSManager.mIsLogging;
	}

	public void OnButtonSwitch_DeviceController_LimitFPS()
	{
		mSoundSystem.OnButtonClickSound();
		
		// Flips the device controller's frame-rate limits. UpdateDeviceController_NGUI shows this
		// as "No Limits!" or "LIMITED!".
		mDeviceController.mDisableAllFPSLimitations = !mDeviceController.mDisableAllFPSLimitations;
	}

	public void OnButtonSwitch_AdMob_Ads()
	{
		mSoundSystem.OnButtonClickSound();
		
		// Toggles one network only, then resets the global ads state to 1 even though the networks
		// may now disagree.
		mAdMobManager.mEnabledAds = ! mAdMobManager.mEnabledAds;
		ResetEnableAds();
	}
	
	public void OnButtonSwitch_AdColony_Ads()
	{
		mSoundSystem.OnButtonClickSound();
		
		mAdColonyManager.mEnabledAds = ! mAdColonyManager.mEnabledAds;
		ResetEnableAds();
	}
	
	public void OnButtonSwitch_AppLovin_Ads()
	{
		mSoundSystem.OnButtonClickSound();
		
		mAppLovinManager.mEnabledAds = ! mAppLovinManager.mEnabledAds;
		ResetEnableAds();
	}

	public void OnButtonSwitch_TapJoy_Ads()
	{
		mSoundSystem.OnButtonClickSound();
		
		mTapJoyManager.mEnabledAds = ! mTapJoyManager.mEnabledAds;
		ResetEnableAds();
	}


	BE.SlotGame 
	GetSelectedSlotGame()
	{
		return mSceneSlotGame.GetSelectedSlotGame();
	}
	
	public void OnButtonSwitch_SlotGameProbabilityCtrl_Suspend()
	{
		mSoundSystem.OnButtonClickSound();
		
		// Flips the suspension of the selected slot game's probability controller.
		GetSelectedSlotGame().mSlotGameProbabilityController.mServiceIsSuspended = 
			! GetSelectedSlotGame().mSlotGameProbabilityController.mServiceIsSuspended;
	}
	
	public void OnButtonSwitch_LogTapJoyManager()
	{
		mSoundSystem.OnButtonClickSound();
		
		mTapJoyManager.mIsLogging = !mTapJoyManager.mIsLogging;
	}


	public void OnButton_EnableWildChanceController()
	{
		mSoundSystem.OnButtonClickSound();
		
		// Only ever un-suspends. The wild switch and the test-lines button are what suspend it.
		GetSelectedSlotGame().mWildChanceController.mIsServiceSuspended = false;
	}

	public void OnButtonSwitch_SymbolBonusGreenBug()
	{
		// After stepping the bonus frequency, the probability controller is suspended, matching
		// the order used in OnButton_TestLinesNoWins.
		SwitchNextSymbolChance( BE.SymbolType.Bonus, msChanceSymbolBonusArray );
		GetSelectedSlotGame().mSlotGameProbabilityController.mServiceIsSuspended = true;
	}

	public void OnButtonSwitch_SymbolWild()
	{
		// After stepping the wild frequency, the wild chance controller is suspended.
		SwitchNextSymbolChance( BE.SymbolType.Wild, msChanceSymbolWildArray );
		GetSelectedSlotGame().mWildChanceController.mIsServiceSuspended = true;
	}

	public void OnButtonSwitch_SymbolWildX2()
	{
		// Wild2X changes leave both controllers as they are.
		SwitchNextSymbolChance( BE.SymbolType.Wild2X, msChanceSymbolWildX2Array );
	}

	public void OnButtonSwitch_SymbolScatter()
	{
		// Scatter changes suspend the probability controller, like bonus changes.
		SwitchNextSymbolChance( BE.SymbolType.Scatter, msChanceSymbolScatterArray );
		GetSelectedSlotGame().mSlotGameProbabilityController.mServiceIsSuspended = true;
	}

	public void OnButtonSwitch_SymbolSimple_01()
	{
		// Buttons 01 to 10 map to simple-symbol indices 0 to 9.
		SwitchNextSymbolSimpleChance( 0, msChanceSymbol_Simple );
	}

	public void OnButtonSwitch_SymbolSimple_02()
	{
		SwitchNextSymbolSimpleChance( 1, msChanceSymbol_Simple );
	}

	public void OnButtonSwitch_SymbolSimple_03()
	{
		SwitchNextSymbolSimpleChance( 2, msChanceSymbol_Simple );
	}

	public void OnButtonSwitch_SymbolSimple_04()
	{
		SwitchNextSymbolSimpleChance( 3, msChanceSymbol_Simple );
	}

	public void OnButtonSwitch_SymbolSimple_05()
	{
		SwitchNextSymbolSimpleChance( 4, msChanceSymbol_Simple );
		
	}

	public void OnButtonSwitch_SymbolSimple_06()
	{
		SwitchNextSymbolSimpleChance( 5, msChanceSymbol_Simple );
	}

	public void OnButtonSwitch_SymbolSimple_07()
	{
		SwitchNextSymbolSimpleChance( 6, msChanceSymbol_Simple );
	}

	public void OnButtonSwitch_SymbolSimple_08()
	{
		SwitchNextSymbolSimpleChance( 7, msChanceSymbol_Simple );
	}

	public void OnButtonSwitch_SymbolSimple_09()
	{
		SwitchNextSymbolSimpleChance( 8, msChanceSymbol_Simple );
	}

	public void OnButtonSwitch_SymbolSimple_10()
	{
		SwitchNextSymbolSimpleChance( 9, msChanceSymbol_Simple );
	}



	/// <summary>
	/// Selects which target frame-rate field of the device controller OnButtomSwitch_TargetFPS
	/// steps.
	/// </summary>
	public enum FPSCtrlType
	{
		  Idle
		, BonusGames
		, WinPoupsX2Button
		, Spining
		, DHBonus
	}

	/// <summary>
	/// Increases a target frame rate by a step that depends on its size: +5 below 45, +10 below 80,
	/// otherwise +25. Above max or below min the value resets to min. Starting at 30 with the
	/// defaults, it goes 35, 40, 45, 55, 65, 75, 85, 110, 135, 160, 185, 210, which exceeds 200 and
	/// resets to 25.
	/// </summary>
	private
	static
	void
    SwitchFPS(ref int value, int min = 25, int max = 200)
    {
        if(value < 45)
        {
            value += 5;
        }
        else
        if(value < 40)
        {
                value += 5;
        }
        else if(value < 80)
        {
            value += 10;
        }
        else
        {
            value += 25;
        }


        if(value > max)
        {
                value = min;
        }
        else
                if(value < min)
        {
                value = min;
        }
    }


    private
    void
    OnButtomSwitch_TargetFPS(FPSCtrlType type)
    {
        // Each case steps one device-controller field in place through ref, using the default
        // bounds 25 and 200.
        mSoundSystem.OnButtonClickSound();
        
        switch(type)
        {
            case FPSCtrlType.Idle:
                SwitchFPS(ref mDeviceController.mIdle_TargetFPS);
                break;
            case FPSCtrlType.BonusGames:
                SwitchFPS(ref mDeviceController.mBonusGames_TreasureHunt_or_SpinWheel_TargetFPS);
                break;
            case FPSCtrlType.WinPoupsX2Button:
                SwitchFPS(ref mDeviceController.mWinPopups_X2Button_TargetFPS);
                break;
            case FPSCtrlType.Spining:
                SwitchFPS(ref mDeviceController.mSpining_TargetFPS);
                break;
            case FPSCtrlType.DHBonus:
                SwitchFPS(ref mDeviceController.mDailyHourlyBonus_TargetFPS);
                break;
        }
    }

    public void
	OnButtomSwitch_TargetFPS_DailyHoulyBonus()
	{
	        OnButtomSwitch_TargetFPS(FPSCtrlType.DHBonus);
	}

	public void
	OnButtomSwitch_TargetFPS_Idle()
	{
	        OnButtomSwitch_TargetFPS(FPSCtrlType.Idle);
	}
	
	public void
	OnButtomSwitch_TargetFPS_BonusGames()
	{
	        OnButtomSwitch_TargetFPS(FPSCtrlType.BonusGames);
	}

	public void
	OnButtomSwitch_TargetFPS_Wins()
	{
	        OnButtomSwitch_TargetFPS(FPSCtrlType.WinPoupsX2Button);
	}

	public void
	OnButtomSwitch_TargetFPS_Spining()
	{
	        OnButtomSwitch_TargetFPS(FPSCtrlType.Spining);
	}
	

	/// <summary>
	/// Writes "Log ON" or "Log OFF" into the label.
	/// </summary>
	private static void LogginOnOffMsg(UILabel label, bool value)
	{
		label.text = value ? "Log ON" : "Log OFF";
	}

	public void OnButtonSwitch_TimeScale_Plus1()
	{
	        // The index may go out of range here; Switch_TimeScale wraps it before use.
	        mTimeScale_IndexValue++;
	        Switch_TimeScale();
	}

	public void OnButtonSwitch_TimeScale_Minus1()
	{
	        mTimeScale_IndexValue--;
	        Switch_TimeScale();
	}

	/// <summary>
	/// Wraps the index and applies it to Unity's global time scale. Going below 0 lands on the last
	/// entry (25.0), and going past the end lands on entry 0 (1.0).
	/// </summary>
	public
	void
	Switch_TimeScale ()
	{
		mSoundSystem.OnButtonClickSound();
		
		if(mTimeScale_IndexValue >= msTimeScale.Length)
		{
			mTimeScale_IndexValue = 0;
		}
		
		if(mTimeScale_IndexValue < 0)
		{
			mTimeScale_IndexValue = msTimeScale.Length - 1;
		}
		
		UnityEngine.Time.timeScale = msTimeScale[ mTimeScale_IndexValue ];
	}


	

	/// <summary>
	/// Mirrors the current frequencies of the four typed symbols and the ten simple symbols into
	/// labels. It returns without changes when no slot game is selected.
	/// </summary>
	void
	UpdateSymbolChancesNGUI()
	{
		var slotGame = mSceneSlotGame.GetSelectedSlotGame();

		if(slotGame == null)
		{
			return;
		}

		mStatus_BonusImage_Chance.text 			= "" + slotGame.GetSymbolFromTableByType( BE.SymbolType.Bonus ).GetFrequency();
		mStatus_WildImage_Chance.text 			= "" + slotGame.GetSymbolFromTableByType( BE.SymbolType.Wild ).GetFrequency();
		mStatus_WildX2Image_Chance.text 		= "" + slotGame.GetSymbolFromTableByType( BE.SymbolType.Wild2X ).GetFrequency();
		mStatus_ScatterImage_Chance.text 		= "" + slotGame.GetSymbolFromTableByType( BE.SymbolType.Scatter ).GetFrequency();
		
		for(var i = 0; i < mStatus_SimpleSymbol_Chances.Length; ++i)
		{
			var symbol = slotGame.GetSymbolSimple( i );
			mStatus_SimpleSymbol_Chances[ i ].text = "" + symbol.GetFrequency();
		}		
	}

	void
	UpdateDeviceController_NGUI()
	{
		// Shows the time-parameter logging flag, the five target frame rates and the limit state
		// of the device controller.
		LogginOnOffMsg(mStatus_DeviceController_IsLogging, mDeviceController.mIsTimeParamsLogged);
		
		mStatus_FPS_Idle.text						= "FPS=" + mDeviceController.mIdle_TargetFPS.ToString();
		mStatus_FPS_BonusGames.text					= "FPS=" + mDeviceController.mBonusGames_TreasureHunt_or_SpinWheel_TargetFPS.ToString();
		mStatus_FPS_WinPopUps_X2Button.text			= "FPS=" + mDeviceController.mWinPopups_X2Button_TargetFPS.ToString();
		mStatus_FPS_Spining.text					= "FPS=" + mDeviceController.mSpining_TargetFPS.ToString();
		mStatus_FPS_DailyHourlyBonus.text			= "FPS=" + mDeviceController.mDailyHourlyBonus_TargetFPS.ToString();
		
		mStatus_DisableFPSLimitations.text			= (mDeviceController.mDisableAllFPSLimitations 
		                                               ? "No Limits!" 
		                                               : "LIMITED!");
	}

	void
	UpdateBonusGames_NGUI()
	{
		// Labels the three bonus-game debug flags, highlighting the active ones.
		mStatus_FruitNinjaDebug.text  = mBonusGames_SelectorUpgrader.mFruitNinja_IsDebugged 	? 	"Only FN" : "Any Game";
		mStatus_TreasureHuntDebug.text= mBonusGames_SelectorUpgrader.mTreasureHunt_IsDebugged	? 	"Only TH" : "Any Game";
		mStatus_PrizeWheelDebug.text =  mBonusGames_SelectorUpgrader.mPrizeWheel_IsDebugged		? 	"Only PW" : "Any Game";
		
		mStatus_FruitNinjaDebug.color = 	mBonusGames_SelectorUpgrader.mFruitNinja_IsDebugged 	? 	new Color(0.0f, 0.70f, 1.0f, 1.0f) : Color.grey;
		mStatus_TreasureHuntDebug.color= 	mBonusGames_SelectorUpgrader.mTreasureHunt_IsDebugged	? 	new Color(0.0f, 0.70f, 1.0f, 1.0f) : Color.grey;
		mStatus_PrizeWheelDebug.color = 	mBonusGames_SelectorUpgrader.mPrizeWheel_IsDebugged		? 	new Color(0.0f, 0.70f, 1.0f, 1.0f) : Color.grey;
		
		
		// While any bonus-game debug flag is on, the bonus frequency is forced to 100 on every
		// refresh. Manual changes to the bonus frequency are overwritten as long as a menu stays
		// open.
		if( 	mBonusGames_SelectorUpgrader.mFruitNinja_IsDebugged 	||
		   		mBonusGames_SelectorUpgrader.mTreasureHunt_IsDebugged	||
		    	mBonusGames_SelectorUpgrader.mPrizeWheel_IsDebugged
			)
		{
			SetBonusSymbol_100Chance();
			mStatus_BonusSymbolWarning.enabled = true;
		}
		else
		{
			mStatus_BonusSymbolWarning.enabled = false;
		}
	}


	void
	UpdateOffersTimerButtonController_NGUI()
	{
		var text = string.Empty;
		
		// The label shows whether a table row has been applied, then lists the controller's four
		// current values.
		if(mOffersTimerButtonController_IndexValues < 0)
		{
			text += "ORIGINAL Values";
		}
		else
		{
			text += "Values CHANGED";
		}
		text += "\nSpins: " + mOffersTimerButtonController.mMinimalSpinCountBeforeOffersStarts;
		text += "\nAnimDelay: " + mOffersTimerButtonController.mAttentionAnimationDelay;
		text += "\nTimeGate: " + mOffersTimerButtonController.mOffersTimeGate_Seconds;
		text += "\nTimeForbidden: " + mOffersTimerButtonController.mOffersPermissionDelay_Seconds;
		
		mStatus_OfferTimerController.text = text;		
	}




	void
	UpdateWINs_NGUI()
	{
		
		
		var slotGame = mSceneSlotGame.GetSelectedSlotGame();
		
		
		// Shows the four forced-win flags and the disable-wins flag, green for on and red for off.
		// The disable-wins flag uses the reverse colours.
		mStatus_WINs_BigWin_Debug.text 		= mUISGSplash.mIsBW_Debugged ? "ON" : "OFF";
		mStatus_WINs_MegaWin_Debug.text 	= mUISGSplash.mIsMW_Debugged ? "ON" : "OFF";
		mStatus_WINs_Jakcpot_Debug.text 	= mUISGSplash.mIsJP_Debugged ? "ON" : "OFF";
		mStatus_WINs_MegaJackpot_Debug.text = mUISGSplash.mIsMJP_Debugged ? "ON" : "OFF";
		mStatus_WINs_DisableAllWins.text 	= slotGame.mDisableAllWINs ? "Disabled" : "Enabled";
		
		mStatus_WINs_BigWin_Debug.color		= mUISGSplash.mIsBW_Debugged ? Color.green : Color.red;
		mStatus_WINs_MegaWin_Debug.color	= mUISGSplash.mIsMW_Debugged ? Color.green : Color.red;
		mStatus_WINs_Jakcpot_Debug.color	= mUISGSplash.mIsJP_Debugged ? Color.green : Color.red;
		mStatus_WINs_MegaJackpot_Debug.color= mUISGSplash.mIsMJP_Debugged ? Color.green : Color.red;
		mStatus_WINs_DisableAllWins.color	= slotGame.mDisableAllWINs ? Color.red : Color.green;
		
	}

	void
	Update() 
	{
		// No label work is done while every menu root is closed.
		if(false == IsAnyDevMenuActiveNow() )
		{
			return;
		}



		// These three labels depend only on this class and the task controller, so they update
		// before the slot-game check.
		mStatus_TaskCtrlDbg.text = mTaskCtrl.mIsDebugged ? "Dbg" : "NO Dbg";
		mStatus_TaskCtrlDbg.color = mTaskCtrl.mIsDebugged ? Color.red : Color.green;
		
		mStatus_FNSimulation.text = mIsFNPurchaseFaked ? "Faked-IAP" : "True-IAP";
		mStatus_FNSimulation.color = mIsFNPurchaseFaked ? Color.red : Color.green;
		
		mStatus_PuchaseOpennAllRoomsSimulation.text = mIsOpenAllRoomsPurchaseFaked ? "Faked-IAP" : "True-IAP";
		mStatus_PuchaseOpennAllRoomsSimulation.color = mIsOpenAllRoomsPurchaseFaked ? Color.red : Color.green;
		
		
		// Everything below reads the selected slot game and is skipped when none is selected.
		if(null == mSceneSlotGame.GetSelectedSlotGame()) 
		{
			return;
		}

		UpdateSymbolChancesNGUI();
		UpdateSlotGameProbCtrl_NGUI();
		UpdateAds_NGUI();
		UpdateDeviceController_NGUI();
		UpdateOffersTimerButtonController_NGUI();
		
		
		
		LogginOnOffMsg(mStatus_EmailUsLogging, mEmailCallBack.mIsLogging);
		
		if(null != mGPSManager)
		{
			LogginOnOffMsg(mStatus_GPSManager_IsLogging, mGPSManager.mIsLogging);
		}

		UpdateBonusGames_NGUI();
					
		LogginOnOffMsg(mStatus_TapJoyManager_IsLogging, mTapJoyManager.mIsLogging);
		
		mStatus_DebugAllNotifications.text = mNotificationManager.mDebug_AllNotifications ? "ON" : "OFF";
		
		mStatus_DebugGoldAmount.text = mSceneSlotGame.mGold + " $";
		// Shows the second bet-table entry, which OnButtonSwitch_Bet02 writes.
		mStatus_SwitchBet02.text = mSceneSlotGame.GetSelectedSlotGame().mBetTable[ 1 ].mBetValue.ToString() + "\nvalues: 3..50K";

		mStatus_TimeScaleCurrent.text = "Curr: "+ string.Format("{0:D4}", Time.timeScale.ToString() );
		// The upper bound shown is the max level id minus one.
		mStatus_SetLevePlayingInfoText.text = "Set\nLevel\n\n1.." + (LevelSystem.GetMaxLevelId_SAFE() - 1);

		UpdateWINs_NGUI();
		
		mStatus_WildChanceController.text 	= GetSelectedSlotGame().mWildChanceController.mIsServiceSuspended ? "OFF" : "ON";
		mStatus_WildChanceController.color 	= GetSelectedSlotGame().mWildChanceController.mIsServiceSuspended ? Color.red : Color.green;
	}
	
	void
	UpdateSlotGameProbCtrl_NGUI() 
	{
		// Builds two multi-line summaries, for bonus games and for free spins, each headed by
		// whether its table cycle has been used. It then shows whether the controller is
		// suspended.
		var ctrl = GetSelectedSlotGame().mSlotGameProbabilityController;

		if(ctrl != null)
		{
			var text = string.Empty;

			if(mSlotGameProbabilityController_BonusGames_IndexValue < 0)
			{
				text += "ORIGINAL Values";
			}
			else
			{
				text += "Values CHANGED";
			}


			text += "\nNo:      " + ctrl.mNoBonusGame_SymbolBonusChance;
			text += "\nYes1.2:   " + ctrl.mBonusGame_SymbolBonusChance_1_2;
			text += "\nYes3.5:   " + ctrl.mBonusGame_SymbolBonusChance_3_5;
			text += "\nYes6.+inf:  " + ctrl.mBonusGame_SymbolBonusChance_6_inf;
			text += "\nTime:   " + ctrl.mNextBonusGame_TimeRange;
			text += "\nSpins:   " + ctrl.mNextBonusGame_SpinsRange;
			
			mStatus_SlotGameProbabilityController_BonusGames.text = text;

			
			text = string.Empty;
			
			if(mSlotGameProbabilityController_FreeSpins_IndexValue < 0)
			{
				text += "ORIGINAL Values";
			}
			else
			{
				text += "Values CHANGED";
			}

			text += "\nNo:      " + ctrl.mNoFreeSpin_SymbolScatterChance;
			text += "\nIn:      " + ctrl.mInFreeSpin_SymbolScatterChance;
			text += "\nYes1.2:   " + ctrl.mFreeSpin_SymbolScatterChance_1_2;
			text += "\nYes3.5:   " + ctrl.mFreeSpin_SymbolScatterChance_3_5;
			text += "\nYes6.+inf:  " + ctrl.mFreeSpin_SymbolScatterChance_6_inf;
			text += "\nTime:   " + ctrl.mNextFreeSpin_TimeRange;
			text += "\nSpins:   " + ctrl.mNextFreeSpin_SpinsRange;
			
			mStatus_SlotGameProbabilityController_FreeSpins.text = text;
		}
		
		mStatus_SlotGameProbabilityController_Suspended.text = ctrl.mServiceIsSuspended ? "Suspended" : "WORKS";
		mStatus_SlotGameProbabilityController_Suspended.color = ctrl.mServiceIsSuspended ? Color.red : Color.green;
	}
	
		

	/// <summary>
	/// Shows the global ads state and then each network's flag, skipping any label that is not
	/// assigned.
	/// </summary>
	void
	UpdateAds_NGUI()
	{
		if( mEnableAds < 0 )
		{
			mStatus_EnableDisableAllAds.text = "Original params";
		}
		else
		{
			mStatus_EnableDisableAllAds.text = mEnableAds == 1 ? "All Enabled" : "All Disabled";
		}

		
		if(null != mStatus_EnableAds_AdMob)
		{
			mStatus_EnableAds_AdMob.text = mAdMobManager.mEnabledAds ? "ON" : "OFF";
		}
		
		if(null != mStatus_EnableAds_AdColony)
		{
			mStatus_EnableAds_AdColony.text = mAdColonyManager.mEnabledAds ? "ON" : "OFF";
		}
		
		if(null != mStatus_EnableAds_AppLovin)
		{
			mStatus_EnableAds_AppLovin.text = mAppLovinManager.mEnabledAds ? "ON" : "OFF";
		}
		
		if(null != mStatus_EnableAds_TapJoy)
		{
			mStatus_EnableAds_TapJoy.text = mTapJoyManager.mEnabledAds ? "ON" : "OFF";
		}
	}

	/// <summary>
	/// Suspends the probability controller and sets the bonus symbol frequency to 100.
	/// UpdateBonusGames_NGUI calls this on every refresh while a bonus-game debug flag is on.
	/// </summary>
	public
	void
	SetBonusSymbol_100Chance()
	{
		GetSelectedSlotGame().mSlotGameProbabilityController.mServiceIsSuspended = true;
		mSceneSlotGame.GetSelectedSlotGame().GetSymbolFromTableByType( BE.SymbolType.Bonus ).SetFrequency( 100.0f );
	}
	

	/// <summary>
	/// Each of the three bonus-game switches suspends the probability controller, flips its own
	/// flag and clears the other two, so these handlers leave at most one flag set.
	/// </summary>
	public void 
	OnButtomSwitch_OnlyFruitNinjaDebug () 
	{
		mSoundSystem.OnButtonClickSound();
		
		GetSelectedSlotGame().mSlotGameProbabilityController.mServiceIsSuspended = true;
		
		mBonusGames_SelectorUpgrader.mFruitNinja_IsDebugged = ! mBonusGames_SelectorUpgrader.mFruitNinja_IsDebugged;
		mBonusGames_SelectorUpgrader.mPrizeWheel_IsDebugged = false;
		mBonusGames_SelectorUpgrader.mTreasureHunt_IsDebugged = false;
	}
	
	public void 
	OnButtomSwitch_OnlyTreasureHuntDebug () 
	{
		mSoundSystem.OnButtonClickSound();
		
		GetSelectedSlotGame().mSlotGameProbabilityController.mServiceIsSuspended = true;
		
		mBonusGames_SelectorUpgrader.mFruitNinja_IsDebugged = false;
		mBonusGames_SelectorUpgrader.mPrizeWheel_IsDebugged = false;
		mBonusGames_SelectorUpgrader.mTreasureHunt_IsDebugged = ! mBonusGames_SelectorUpgrader.mTreasureHunt_IsDebugged;
	}
	
	public void 
	OnButtomSwitch_OnlyPrizeWheelDebug () 
	{
		mSoundSystem.OnButtonClickSound();
		
		GetSelectedSlotGame().mSlotGameProbabilityController.mServiceIsSuspended = true;
		
		mBonusGames_SelectorUpgrader.mFruitNinja_IsDebugged = false;
		mBonusGames_SelectorUpgrader.mPrizeWheel_IsDebugged = ! mBonusGames_SelectorUpgrader.mPrizeWheel_IsDebugged;
		mBonusGames_SelectorUpgrader.mTreasureHunt_IsDebugged = false;
	}
	
}
