/*
 * Controls rewarded ads offered inside bonus and mini games, with a per-run limit on how many are
 * shown. CanShowBonusGamesAds checks the limit, the network and the providers, and records the
 * provider list to use. Yes_Press counts the ad and asks the first ready provider in that list.
 * OnClosedExternalAds then grants the continuation for whichever game is active: a prize wheel
 * reset, a treasure hunt continue, a Fruit Ninja restart, or the guess card callback.
 * OnNextGamePrepearingToStart resets the count for the next run.
 */
using UnityEngine;
using I2.MiniGames;

/// <summary>
/// Save/Controll overall adv. in BonusGames2(BG2)/MiniGames
/// </summary>
public class ShowAds_BonusGames_or_MiniGames : MonoBehaviour
{
    /// <summary>
    ///  CALLED INSTANTLY !!! Called instantly after unlocking,  else - postponed (PostPoned----_Ctrl.cs)
    /// </summary>
    public int mMaximumAdsShow_Per1GameRun_PrizeWheel = 3;
    /// <summary>
    ///  CALLED AFTER  FRUIT NINJA -PostPoned----_Ctrl.cs 
    /// </summary>
    public int mMaximumAdsShow_Per1GameRun_FruitNinja = 5;
    static ShowAds_BonusGames_or_MiniGames msThis;
    /// <summary>
    /// Default provider list; its order is the order ShowPreviouslyAskedAds tries providers in.
    /// Awake requires at least one entry and rejects AppLovin and AdDUMMY.
    /// </summary>
    public AdvertisingProviderType.Enum[] mBonusGamesAdsMediationOrder = new AdvertisingProviderType.Enum[] {
        AdvertisingProviderType.Enum.AdMob, 
        AdvertisingProviderType.Enum.AdColony, 
        AdvertisingProviderType.Enum.TapJoy
    };
    /// <summary>
    /// Replaced on every CanShowBonusGamesAds call, so Yes_Press uses the list from the latest
    /// check.
    /// </summary>
    AdvertisingProviderType.Enum[] mPreviuoslyAskedAds = new AdvertisingProviderType.Enum[1];
    public GameObject[] mBonusGamesWatchAdBanners;
    public MiniGame_Controller mTreasureHuntCtrl;
    public MiniGame_Controller mPrizeWheelCtrl;
    /// <summary>
    /// Set before an ad is requested. OnClosedExternalAds ignores close events while it is false
    /// and clears it afterwards.
    /// </summary>
    bool mRequestedShowingAds;
    /// <summary>
    /// Raised by Yes_Press and set to 0 when the next game prepares to start.
    /// </summary>
    int mShowedAdsPer1Game;
    AdMobManager mAdMobManager;
    TapJoyManager mTapJoyManager;
    AdColonyManager mAdColonyManager;
    BonusGames_SelectorUpgrader mBonusGames_SelectorUpgrader;
    DeviceController mDeviceController;
    FN.BonusGameFNController mBonusGameFruitNinjaController;
    AndroidPaymentManager mAndroidPaymentManager;
    
    public static ShowAds_BonusGames_or_MiniGames GetInstance()
    {
        return msThis ?? ( msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<ShowAds_BonusGames_or_MiniGames>());
    }
    
    public void OnNextGamePrepearingToStart()
    {
        mShowedAdsPer1Game = 0;
    }
    
    public bool IsShowedThisBonusGame_OnThisGameSequenceAds()
    {
        // True after the first accepted ad in the current run.
        return mShowedAdsPer1Game >= 1;
    }

    void Awake()
    {
        Utility.OnAwakeSingleton<ShowAds_BonusGames_or_MiniGames>(this, ref msThis);
        
        Utility.Must(mBonusGamesAdsMediationOrder.Length >= 1, "No Info");
        foreach (AdvertisingProviderType.Enum eType in mBonusGamesAdsMediationOrder)
        {
            Utility.Must((eType != AdvertisingProviderType.Enum.AppLovin) && (eType != AdvertisingProviderType.Enum.AdDUMMY), "No Info");
        }
        DisableBonusGamesShowAds();
    }

    void OnDestroy()
    {
        Utility.OnDestroySingleton<ShowAds_BonusGames_or_MiniGames>(this, ref msThis);
    }

    void Start()
    {
        mDeviceController = DeviceController.GetInstance();
        mBonusGames_SelectorUpgrader = BonusGames_SelectorUpgrader.GetInstance();
        mAdMobManager = AdMobManager.GetInstance();
        mAdColonyManager = AdColonyManager.GetInstance();
        mTapJoyManager = TapJoyManager.GetInstance();
        mBonusGameFruitNinjaController = FN.BonusGameFNController.GetInstance();
        mAndroidPaymentManager = AndroidPaymentManager.GetInstance();
        
        mShowedAdsPer1Game = 0;
    }
    
