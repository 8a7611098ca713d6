/*
 * Runs a timed chain of banners after a slot game's splash screens: offers, level pop-up,
 * daily-task reward, final daily-task reward, then opened room. StartSequence resets the per-run
 * flags and ends at once if CanActivate finds nothing to show. Otherwise Update advances one state
 * at a time. Each state checks its banner once, then waits until that banner is gone before
 * IterateNextState moves on. Input through InputFilter is enabled while a state is checked and
 * disabled when it is left. OnEndSequence returns to OFF, reports to SceneSlotGame and starts the
 * delayed hiding of the X2 button.
 */
using UnityEngine;
using System.Collections;
using BE;

/// <summary>
///  Controll: LvlPopUp,  BIG X2 Spin-Card(VIP etc),  DailyRewards(Partial + Final),
/// </summary>
public class AfterSplashBannersController : MonoBehaviour 
{
    /// <summary>
    /// Cached instance, filled lazily by GetInstance through FindObjectOfType when still null.
    /// </summary>
    static AfterSplashBannersController msThis;
    /// <summary>
    /// Seconds HideX2ButtonBonusDelayed waits after the sequence ends before deactivating the X2
    /// card button.
    /// </summary>
    public float mDisableAfterAllSplashesX2Button_Delay = 5f;
    public UnityEngine.UI.Button mButtonX2CardGame;
    [Header("When LevelPopUp started animating - give time to watch animation ")] 
    public float mLevelPopUp_AdsDelay = 1.5f;
    [Header("Must be ~ 0.2 sec: this is used with + Ads-delay")] 
    public float mLevelPopUp_CollectButton_AfterAds_EnableDelay = 0.2f;
    /// <summary>
    /// Pause applied before the first state, and before the next state whenever the previous state
    /// actually showed its banner.
    /// </summary>
    public float mChangeStateDelay = 0.5f;
    public UI2DSprite mOpenedRoomSprite;
    public GameObject mOpenedRoomBannerRootGO;
    private OpenedRoomBannerInfo mOpenedRoomBannerInfo;
    private SceneSlotGame mSceneSlotGame;
    private OffersTimerButtonController mOffersTimerButtonCtrl;
    private LevelPopUpController mLvlPopUpCtrl;
    private DeviceController mDeviceCtrl;
    private TasksController mTasksCtrl;
    /// <summary>
    /// Level index the level pop-up is compared against; set by StartSequence and advanced by
    /// PopUpLevelCheck once the pop-up shows.
    /// </summary>
    private int mCheckedLevelIndex;
    /// <summary>
    /// Counts OnSpinEnded calls since the offers banner last opened; OffersPopUpCheck resets it to
    /// 0.
    /// </summary>
    private int mSpinCounter_UsedPerOfferCheckOnly;
    private State mCurrentState;
    private bool mWasChecked_LvlPopUp;
    private bool mWasChecked_Offers;
    private bool mWasChecked_DailyTasks;
    private bool mWasChecked_DailyTasks_FinalReward;
    private bool mWasChecked_RoomOpened;
    /// <summary>
    /// True when the current state showed something, so IterateNextState adds mChangeStateDelay
    /// before the next state.
    /// </summary>
    private bool mWasActivatedState;
    /// <summary>
    /// Counts down by Time.deltaTime each frame; Update does nothing while it is above 0.
    /// </summary>
    private float mChangeStateDowntimer;
    private InputFilter mInputFilter;

    public static AfterSplashBannersController GetInstance()
    {
        return msThis ?? ( msThis = FindObjectOfType<AfterSplashBannersController>());
    }

    void OnDestroy()
    {
        Utility.OnDestroySingleton<AfterSplashBannersController>( this, ref msThis );
    }

    void Awake()
    {
        Utility.OnAwakeSingleton<AfterSplashBannersController>( this, ref msThis );
    }

