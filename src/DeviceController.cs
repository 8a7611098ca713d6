/*
 * Each frame this picks a target frame rate and eases the device frame rate toward it. The target
 * is the highest of an idle baseline and per-activity settings: the daily/hourly menu, spinning,
 * bonus games, the fruit-ninja game, and win popups or the x2 button. Game code also reports
 * spins, wins and bonus payouts through the On* methods, which add to session counters. When
 * logging is on, those counters are drawn on a debug canvas together with probability-controller
 * counters and symbol frequencies. Update relies on the singletons that Start caches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

using BE;
using FN;

public class DeviceController : MonoBehaviour
{
	//---------------------------------------
	//-------------Engine
	//---------------------------------------
	
	private static DeviceController msThis;

	/// <summary>
	/// When true, Awake starts at 300 and Update requests 300 every frame, so no other setting can
	/// lower the rate.
	/// </summary>
	public bool mDisableAllFPSLimitations = false;

	/// <summary>
	/// Only direct children are tested, using activeInHierarchy, so an inactive root counts as
	/// nothing active.
	/// </summary>
	[Header("if is set - if any child of this Root is enabled - FPS is \"Active\"")]
	public Transform mWinMessagesRootTransform;

	public Button mCardGameButton_X2_Button;

	[Header("This is the GuessCardGame Root - contains GameRoot")]
	public Transform mGuessCard_Game_WatchAds_Exit_RootTransform;

	[Header("FPS for DailyHourly Menu")]
	[Range( 25.0f, 300.0f )]
	public int mDailyHourlyBonus_TargetFPS = 50;
	public GameObject mDailyHourlyBonusRoot;

	[Header("FPS for non-managed game events: menus, ads, some popups, bonuses etc")]
	[Range( 25.0f, 300.0f )]
	public int mIdle_TargetFPS = 25;

	[Header("FPS for any BonusGames (TreasureHunt, SpeenWheel ) or GuessCardGame")]
	[Range( 25.0f, 300.0f )]
	public int mBonusGames_TreasureHunt_or_SpinWheel_TargetFPS = 30;

	[Header("FPS for BonusGame FruitNinja")]
	[Range( 25.0f, 300.0f )]
	public int mBonusGames_FruitNinja_TargetFPS = 50;


	[Header("FPS for any WinPopUp or X2Button")]
	[Range( 25.0f, 300.0f )]
	public int mWinPopups_X2Button_TargetFPS = 40;

	[Header("FPS when machine is spining")]
	[Range( 25.0f, 300.0f )]
	public int mSpining_TargetFPS 	= 50;

	
	
	/// <summary>
	/// Units are frames per second, per unscaled second: with 50, a change from idle 25 to spinning
	/// 50 takes half a second.
	/// </summary>
	[Range( 25.0f, 300.0f )]
	[Header("Acceleration is used to make FPS changes more elastic")]
	public float mFPSAccelerationPerSec = 50.0f;

	public bool mIsTimeParamsLogged;
	public bool mIsGameStatisticsLogged { get; set; }
	
	public GameObject mGameStatisiticsUIRoot;
	
	private Canvas mDebugCanvas;
	public RawImage mGameStatsBackGndImage;
	public Text mTimeParamsLogText;
	
	public Text mGameStatisticsTextDesc;
	public Text mGameStatisticsTextValues;

	private SceneSlotGame mSceneSlotGame = null;


	/// <summary>
	/// Reset to the idle value at the start of each Update and then only raised by ApplyFPS, so it
	/// ends as the highest active request.
	/// </summary>
	private int mTargetFPS = 0;

	/// <summary>
	/// Kept as a float so small per-frame steps add up; it is truncated only when written to
	/// Application.targetFrameRate.
	/// </summary>
	private float mCurrentFPS = 0.0f;


	private BonusGames_SelectorUpgrader mBonusGames_SelectorUpgrader = null;
	

	//---------------------------------------
	//-------------Game Statistics 
	//---------------------------------------
	Color mOrigin_GameStatsTextDescColor;
	Color mOrigin_GameStatsTextValuesColor;
	Color mOrigin_GameStatsBackGndColor;
	int mTotalSpentGoldAmount				= 0;
	int mTotalWonGoldAmount 				= 0;
	int mTotalBigWinsCount					= 0;
	int mTotalMegaWinsCount 				= 0;
	int mTotalJackPotCount 					= 0;
	int mTotalMegaJackpotCount 				= 0;
	int mTotalAnimatedWins 					= 0;//including Big Winds and JackPots and anything else animated
	int mGoldAmountEarnedInBonusGamesAndLevelUp = 0;//includes BonusGames and LevelUp and anything else that gives gold, but not Daily and Hourly 
	int mTotalMicroWins 					= 0;
           
	/// <summary>
	/// Returns the cached instance, or searches enabled and disabled objects and caches what it
	/// finds, so callers can reach it before this object's Awake has run.
	/// </summary>
	public static DeviceController GetInstance()
	{
		return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<DeviceController>());
	}

	/// <summary>
	/// Also clears the persisted spin session count, which is the value the panel shows as Total
	/// Spins.
	/// </summary>
	public void ResetGameStatistics()
	{
		mTotalMicroWins 							= 0;
		mTotalSpentGoldAmount						= 0;
		mTotalWonGoldAmount 						= 0;
		mTotalBigWinsCount 							= 0;
		mTotalMegaWinsCount 						= 0;
		mTotalJackPotCount 				 			= 0;
		mTotalMegaJackpotCount 						= 0;
		mTotalAnimatedWins 							= 0;
		mGoldAmountEarnedInBonusGamesAndLevelUp 	= 0;
		PlayerPrefsUtility.Clear_SlotSpinSessionCount ();
	}
	
	void OnDestroy()
	{
		Utility.OnDestroySingleton<DeviceController>( this, ref msThis );
	}
	
	/// <summary>
	/// Coroutine that waits, then sends a test event; the delay is truncated for the labels and
	/// value, so 2.7 gives "test-action 2" and value 2.
	/// </summary>
	System.Collections.IEnumerator GASendTestEvent( float delay )
	{
		yield return new WaitForSeconds( delay );
		GoogleAnalytics.Client.SendEventHit("test-category", "test-action " + (int)delay, "test-label " + (int)delay, (int)delay, false);
	}
	
	
	// Use this for initialization
	void Start () 
	{
		// The inspector colors are captured before any tint, so the dev-menu multiply in
		// UpdateGameStatistics starts from them each frame instead of compounding.
		mOrigin_GameStatsBackGndColor 	= mGameStatsBackGndImage.color;
		mOrigin_GameStatsTextDescColor 	= mGameStatisticsTextDesc.color;
		mOrigin_GameStatsTextValuesColor= mGameStatisticsTextValues.color;
		
		ResetGameStatistics();
		GoogleAnalytics.StartTracking();
		mSceneSlotGame = SceneSlotGame.GetInstance();
		mBonusGames_SelectorUpgrader = BonusGames_SelectorUpgrader.GetInstance();
	}
	
	void Awake()
	{
		// Registration and the first frame rate are set here, before any Update runs.
		Utility.OnAwakeSingleton<DeviceController>( this, ref msThis );

		if( mDisableAllFPSLimitations)
		{
			Application.targetFrameRate = 300;
		}
		else
		{
			Application.targetFrameRate = mIdle_TargetFPS;
		}


		// Starting the current rate at the target means the first frames do not ramp.
		mTargetFPS = mIdle_TargetFPS;
		mCurrentFPS = mIdle_TargetFPS;
		// The search includes inactive children; the object is activated but the canvas is
		// disabled, so Update only has to toggle enabled to show it.
		mDebugCanvas = this.GetComponentInChildren<Canvas>(true);
		mDebugCanvas.enabled = false;
		mDebugCanvas.gameObject.SetActive(true);
	}

	/// <summary>
	/// Checks direct children only; a root with no children returns false.
	/// </summary>
	static private bool IsAnyChildActive( Transform root )
	{
		for (int i = 0; i < root.childCount; i++)
		{
			Transform childTransform = root.GetChild(i);
			if( childTransform.gameObject.activeInHierarchy )
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Never lowers the target: with idle 25, spinning 50 and a win popup 40 all active, the result
	/// is 50.
	/// </summary>
	private void ApplyFPS(int FPS)
	{
		mTargetFPS = Math.Max(mTargetFPS, FPS);
	}

	public bool IsAnyBonusGameOrMiniGameActive()
	{
		return mBonusGames_SelectorUpgrader.IsAnyBonusGameActive() || IsGuessCardBonusGameActive();
	}

	public bool IsBonusGameCardGuess_X2ButtonActive()
	{
		// Uses activeSelf, so this reports the button's own flag even when a parent is hidden.
		return mCardGameButton_X2_Button.gameObject.activeSelf;//x2
	}

	public bool Enable_BonusGameCardGuess_X2Button(bool newValue) 
	{
		bool wasActive = IsBonusGameCardGuess_X2ButtonActive();
		mCardGameButton_X2_Button.gameObject.SetActive ( newValue );//x2
		// The previous state is returned so a caller can restore it later.
		return wasActive;
	}

	public bool IsGuessCardBonusGameActive()
	{
		return IsAnyChildActive ( mGuessCard_Game_WatchAds_Exit_RootTransform );
	}

	
	// Update is called once per frame
	void Update () 
	{
		mDebugCanvas.enabled = mIsTimeParamsLogged || mIsGameStatisticsLogged;
		// The statistics panel is hidden while any bonus or mini game runs, even with logging on.
		mGameStatisiticsUIRoot.SetActive( mIsGameStatisticsLogged && !IsAnyBonusGameOrMiniGameActive() );

		//-----------------------Reset
		mTargetFPS = mIdle_TargetFPS;

		//-----------------------FPSDisableAll if bool set
		if(mDisableAllFPSLimitations)
		{
			ApplyFPS(300);
		}

		//-----------------------DailyHourly(CheckDailysAndAwardsWindow)
		if( mDailyHourlyBonusRoot.activeSelf )
		{
			ApplyFPS(mDailyHourlyBonus_TargetFPS);
		}

		//-----------------------Spinning
		if( mSceneSlotGame.IsSlotGameSelected() && mSceneSlotGame.GetSelectedSlotGame().IsSpining() )
		{
			ApplyFPS(mSpining_TargetFPS);
		}

		//-----------------------FPS for BonusGames = TreasureHunt,SpinWheel
		if( IsAnyBonusGameOrMiniGameActive() )
		{
			ApplyFPS(mBonusGames_TreasureHunt_or_SpinWheel_TargetFPS);
		}

		//-----------------------FPS for BonusGames = FruitNinja
		if( BonusGameFNController.IsBonusGameActive ( ) )
		{
			ApplyFPS(mBonusGames_FruitNinja_TargetFPS);
		}

		//-----------------------FPS for WinMessages = CollectGold_Simple 
		//-----------------------FPS for WinMessages = BigWin, MegaWin, JackPot, MegaJackPot - TransformRoot 
		//-----------------------FPS for X2 Button can be lower FPS
		if(
			IsAnyChildActive( mWinMessagesRootTransform )
		||
			IsBonusGameCardGuess_X2ButtonActive()//x2Button 
		)
		{
			ApplyFPS(mWinPopups_X2Button_TargetFPS);
		}

		//-----------Moving mCurrentFPS toward mTargetFPS with the given acceleration
		if( mCurrentFPS > mTargetFPS ) 
		{
			mCurrentFPS -= mFPSAccelerationPerSec*Time.unscaledDeltaTime;
			if(mCurrentFPS < mTargetFPS)
			{
				mCurrentFPS = mTargetFPS;
			}
		}
		else if( mCurrentFPS < mTargetFPS ) 
		{
			mCurrentFPS += mFPSAccelerationPerSec*Time.unscaledDeltaTime;
			if(mCurrentFPS > mTargetFPS)
			{
				mCurrentFPS = mTargetFPS;
			}
		}
		
		// The cast truncates, so 26.9 is applied as 26.
		Application.targetFrameRate = (int)mCurrentFPS;// Applying currentFPS value to device 

		//-----------Providing information to the TextComponent for logging
		if(mDebugCanvas.enabled)
		{
			mTimeParamsLogText.text = FPSControl.GetInstance().GetStandardInfo("FPS: Target: " + Application.targetFrameRate + "\n",
			    "\nMasTexLim: " + QualitySettings.masterTextureLimit +
																			                               "\nTimeScale: " + string.Format("{0:D4}", (Time.timeScale.ToString()))
			);
		}


		//update statistics
		UpdateGameStatistics();
	}


	/// <summary>
	/// Bets placed during free spins are not counted as spent; this needs a selected slot game.
	/// </summary>
	public void OnSpinStarted( int totalBet )
	{
		if(!mSceneSlotGame.GetSelectedSlotGame().IsInFreeSpin())
		{
			mTotalSpentGoldAmount += totalBet;
		}
	}

	public void OnWin_Simple( int winGoldAmount ) 
	{
		// Zero or negative amounts change neither the count nor the total.
		if(winGoldAmount <= 0)
		{
			return;
		}

		mTotalMicroWins ++;

		mTotalWonGoldAmount += winGoldAmount;
	}

	//[OnWin_Simple ( ) is called in any case - but in case if animation is running - anim types are counted here]
	public void OnWin_PlusX2Activated( int winGoldAmount ) 
	{
		// The popup type is read from the selected game; other types are counted only as animated
		// wins. A BigWin of 500 adds one big win, one micro win, 500 won gold and one animated
		// win.
		switch(mSceneSlotGame.GetSelectedSlotGame().mWinPopupType)
		{
		case SlotGame.WinPopupType.BigWin:			mTotalBigWinsCount 		++; break;
		case SlotGame.WinPopupType.MegaWin:	 		mTotalMegaWinsCount 	++; break;
		case SlotGame.WinPopupType.JackPot:			mTotalJackPotCount 		++; break;
		case SlotGame.WinPopupType.MegaJackPot:		mTotalMegaJackpotCount 	++; break;
		}
		OnWin_Simple(winGoldAmount);
		
		mTotalAnimatedWins++;
	}

	public void OnBonusGameStarted()
	{
	}

	/// <summary>
	/// Bonus game banners and level popups feed the same total.
	/// </summary>
	public void OnBonusGameEndedEndBanner( int bonusGameWin )
	{
		mGoldAmountEarnedInBonusGamesAndLevelUp += bonusGameWin;
	}

	public void OnLevelPopUpCollectedGold( int goldReward )
	{
		mGoldAmountEarnedInBonusGamesAndLevelUp += goldReward;
	}

	/// <summary>
	/// Builds two strings line by line so each label sits beside its value in parallel text fields.
	/// Labels that end with an extra "\n" are matched by "\n\n" in the values, which keeps the
	/// columns aligned.
	/// </summary>
	void UpdateGameStatistics()
	{
		// The text below is built whenever the statistics are logged.
		if(!this.mIsGameStatisticsLogged)
		{
			mGameStatisticsTextDesc.text = "No Update";
			return;
		}

		//DeveloperMenu Should override GameStatsUI with transparent - display underneath
		Color newPower = DeveloperMenu.GetInstance().IsAnyDevMenuActiveNow() ? 
		                 new Color(1.0f,1.0f,1.0f, 0.15f) : Color.white;
		mGameStatsBackGndImage.color 		= mOrigin_GameStatsBackGndColor 	* newPower;
		mGameStatisticsTextDesc.color 		= mOrigin_GameStatsTextDescColor 	* newPower;
		mGameStatisticsTextValues.color 	= mOrigin_GameStatsTextValuesColor 	* newPower;

		SlotGame slotGame =  mSceneSlotGame.GetSelectedSlotGame();
		// With no selected game, the tint is applied but the previous text stays.
		if( slotGame == null)
		{
			return;
		}

		//client side
		string descriptive = "Session(Launch) Stats:";
		string values = "\n";
		descriptive += "\nTotal Spins:";
		values += (PlayerPrefsUtility.GetInt_SlotSpinSessionCount());

		descriptive += "\nMicro Wins:";
		values += "\n" + mTotalMicroWins;

		descriptive += "\nB-M-JackP-Wins:";
		values += "\n" + mTotalAnimatedWins;

		descriptive += "\nTotal B-Win:";
		values += "\n" + mTotalBigWinsCount;

		descriptive += "\nTotal M-Win:";
		values += "\n" + mTotalMegaWinsCount;

		descriptive += "\nTotal JackPot:";
		values += "\n" + mTotalJackPotCount;

		descriptive += "\nTotal M-JackPot:";
		values += "\n" + mTotalMegaJackpotCount;

		descriptive += "\nSpend Gold:\n";
		values += "\n\n" + mTotalSpentGoldAmount;

		descriptive += "\nSLOT WON Gold:\n";
		values += "\n\n" + mTotalWonGoldAmount;

		descriptive += "\nWON 3B.G. + LvlPopUp:\n";
		values += "\n\n" + mGoldAmountEarnedInBonusGamesAndLevelUp;
 
 
		//Server Side 

		if(!slotGame.mSlotGameProbabilityController.mServiceIsSuspended)
		{
			descriptive += "\n---------------------------------------";
			values += "\n";
			
			descriptive += "\nSpins 2 B.G:";
			values += "\n" + slotGame.mSlotGameProbabilityController.mNextBonusGame_SpinsRange.GetMemory();
			
			descriptive += "\nSpins 2 F.S:";
			values += "\n" + slotGame.mSlotGameProbabilityController.mNextFreeSpin_SpinsRange.GetMemory();
		}

		//symbols frequencies 
		descriptive += "\n---------------------------------------";
		values += "\n";
		// Lists the first ten simple symbols by index, followed by the special symbol types.
		for( int i = 0, n = 10; i < n; i++ )//10 = SlotGame.mSymbolsCount
		{
			descriptive += "\nSymbol"+i+" c.:";	
			values += "\n" + slotGame.GetSymbolSimple(i).GetFrequency();	
		}
		descriptive += "\nSymbolWild   c.:";	
		values += "\n" + slotGame.GetSymbolFromTableByType(SymbolType.Wild).GetFrequency();	

		descriptive += "\nSymbolWildX2 c.:";	
		values += "\n" + slotGame.GetSymbolFromTableByType(SymbolType.Wild2X).GetFrequency();	

		descriptive += "\nSymbolScatter c.:";	
		values += "\n" + slotGame.GetSymbolFromTableByType(SymbolType.Scatter).GetFrequency();	
		
		descriptive += "\nSymbolBonus   c.:";	
		values += "\n" + slotGame.GetSymbolFromTableByType(SymbolType.Bonus).GetFrequency();	

		//update gui text 
		mGameStatisticsTextDesc.text = descriptive;
		mGameStatisticsTextValues.text = values;
	}
}