    /// <summary>
    /// Case (adTypes != null) is Only for show Ads mediation calledback list - (show mAdMobManager, if fail - mAdColonyManager).
    /// </summary>
    public bool CanShowBonusGamesAds(int maxAdsShowsPerGame, AdvertisingProviderType.Enum[] adTypes = null)
    {
        // In the editor, only the count is checked, and it uses <=. With a maximum of 3, it
        // returns true for counts 0 through 3. On a device, a count of 3 with a maximum of 3
        // returns false.
        if(adTypes == null)
            adTypes = mBonusGamesAdsMediationOrder;
        mPreviuoslyAskedAds = adTypes;
        if(Utility.IsEditorPlatform())
            return (mShowedAdsPer1Game <= maxAdsShowsPerGame);
        if( (mShowedAdsPer1Game >= maxAdsShowsPerGame) ||
            (Application.internetReachability == NetworkReachability.NotReachable))
            return false;
        // Readiness is tested in the order TapJoy, AdMob, AdColony, but showing follows the order
        // of the recorded list. A true result means at least one listed provider is ready.
        return (AdvertisingProviderType.IsPresented(AdvertisingProviderType.Enum.TapJoy, adTypes) && 
                mTapJoyManager.CanShowAdsNow(TapJoyManager.AdTypeTapJoy.Video_LowCost)) ||
               (AdvertisingProviderType.IsPresented(AdvertisingProviderType.Enum.AdMob, adTypes) && 
                mAdMobManager.CanShowAds(false)) ||
               (AdvertisingProviderType.IsPresented(AdvertisingProviderType.Enum.AdColony, adTypes) && 
                mAdColonyManager.CanShowVideo());
    }
    
    /// <summary>
    /// Requires a purchase mode and Fruit Ninja as the selected bonus game. It hides the watch-ad
    /// banners before restarting with the bought gold.
    /// </summary>
    public void OnBoughtFNPurchase(FN.BonusGameFNController.RestartGameMode mode, int goldAmount)
    {
        Utility.Must(
            mode == FN.BonusGameFNController.RestartGameMode.Purchase1 || 
            mode == FN.BonusGameFNController.RestartGameMode.Purchase2,
            "No Info");
        
        Utility.Must(mBonusGames_SelectorUpgrader.IsSelectedBonusGame_FruitNinja(), "No Info");
        
        DisableBonusGamesShowAds();
        mBonusGameFruitNinjaController.RestartGame(mode, goldAmount);
    }
    
    public void OnClosedExternalAds(AdvertisingProviderType.Enum adType)
    {
        if(!mRequestedShowingAds)
            return;
        
        if(mBonusGames_SelectorUpgrader.IsAnyBonusGameActive())
        {
            if(mBonusGames_SelectorUpgrader.IsSelectedBonusGame_PrizeWheel())
            {
                // Credits one extra prize wheel round to the task counters before resetting the
                // wheel.
                TasksController.GetInstance().OnExtraRoundBonusGame(1, 0, 0); //PZ
                mPrizeWheelCtrl.ResetGame();
            }
            else if(mBonusGames_SelectorUpgrader.IsSelectedBonusGame_TreasureHunt())
            {
                TasksController.GetInstance().OnExtraRoundBonusGame(0, 1, 0); //TH 
                mTreasureHuntCtrl.ContinueGaming();
            }
            else if(mBonusGames_SelectorUpgrader.IsSelectedBonusGame_FruitNinja())
            {
                mBonusGameFruitNinjaController.RestartGame(
                    FN.BonusGameFNController.RestartGameMode.Ads, 
                    mAndroidPaymentManager.mGoldAdd_FNNextRoundAds);
            }
        }
        else if(mDeviceController.IsGuessCardBonusGameActive())
        {
            BonusGameX2_GuessCard gX2Card =  BonusGameX2_GuessCard.GetInstance();
            gX2Card.OnShowedExternalAds(adType);
        }
        
        // Cleared after granting, so a second close event for the same ad is ignored.
        mRequestedShowingAds = false;
        DisableBonusGamesShowAds();
    }
    
    public void DisableBonusGamesShowAds()
    {
        foreach(GameObject banner_Go in mBonusGamesWatchAdBanners)
        {
            banner_Go.SetActive(false);
        }
    }
    
    /// <summary>
    /// Walks the recorded list and shows the first provider that reports itself ready, returning
    /// true. Entries other than AdMob, AdColony and TapJoy are skipped.
    /// </summary>
    bool ShowPreviouslyAskedAds()
    {
        foreach(AdvertisingProviderType.Enum aType in mPreviuoslyAskedAds)
        {
            switch(aType)
            {
            case AdvertisingProviderType.Enum.AdMob:
                if(mAdMobManager.CanShowAds(false))
                {
                    mRequestedShowingAds = true;
                    mAdMobManager.ShowInterstitial(false);
                    return true;
                }
                
                break;
                
            case AdvertisingProviderType.Enum.AdColony:
                if(mAdColonyManager.CanShowVideo())
                {
                    mRequestedShowingAds = true;
                    mAdColonyManager.ShowVideoAd();
                    return true;
                }
                
                break;
                
            case AdvertisingProviderType.Enum.TapJoy:
                if(mTapJoyManager.CanShowAdsNow(TapJoyManager.AdTypeTapJoy.Video_LowCost))
                {
                    mRequestedShowingAds = true;
                    mTapJoyManager.OnTryShowAds(TapJoyManager.AdTypeTapJoy.Video_LowCost);
                    return true;
                }
                
                break;
            }
        }
        return false;
    }
    
    public void Yes_Press()
    {
        DisableBonusGamesShowAds();
        // The count rises even if no provider shows an ad, so a refused attempt still uses one of
        // the run's allowed ads.
        mRequestedShowingAds = true;
        mShowedAdsPer1Game++;
        // ShowPreviouslyAskedAds runs first, so in the editor a provider may still be asked. The
        // close path then runs right away with AdDUMMY, granting the continuation without a real
        // ad.
        if(!ShowPreviouslyAskedAds() || Utility.IsEditorPlatform())
        {
            OnClosedExternalAds(AdvertisingProviderType.Enum.AdDUMMY);
        }
    }
}