    void Start()
    {
        mOpenedRoomBannerInfo = null;
        mSpinCounter_UsedPerOfferCheckOnly = 0;
        mCurrentState = State.OFF;
        mWasActivatedState = false;
        // The room banner starts hidden; ShowRoomOpened treats an inactive root as the signal to
        // end the sequence.
        mOpenedRoomBannerRootGO.SetActive(false);

        mTasksCtrl = TasksController.GetInstance();
        mInputFilter = InputFilter.GetInstance();
        mSceneSlotGame = SceneSlotGame.GetInstance();
        mOffersTimerButtonCtrl = OffersTimerButtonController.GetInstance();
        mDeviceCtrl = DeviceController.GetInstance();
        mLvlPopUpCtrl = LevelPopUpController.GetInstance();
    }
    
    public void RegisterRoomOpened(Sprite sprite, int roomIndex)
    {
        mOpenedRoomBannerInfo = new OpenedRoomBannerInfo(sprite, roomIndex);
    }
    
    public void UnRegisterRoomOpened()
    {
        mOpenedRoomBannerInfo = null;
    }

    public void OnSpinEnded()
    {
        mSpinCounter_UsedPerOfferCheckOnly++;
    }
    
    /// <summary>
    /// Shows the offers banner only if enough spins have passed and the timer controller agrees to
    /// start. It then stops the slot game and restarts the spin count.
    /// </summary>
    void OffersPopUpCheck()
    {
        if(ShouldOccur_OffersButton() && mOffersTimerButtonCtrl.TryStartTimer())
        {
            mOffersTimerButtonCtrl.EnableOffersBanner();
            mSceneSlotGame.OnButtonStop();
            mSpinCounter_UsedPerOfferCheckOnly = 0;
        }
    }
    
    /// <summary>
    /// True only with a slot game selected and at least one banner due. StartSequence uses this to
    /// skip the whole chain when it is false.
    /// </summary>
    public bool CanActivate(int checkLevelIndex)
    {
        return mSceneSlotGame.IsSlotGameSelected() &&
            
            (ShouldOccur_LevelPopUp(checkLevelIndex) ||
             ShouldOccur_OffersButton() || 
			mOpenedRoomBannerInfo != null ||
			mTasksCtrl.ShouldBeginAwardSequence());
    }

    public bool CanEnableSceneSlotGameUI()
    {
        return (mCurrentState == State.OFF);
    }

    /// <summary>
    /// Due when the playing level differs from the checked index and no bonus or mini game is
    /// active. For example, a checked index of 4 with level 5 playing makes it due.
    /// </summary>
    private bool ShouldOccur_LevelPopUp(int checkLevelIndex)
    {
        return mSceneSlotGame.IsSlotGameSelected() &&
        (PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE() != checkLevelIndex) &&
            !mDeviceCtrl.IsAnyBonusGameOrMiniGameActive();
    }

    public bool ShouldOccur_OffersButton()
    {
        // With a minimum of 10, the banner becomes due after the tenth OnSpinEnded call, as long
        // as the offers timer is not already running.
        return ((mSpinCounter_UsedPerOfferCheckOnly >= mOffersTimerButtonCtrl.mMinimalSpinCountBeforeOffersStarts) && !mOffersTimerButtonCtrl.mIsTimerOn);
    }
    
    void PopUpLevelCheck()
    {
        // Read before the check so the index stored below is the level that triggered the pop-up.
        // A repeat check for the same level then stays false.
        int currentLevelIndex = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
        if(ShouldOccur_LevelPopUp(mCheckedLevelIndex))  
        {
            mCheckedLevelIndex = currentLevelIndex;
            mLvlPopUpCtrl.SetActive_PopUp(true);
            
            StartCoroutine(LevelPopUp_ShowAdsSequence());
        }
    }
    
    /// <summary>
    /// Hides the collect button and locks the X2 button around a mediated ad. With the default
    /// delays, both come back 1.7 s after the coroutine starts, counting only the two waits. If no
    /// ad can or does show, both are re-enabled at once.
    /// </summary>
    IEnumerator LevelPopUp_ShowAdsSequence()
    {
        if(!mSceneSlotGame.CanShow_MediatedAds())
        {
            mLvlPopUpCtrl.SetActive_ButtonCollect(true);
            yield break;
        }
        
        mButtonX2CardGame.interactable = false;
        mLvlPopUpCtrl.SetActive_ButtonCollect(false);
        yield return new WaitForSeconds(mLevelPopUp_AdsDelay);
        if(!mSceneSlotGame.Show_MediatedAds())
        {
            mLvlPopUpCtrl.SetActive_ButtonCollect(true);
            mButtonX2CardGame.interactable = true;
            yield break;
        }
        
        yield return new WaitForSeconds(mLevelPopUp_CollectButton_AfterAds_EnableDelay);
        mButtonX2CardGame.interactable = true;
        mLvlPopUpCtrl.SetActive_ButtonCollect(true);
    }
    
