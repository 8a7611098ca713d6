/*
 * Drives the loading screen between startup and the game scene: it decides whether to offer the
 * connection banner, then starts an async scene load and animates progress-bar materials while it
 * runs. One state field moves from AwaitUserAction either straight to LoadingNow (banner declined,
 * no network, or user not yet qualified) or through AwaitGPSManager_OnConnectionResultArrived. In
 * that waiting state Update polls GooglePlayServicesManager until it reports completion or a
 * timeout elapses. Start picks the path, the banner buttons and Update advance it, and
 * StartLoadingGameSceneAsync is where the load begins.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour
{
    public string		mLoadSceneName		= "02_Slots_Game_Scene";
    public UnityEngine.UI.RawImage[]		mProgressBars;
    public GameObject[] mProgressBarRoots;
    public GameObject mGPSConnectionBanner_RootGO;

    [Range(0f, 10f)]
    public float mSGPConnectionBanner_ShowDelay = 2f;

    [Range(10f, 60f), Header("If somehow GPSManager works incorrect or something else happened - abort it!")]
    public float mMaxAwaitConnectionGPSManager = 30f;
    /// <summary>
    /// Counts up in Update from minus the banner delay, so the connection timeout is measured from
    /// roughly when the banner appears; with delay 2 and limit 30 it expires about 32 seconds after
    /// Start.
    /// </summary>
    float mLoadingGPSTimer;

    [Header("set\\reset OnSatrt reseting corresponding PlayerPrefs.variable, to make logging screen visible any start")]
    public bool mResetUserAccepetedGPSConnection_OnStartDEBUG = true;

    [Header("Show to a NEW user GPS-Banner if he reached some GameParams:")]
    public int mLevelIndex_AllowUserToUseGPS;
    public int mGoldAmount_AllowUserToUseGPS;
    public bool mAllowOnIAP_AllowUserToUseGPS;
    public int mSlotSpinsCount_AllowUserUseGPS;

    AsyncOperation mAsyncLevelLoad;
    GooglePlayServicesManager mGPSManager;
    LoadingGameSceneMethod mLoadingGameSceneMethod = LoadingGameSceneMethod.AwaitUserAction;

    enum LoadingGameSceneMethod
    {
        AwaitUserAction,
        LoadingNow,
        AwaitGPSManager_OnConnectionResultArrived
    };

    /// <summary>
    /// Only begins loading while still waiting on the user; a later press just hides the banner.
    /// The timeout path in Update relies on this by resetting the state to AwaitUserAction before
    /// calling here.
    /// </summary>
    public void OnGPSConnectBanner_ButtonNO()
    {
        if (mLoadingGameSceneMethod == LoadingGameSceneMethod.AwaitUserAction)
        {
            mLoadingGameSceneMethod = LoadingGameSceneMethod.LoadingNow;
            mGPSManager.SuspendServices();
            StartLoadingGameSceneAsync();
        }
        mGPSConnectionBanner_RootGO.SetActive(false);
    }

    /// <summary>
    /// Returns early once a decision is made, so repeated presses cannot launch services twice. On
    /// success the state switches to waiting and Update takes over; otherwise the wait is skipped
    /// and loading starts now. Either way the acceptance is saved, which lets Start take this path
    /// automatically on the next run.
    /// </summary>
    public void OnGPSConnectBanner_ButtonOK()
    {
        if (mLoadingGameSceneMethod != LoadingGameSceneMethod.AwaitUserAction)
            return;

        if (GooglePlayServicesManager.CanTryConnectGPServices())
        {
            mGPSManager.LaunchServices();
            mLoadingGameSceneMethod = LoadingGameSceneMethod.AwaitGPSManager_OnConnectionResultArrived;
        }
        else
        {
            string log = "LoadingScene::Skipping wait for \"GPSManager::OnConnectionResultArrived()\"\nGooglePlayServicesManager " + (mGPSManager == null ? "NOT Presented!" : "Presented!") + (Application.platform == RuntimePlatform.Android ? string.Empty : "\nApplication.platform supported ANDROID only") + "\nInternetReachability " + Application.internetReachability;
            Utility.DebugWarning (log);
            mGPSManager.SuspendServices();
            StartLoadingGameSceneAsync();
        }

        PlayerPrefsUtility.OnUserAccepetedGPSConnection();
        mGPSConnectionBanner_RootGO.SetActive(false);
    }

    void StartLoadingGameSceneAsync()
    {
        // Setting LoadingNow first makes the banner handlers ignore later presses, even when the
        // load below is not requested.
        mLoadingGameSceneMethod = LoadingGameSceneMethod.LoadingNow;
        // The load is requested only when the scene's stream progress is exactly 1.
        if(Application.GetStreamProgressForLevel(mLoadSceneName) == 1.0f)
        {
            mAsyncLevelLoad		= Application.LoadLevelAsync(mLoadSceneName);

            StartCoroutine(LoadSceneAsync());
        }
    }

    void Awake()
	{
        // With this flag on, the saved acceptance is cleared on every launch, so Start's
        // auto-connect branch never fires and the banner logic runs again.
        if (mResetUserAccepetedGPSConnection_OnStartDEBUG)
            PlayerPrefsUtility.ResetUserAccepetedGPSConnection();

        mGPSConnectionBanner_RootGO.SetActive (false);
        foreach (var progressBar in mProgressBarRoots)
            progressBar.SetActive (false);

        mGPSManager = GooglePlayServicesManager.GetInstance();
        Utility.Must (mGPSManager != null, "No Info");

        // Keeps this object alive across the scene load it triggers.
        DontDestroyOnLoad(this.gameObject);
    }

    IEnumerator ShowGPSBannerDelayed()
    {
        yield return new WaitForSeconds (mSGPConnectionBanner_ShowDelay);
        mGPSConnectionBanner_RootGO.SetActive (true);
    }

    /// <summary>
    /// Passes if any one condition holds: prior acceptance, a saved allow flag, reaching the level,
    /// gold or spin threshold, or a purchase when purchases count. A pass is saved, so later runs
    /// qualify through the allow flag even if the stats drop; a level threshold of 5 and a player
    /// at level 7 passes and stores the flag.
    /// </summary>
    bool IsThisUser_PlayedGameALongTime_ToAllowHim_ToUseGPS()
    {
        bool isRatingConditionPass_IsTo_BuildBonusGameX2GuessCard =
            PlayerPrefsUtility.IsUserAccepetedGPSConnection () ||
            PlayerPrefsUtility.GetBool_AllowUserUseGPS () ||
            PlayerPrefsUtility.GetInt_LevelPlaying_SAFE () >= mLevelIndex_AllowUserToUseGPS ||
            PlayerPrefsUtility.GetLong_Gold () >= mGoldAmount_AllowUserToUseGPS ||
            PlayerPrefsUtility.GetInt_SlotSpinWorldCount () >= mSlotSpinsCount_AllowUserUseGPS ||
            (PlayerPrefsUtility.GetBool_UserBoughtIAP () && mAllowOnIAP_AllowUserToUseGPS);

        if (isRatingConditionPass_IsTo_BuildBonusGameX2GuessCard)
            PlayerPrefsUtility.SetBool_AllowUserUseGPS ();

        return isRatingConditionPass_IsTo_BuildBonusGameX2GuessCard;
    }

	void Start ()
    {
        mLoadingGPSTimer = - mSGPConnectionBanner_ShowDelay;
        mLoadingGameSceneMethod = LoadingGameSceneMethod.AwaitUserAction;

        // A user who accepted before and has network skips the banner and connects at once;
        // without network this falls through and the check below sends them straight to loading.
        if (PlayerPrefsUtility.IsUserAccepetedGPSConnection () && Application.internetReachability != NetworkReachability.NotReachable)
        {
            PlayerPrefsUtility.SetBool_AllowUserUseGPS ();
            OnGPSConnectBanner_ButtonOK ();
            return;
        }

        // No network or an unqualified user goes straight to loading; otherwise the banner appears
        // after the configured delay.
        if (Application.internetReachability == NetworkReachability.NotReachable || !IsThisUser_PlayedGameALongTime_ToAllowHim_ToUseGPS())
            OnGPSConnectBanner_ButtonNO ();
        else
            StartCoroutine (ShowGPSBannerDelayed ());
    }

    IEnumerator LoadSceneAsync ()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.1f);

        mLoadingGameSceneMethod = LoadingGameSceneMethod.LoadingNow;
        // Yielding the operation keeps this coroutine running until the scene load completes.
        yield return mAsyncLevelLoad;
    }

    void Update ()
    {
        mLoadingGPSTimer += Time.deltaTime;

        if (mLoadingGameSceneMethod == LoadingGameSceneMethod.AwaitGPSManager_OnConnectionResultArrived)
        {
            // Under the limit, poll each frame and start loading once the manager reports
            // completion. Past the limit the state is reset so OnGPSConnectBanner_ButtonNO passes
            // its check, suspends services and loads anyway.
            if (mMaxAwaitConnectionGPSManager > mLoadingGPSTimer)
            {
                if (mGPSManager.IsFinishedConnectionProcess ())
                    StartLoadingGameSceneAsync ();
            }
            else
            {
                mLoadingGameSceneMethod = LoadingGameSceneMethod.AwaitUserAction;
                OnGPSConnectBanner_ButtonNO ();
            }
        }
        else if (mLoadingGameSceneMethod == LoadingGameSceneMethod.LoadingNow)
        {
            foreach (GameObject ropBar in mProgressBarRoots)
                ropBar.SetActive (true);

            foreach (UnityEngine.UI.RawImage materialHolder in mProgressBars)
            {
                // Squares the load progress and caps it at 0.94, so the bar moves slowly early and
                // never looks full: progress 0.5 gives 0.25, and 0.98 gives 0.9604, which clamps
                // to 0.94.
                float _Value = Mathf.Clamp (mAsyncLevelLoad.progress * mAsyncLevelLoad.progress, 0.0f, 0.94f);
                materialHolder.material.SetFloat ("_Value", _Value);

                Vector2 size = materialHolder.rectTransform.sizeDelta;
                // Width over height of the image rect, e.g. 200 by 100 gives 2.
                materialHolder.material.SetFloat ("_RadialEllipsityFactor", size.x / size.y);
            }
        }
    }
}