    public void OnSpinStarted()
    {
        // Stops every coroutine on this object: the ad sequence, and also HideX2ButtonBonusDelayed
        // if it is still waiting.
        StopAllCoroutines();
    }

    /// <summary>
    /// A state that showed nothing passes on with a zero delay. The next state is then checked on
    /// the following frame, since Update returns after each switch.
    /// </summary>
    void IterateNextState(State nextState)
    {
        if(mWasActivatedState)
        {
            mChangeStateDowntimer = mChangeStateDelay;
        }
        else
        {
            mChangeStateDowntimer = 0;
        }
        mWasActivatedState = false;
        mCurrentState = nextState;
    }
    
    void Update()
    {
        mChangeStateDowntimer -= Time.deltaTime;
        
        // OFF is the idle state. No state logic runs until StartSequence sets ShowOffers and its
        // delay runs out.
        if((mChangeStateDowntimer > 0) || (mCurrentState == State.OFF))
            return;

        switch(mCurrentState)
        {
            case State.ShowOffers:
                if(!mWasChecked_Offers)
                {
                    mInputFilter.AfterSplashBanner_InputEnable(true);
                    OffersPopUpCheck();
                    mWasChecked_Offers = true;
                    // The banner's state right after the check decides whether leaving this state
                    // costs the change delay.
                    mWasActivatedState = mOffersTimerButtonCtrl.IsOffersBannerActive();
                }
                
                // Evaluated every frame, including the frame of the check, so a state whose banner
                // did not open moves on at once.
                if(!mOffersTimerButtonCtrl.IsOffersBannerActive())
                {
                    mInputFilter.AfterSplashBanner_InputEnable(false);
                    IterateNextState(State.ShowLvlPopUp);
                }
                
                break;
                
            //Level Pop-Up
            case State.ShowLvlPopUp:
                if(!mWasChecked_LvlPopUp)
                {
                    mInputFilter.AfterSplashBanner_InputEnable(true);
                    PopUpLevelCheck();
                    mWasChecked_LvlPopUp = true;
                    mWasActivatedState = mLvlPopUpCtrl.IsActive();
                }
                
                if(!mLvlPopUpCtrl.IsActive()) //Changed happeneds when called OnLevelPopUp_ButtonCollect()
                {
                    mInputFilter.AfterSplashBanner_InputEnable(false);
                    // The order of states comes from these IterateNextState calls, not from the
                    // numeric values in State.
                    IterateNextState(State.ShowDailyTasks);
                }
                
                break;
                
            case State.ShowDailyTasks:
                if(!mWasChecked_DailyTasks)
                {
                    mInputFilter.AfterSplashBanner_InputEnable(true);
                    mWasChecked_DailyTasks = true;
                    mWasActivatedState = mTasksCtrl.TryShow_RewardedTasksBanner();
                }
                
                if(!mTasksCtrl.IsShowing_RewardedTasksBanner())
                {
                    mInputFilter.AfterSplashBanner_InputEnable(false);
                    IterateNextState(State.ShowDailyTasks_FinalReward);
                }
                break;

			case State.ShowDailyTasks_FinalReward:
				if(!mWasChecked_DailyTasks_FinalReward)
				{
					mInputFilter.AfterSplashBanner_InputEnable(true);
					mWasChecked_DailyTasks_FinalReward = true;
					mWasActivatedState = mTasksCtrl.TryShow_RewardedTasksBannerFinalWon();
				}
				
				if(!mTasksCtrl.IsShowing_RewardedTasksBannerFinalWon())
				{
					mInputFilter.AfterSplashBanner_InputEnable(false);
					IterateNextState(State.ShowRoomOpened);
				}
				break;
                
            //Room Opened
            case State.ShowRoomOpened:
                // The room banner shows only if one was registered and the room differs from the
                // selected one. Otherwise the flag stays false, and the check below ends the
                // sequence once the root is inactive.
                if(!mWasChecked_RoomOpened && 
                    (mOpenedRoomBannerInfo != null))
                {
                    if(mOpenedRoomBannerInfo.mRoomIndex != mSceneSlotGame.GetSelectedRoomType().Value)
                    {
                        mInputFilter.AfterSplashBanner_InputEnable(true);
                        mWasChecked_RoomOpened = true;
                        mOpenedRoomSprite.sprite2D = mOpenedRoomBannerInfo.mSprite;
                        mOpenedRoomBannerRootGO.SetActive(true);
                    }
                }
                
                if(!mOpenedRoomBannerRootGO.activeSelf) //Changed happens when called OnButton_PlayOpenedRoom()
                {
                    OnEndSequence();
                }
                break;
        }
    }

    public bool IsInSequence()
    {
        return !(mCurrentState == State.OFF);
    }
    
    /// <summary>
    /// All check flags are cleared first, so every state in this run tests its banner afresh.
    /// </summary>
    public void StartSequence(int checkedLevelIndex)
    {
        mWasActivatedState = false;
        mWasChecked_LvlPopUp = false;
        mWasChecked_Offers = false;
        mWasChecked_RoomOpened = false;
        mWasChecked_DailyTasks_FinalReward = false;
        mWasChecked_DailyTasks = false;
        
        bool canActivate = !CanActivate(checkedLevelIndex);
        mCheckedLevelIndex = checkedLevelIndex;
        if(canActivate)
        {
            OnEndSequence();
            return;
        }
        
        mInputFilter.AfterSplashBanner_InputEnable(false);

        mCurrentState = State.ShowOffers;
        // The first state also waits mChangeStateDelay, giving the splash time to clear before the
        // offers check.
        mChangeStateDowntimer = mChangeStateDelay;
    }
    
    public void OnLevelPopUp_ButtonCollect()
    {
        mLvlPopUpCtrl.SetActive_PopUp(false);
        // Closing the pop-up here is what lets ShowLvlPopUp move on to the daily tasks on a later
        // frame.
        DeviceController.GetInstance().OnLevelPopUpCollectedGold(mLvlPopUpCtrl.GetCurrentLevelGoldReward());
    }
    
    public void OnButton_PlayOpenedRoom()
    {
        // Next->Change Room
        LobbyController.GetInstance().OnButton_ToLobby(true);
        OnEndSequence();
    }
    
    /// <summary>
    /// Input is re-enabled and the registered room cleared, so a later sequence will not show the
    /// same room again unless it is registered anew.
    /// </summary>
    void OnEndSequence()
    {
        mWasActivatedState = false;
        mCurrentState = State.OFF;
        
        mInputFilter.AfterSplashBanner_InputEnable(true);
        
        StartCoroutine(HideX2ButtonBonusDelayed());
        mOpenedRoomBannerInfo = null;
        
        mSceneSlotGame.OnAfterSplashCtrlFinished();
    }
    
    IEnumerator HideX2ButtonBonusDelayed()
    {
        if(mButtonX2CardGame.gameObject.activeSelf)
        {
            yield return new WaitForSeconds(mDisableAfterAllSplashesX2Button_Delay);
            mButtonX2CardGame.gameObject.SetActive(false);
        }
    }

    
    ///---HELPER CLASSES
    class OpenedRoomBannerInfo
    {
        public Sprite mSprite;
        public int mRoomIndex;
     
        public OpenedRoomBannerInfo(Sprite s, int roomIndex)
        {
            mSprite = s;
            mRoomIndex = roomIndex;
        }
    }
    
    /// <summary>
    /// Numeric values are not the run order. The run order is ShowOffers, ShowLvlPopUp,
    /// ShowDailyTasks, ShowDailyTasks_FinalReward, ShowRoomOpened, then OFF.
    /// </summary>
    enum State
    {
        OFF = 0,
        ShowLvlPopUp = 1,
        ShowOffers = 2,
        ShowDailyTasks = 3,
		ShowDailyTasks_FinalReward = 4,
        ShowRoomOpened = 5,
    }
}
