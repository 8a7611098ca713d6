/*
 * Keeps this game's progress in sync with a single Google Play saved-game snapshot, using a
 * per-frame state machine held in mCycleStatus. After LaunchServices requests a connection, Update
 * waits for a connected state and for the slot-game scene, then asks for the list of available
 * saves. The reply handler either picks the best matching snapshot and loads it, or saves fresh
 * data when none fits. A loaded snapshot is merged by SlotsGameSave, which then asks this manager
 * to save the merged result; a successful save switches to RegularSaving, where Update re-saves on
 * a countdown. Failures move to AbortedConnection, and the same state drives a colored indicator,
 * a debug log and a hint animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;



/// <summary>
/// Single instance that persists across scene changes; other code reaches it through GetInstance,
/// and its handlers are wired to the plugin's static connection and saved-game events.
/// </summary>
public class GooglePlayServicesManager : MonoBehaviour
{
    /// <summary>
    /// Phases of the connect, load, merge and save cycle; in the first three states
    /// IsServiceInCorrectWorkStatus is false, and the rest mark work in progress or steady syncing.
    /// </summary>
    enum GameSaveCycleStatus
    {
        AwaitingLaunch,
        /// <summary>
        /// Entered on a connection timeout or on a failed listing, load or save; Update then keeps
        /// calling Disconnect every frame until LaunchServices runs again.
        /// </summary>
        AbortedConnection,   
        SuspendedLaunch,

        OnRequested_Connection,
        /// <summary>
        /// Waiting for the list of available saves; the next phase waits for the chosen snapshot's
        /// data.
        /// </summary>
        OnRequestedLoad_1stPhase,
        OnRequestedLoad_2stPhase,
        /// <summary>
        /// Set when a save is requested and kept until its result arrives in
        /// OnArrived_SavedSnapshotResult.
        /// </summary>
        OnRequestedSave,
        /// <summary>
        /// Reached only after a successful save; Update counts mGameRegularSaveDowntimer down only
        /// in this state.
        /// </summary>
        RegularSaving,
    };



    //--------------------------
    // Constants
    //--------------------------

    const string mcSnapshot_BaseName = "EgyptSlotsGameSave_xv";
    const string mcSnapshotDescirption = "5Star Casino Slots";
    /// <summary>
    /// Seconds KillScreenShotTextureDelayed waits before destroying a captured screenshot texture.
    /// </summary>
    const float mcKillScreenShotDelay = 10f;


    //--------------------------
    // Static Methods
    //--------------------------

    static GooglePlayServicesManager msThis;
    /// <summary>
    /// Looks the instance up once, including disabled objects, and caches it in msThis;
    /// CanTryConnectGPServices treats a null result as no manager.
    /// </summary>
    public static GooglePlayServicesManager GetInstance()
    { return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<GooglePlayServicesManager>()); }



    //--------------------------
    // Members
    //--------------------------

    string mLogStr = string.Empty;
    /// <summary>
    /// Accumulates failure codes from connection results; UpdateUI shows it while not connected,
    /// and while it is empty and not suspended the status reads as still waiting.
    /// </summary>
    string mLogConnectionResult = string.Empty;

    /// <summary>
    /// After each successful save the countdown restarts from this many unscaled seconds.
    /// </summary>
    [Header("Each <<seconds>> application tries to send progress on server")]
    [Range(60, 1000)]
    public float mGameRegularSaveDelay = 500f;

    /// <summary>
    /// Once this reaches zero a save is requested, which leaves RegularSaving until that save
    /// succeeds and refills the timer, so one request is made per countdown.
    /// </summary>
    float mGameRegularSaveDowntimer = 0f;

    /// <summary>
    /// Compared with mNotConnectedTime, in unscaled seconds, only while the state is
    /// OnRequested_Connection.
    /// </summary>
    [Range(20, 500)]
    [Header("If connection-response is too long, We MUST disconnect, network is \"bad\"")]
    public float mRequestConnectionTimeout = 30f;

    public Canvas mDebugUICanvas;
    public GameObject mHintRoot;
    public Text mGPSStatusText;
    public Text mGPSLogText;

    /// <summary>
    /// ExecuteSnapshotSaving uses this image only when its format is RGB24; otherwise it captures
    /// the screen and uses that instead.
    /// </summary>
    [Header("This texture must be at RGB24 format!", order = 0)]
    [Header("And \"Read\\Write\" Enabled at Texture-import settings(Texture type = Advanced) in Editor!", order = 2)]
    [Space( -10f, order = 1 )]
    [Space( -10f, order = 3 )]

    [Space( 10f, order = 5 )]
    [Header("Otherwise script would crash.", order = 4)]
    public Texture2D mSnapshotImage = null;

    /// <summary>
    /// Hint tweeners found under mHintRoot in Awake; HintButtonSequence and UpdateIndicator both
    /// iterate this array.
    /// </summary>
    UnityUI_Tweener[] mHintGPSStatus_Tweeners = null;
    /// <summary>
    /// True while HintButtonSequence runs, so further button presses are ignored until it ends.
    /// </summary>
    bool mHintGPSStatus_TweenersInprogress = false;

    /// <summary>
    /// Turns on the debug canvas and the Android pop-up messages used in both files.
    /// </summary>
    public bool mIsLogging = false;

    public RawImage mGPSStatusIndicator = null;

    /// <summary>
    /// Current phase, written by LaunchServices, SuspendServices, Update and the plugin callbacks.
    /// </summary>
    GameSaveCycleStatus mCycleStatus = GameSaveCycleStatus.AwaitingLaunch;
    /// <summary>
    /// Recomputed each Update; true only when the plugin reports a connection and the cycle is past
    /// the connection request.
    /// </summary>
    bool mIsConnected = false;
    /// <summary>
    /// Unscaled seconds spent unconnected while waiting for a connection; checked against
    /// mRequestConnectionTimeout.
    /// </summary>
    float mNotConnectedTime = 0f;
    /// <summary>
    /// Unscaled time of the last failed connection result, shown in the status text once connected.
    /// </summary>
    float mConnectionGPSDelay = 0f;

    /// <summary>
    /// Set when a save succeeds and never cleared; from then on a reconnect goes straight to
    /// RegularSaving instead of loading and merging again.
    /// </summary>
    bool mIsDoneFullCycle_LoadMergeSave_Snapshot = false;
    /// <summary>
    /// Set by the first connection result, whether it succeeded or not.
    /// </summary>
    bool mIsFinishedConnectionProcess = false;


    //--------------------------
    //--------------------------
    //--------------------------

    public bool IsFinishedConnectionProcess()
    { return mIsFinishedConnectionProcess; }

    /// <summary>
    /// True during the connection request, both load phases, and a save made before any save has
    /// succeeded; later saves count as synced.
    /// </summary>
    public bool IsServiceInTryingConnection()
    {
        return mCycleStatus == GameSaveCycleStatus.OnRequested_Connection ||
               mCycleStatus == GameSaveCycleStatus.OnRequestedLoad_1stPhase ||
               mCycleStatus == GameSaveCycleStatus.OnRequestedLoad_2stPhase ||
              (mCycleStatus == GameSaveCycleStatus.OnRequestedSave && !mIsDoneFullCycle_LoadMergeSave_Snapshot);
    }

    /// <summary>
    /// With the cases of IsServiceInTryingConnection excluded, this is true in RegularSaving or
    /// while re-saving after the first full cycle.
    /// </summary>
    public bool IsServiceSynchedOK()
    {
        return mCycleStatus == GameSaveCycleStatus.RegularSaving ||
               (!IsServiceInTryingConnection() && IsServiceInCorrectWorkStatus());
    }

    /// <summary>
    /// False only in the three idle or stopped states.
    /// </summary>
    public bool IsServiceInCorrectWorkStatus()
    {
        return mCycleStatus != GameSaveCycleStatus.AbortedConnection &&
               mCycleStatus != GameSaveCycleStatus.AwaitingLaunch &&
               mCycleStatus != GameSaveCycleStatus.SuspendedLaunch;
    }


    /// <summary>
    /// Checks only that a manager exists, the app runs on Android, and some network is reachable.
    /// </summary>
    public static bool CanTryConnectGPServices()
    {
        return GetInstance() != null &&
               Application.platform == RuntimePlatform.Android && // Operating System is Android
               Application.internetReachability != NetworkReachability.NotReachable;
    }

    public void LaunchServices()
    {
        // The check requires an idle or stopped state, so a cycle already under way is not
        // restarted.
        Utility.Must(IsServiceInCorrectWorkStatus() == false, "No Info");
        // Update waits in this state for the connection and aborts after mRequestConnectionTimeout
        // unconnected seconds.
        mCycleStatus = GameSaveCycleStatus.OnRequested_Connection;
        SA_Singleton<GooglePlayConnection>.Instance.Connect();
        mLogStr += " Service Launch called.";
    }

    public void SuspendServices()
    {
        // Update keeps calling Disconnect while in this state, so the service stays down until
        // LaunchServices is called.
        mCycleStatus = GameSaveCycleStatus.SuspendedLaunch;
        SA_Singleton<GooglePlayConnection>.Instance.Disconnect();
        mLogStr += " Service Suspend called.";
    }




    void OnConnectionResultArrived(GooglePlayConnectionResult result)
    {
        mIsFinishedConnectionProcess = true;
        if(result.IsSuccess)
        {
            mLogStr += "\nOn-Connected! Current CycleStatus: " + mCycleStatus;
            // An aborted cycle stays aborted even if the connection succeeds late.
            if(mCycleStatus != GameSaveCycleStatus.AbortedConnection)
            {
                // After a first full cycle, a reconnect resumes periodic saving; otherwise Update
                // starts the load from the connection-requested state.
                if(mIsDoneFullCycle_LoadMergeSave_Snapshot)
                    mCycleStatus = GameSaveCycleStatus.RegularSaving;
                else
                    mCycleStatus = GameSaveCycleStatus.OnRequested_Connection;
                mLogStr += " New CycleStatus: " + mCycleStatus;
            }
        }
        else
        {
            mConnectionGPSDelay = Time.unscaledTime;
            mLogConnectionResult += "\nGPSConnect Fail code: " + result.code; 
        }
    }



    //==============================
    //==============================
    //==============================

    #region HintGPS_Interactive




    public void OnButtonPressed_HintGPSButton()
    {
        // UpdateIndicator makes the indicator fully transparent outside debug mode unless it is
        // green, so the hint plays only when the indicator can be seen.
        if(mGPSStatusIndicator.color.a <= 0.0001f)
            return;
        else
        if(mHintGPSStatus_TweenersInprogress)
            return;
        mHintGPSStatus_TweenersInprogress = true;
        StartCoroutine(HintButtonSequence());
    }



    /// <summary>
    /// Polled by HintButtonSequence to tell when every tween in or out has finished.
    /// </summary>
    bool IsAnyHintUIInTween()
    {
        foreach(var item in mHintGPSStatus_Tweeners)
            if(item.IsPlaying())
                return true;
        return false;
    }


    /// <summary>
    /// Plays every tween forward, holds two seconds after they all finish, plays them back, hides
    /// and resets them, then waits 0.3 s before accepting a new press.
    /// </summary>
    System.Collections.IEnumerator HintButtonSequence()
    {
        // In:
        foreach(var item in mHintGPSStatus_Tweeners)
        {
            item.gameObject.SetActive(true);
            // Reset first so each run starts from the origin state, whatever UpdateIndicator left
            // behind.
            item.ResetToOriginStateAndStop();
            item.StartPlayForward();
        }

        // Polls every 0.02 s rather than every frame.
        while(IsAnyHintUIInTween())
            yield return new WaitForSeconds(0.02f);

        yield return new WaitForSeconds(2.0f);

        // Out:
        foreach(var item in mHintGPSStatus_Tweeners)
        {
            item.StartPlayBackward();
        }

        while(IsAnyHintUIInTween())
            yield return new WaitForSeconds(0.02f);

        foreach(var item in mHintGPSStatus_Tweeners)
        {
            item.gameObject.SetActive(false);
            item.ResetToOriginStateAndStop();
        }

        // Waiting:
        yield return new WaitForSeconds(0.3f);

        // Releases the guard checked in OnButtonPressed_HintGPSButton.
        mHintGPSStatus_TweenersInprogress = false;

        yield break;
    }


    #endregion

    //==============================
    //==============================
    //==============================




    // Interface realization - Monobehaviour:


    void Awake()
    {
        // Clearing the this-session merge flag below lets SlotsGameSave.GetCurrentCreationStatus
        // tell a merge made in an earlier run from one made in this run.
        mCycleStatus = GameSaveCycleStatus.AwaitingLaunch;

        // Brand new game, so resetting last-save status:
        PlayerPrefsUtility.ResetMergedSnapshot_GooglePlayServices_ThisGameSession();

        Utility.OnAwakeSingleton<GooglePlayServicesManager>(this, ref msThis);
        // Survives scene changes, so the cycle, its timers and the log continue across scenes.
        DontDestroyOnLoad(gameObject);

        // Hidden until UpdateUI enables it from mIsLogging.
        mDebugUICanvas.enabled = false;

        // Tweeners start reset and inactive; HintButtonSequence activates them.
        mHintGPSStatus_Tweeners = mHintRoot.GetComponentsInChildren<UnityUI_Tweener>();
        foreach(var t in mHintGPSStatus_Tweeners)
        {
            t.ResetToOriginStateAndStop();
            t.gameObject.SetActive(false);
        }
    }


    void Start()
    {     
        mGPSStatusText.text = "Just started, awaiting Launch";

        // The plugin events are static, so these handlers are removed again in OnDestroy.
        GooglePlayConnection.ActionConnectionResultReceived += OnConnectionResultArrived;
        GooglePlayConnection.ActionPlayerDisconnected += OnActionPlayerDisconnected;

        GooglePlaySavedGamesManager.ActionGameSaveLoaded += OnLoaded_Snapshot;
        GooglePlaySavedGamesManager.ActionGameSaveResult += OnArrived_SavedSnapshotResult;
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded += OnLoaded_AvailableGameSavesInfos;
        GooglePlaySavedGamesManager.ActionConflict += OnActionConflict;
    }


    /// <summary>
    /// Only logs the cause, inferred from the current state; it changes no state.
    /// </summary>
    void OnActionPlayerDisconnected()
    {
        mLogStr += "\nOn-Disconnected!";
        if(mCycleStatus == GameSaveCycleStatus.AbortedConnection)
            mLogStr += " Aborted by GameLogic (Some errors occurred)!";
        else
        if(mCycleStatus == GameSaveCycleStatus.SuspendedLaunch)
            mLogStr += " Suspended.";
        else
            mLogStr += " Disconnected by ConnectionLogic! Inner conn. status: " + mCycleStatus;
    }


    void OnDestroy()
    {
        // Unsubscribing keeps the static plugin events from calling into a destroyed manager.
        Utility.OnDestroySingleton<GooglePlayServicesManager>(this, ref msThis);

        GooglePlayConnection.ActionConnectionResultReceived -= OnConnectionResultArrived;
        GooglePlayConnection.ActionPlayerDisconnected -= OnActionPlayerDisconnected;
        GooglePlaySavedGamesManager.ActionGameSaveLoaded -= OnLoaded_Snapshot;
        GooglePlaySavedGamesManager.ActionGameSaveResult -= OnArrived_SavedSnapshotResult;
        GooglePlaySavedGamesManager.ActionAvailableGameSavesLoaded -= OnLoaded_AvailableGameSavesInfos;
        GooglePlaySavedGamesManager.ActionConflict -= OnActionConflict;
    }


    /// <summary>
    /// Receives the outcome of CreateNewSnapshot from ExecuteSnapshotSaving; a result that neither
    /// succeeded nor failed changes nothing.
    /// </summary>
    void OnArrived_SavedSnapshotResult(GP_SpanshotLoadResult result)
    {
        if(result.IsSucceeded)
        {
            // The cloud now holds this device's progress, so a later sync must not add it again.
            PlayerPrefsUtility.OnGameEverMergedSnapshot_GooglePlayServices();
            // Restarts the periodic save countdown.
            mGameRegularSaveDowntimer = mGameRegularSaveDelay;
            mCycleStatus = GameSaveCycleStatus.RegularSaving;
            mIsDoneFullCycle_LoadMergeSave_Snapshot = true;// Our game is Single-Player, so only 1 user save Snapshot must be ever, We can bootstrap any sync only via this checking.
            mLogStr += " on save Snapshot done OK.";
        }
        else
        if(result.IsFailed)
        {
            mLogStr += " OnSave Snapshot FAILED (shutting down GPS connection), Response: " + result.Response + " Message: " + result.message;
            // Update keeps the connection closed from now on, until LaunchServices is called
            // again.
            mCycleStatus = GameSaveCycleStatus.AbortedConnection;

            if(mIsLogging)
                AndroidMessage.Create("GooglePlayServices Response:",
                                      "OnSave Snapshot FAILED, Response: " + result.Response.ToString() + " Message: " + result.message );
        }
    }



    /// <summary>
    /// Shows the status dot only where the slot scene allows it; outside debug mode every color
    /// except green is scaled to zero, which makes it transparent.
    /// </summary>
    void UpdateIndicator()
    {
        var sceneCasino = BE.SceneSlotGame.GetInstanceNullable();
        mGPSStatusIndicator.enabled = sceneCasino != null && sceneCasino.AllowToShowGPSIndicator();

        if(mGPSStatusIndicator.enabled == false)
        {
            foreach(var tween in mHintGPSStatus_Tweeners)
            {
                tween.enabled = false;
                tween.ResetToOriginStateAndStop();
            }
        }
        else
        {
            foreach(var tween in mHintGPSStatus_Tweeners)
                tween.enabled = true;

            // Color is defined regarding on gameflow, and on Cheatmode enabled state:
            var devMenu = DeveloperMenu.GetInstanceNullable();
            // Equals 1 when the developer menu reports debugging, else 0; multiplying a color by 0
            // also zeroes its alpha.
            float multNotDebug = devMenu != null && devMenu.IsGameDebugged() ? 1f : 0f;
            if(IsServiceInTryingConnection())
            {
                mGPSStatusIndicator.color = Color.yellow * multNotDebug;
            }
            else
            if(mCycleStatus == GameSaveCycleStatus.AbortedConnection)
            {
                mGPSStatusIndicator.color = Color.red * multNotDebug;
            }
            else
            if(mCycleStatus == GameSaveCycleStatus.AwaitingLaunch)
            {
                // Awaiting launch is drawn 1.2 times brighter than the grey used for suspended, so
                // the two states look different in debug mode.
                mGPSStatusIndicator.color = Color.grey * 1.2f * multNotDebug;
            }
            else
            if(mCycleStatus == GameSaveCycleStatus.SuspendedLaunch)
            {
                mGPSStatusIndicator.color = Color.grey * 1f * multNotDebug;
            }
            else
                mGPSStatusIndicator.color = Color.green;
        }
    }

    void UpdateUI()
    {
        UpdateIndicator();

        mGPSLogText.text = mLogStr;

        mDebugUICanvas.enabled = mIsLogging;
        if(mIsConnected == false)
        {
            // With no failure code yet and no suspension, the connection request is still pending,
            // so the elapsed wait is shown.
            if(mLogConnectionResult.Length <= 0 && mCycleStatus != GameSaveCycleStatus.SuspendedLaunch)
                mGPSStatusText.text = "G.P.S. out, hasn't responded yet. Timer : " + (int)mNotConnectedTime;
            else
            if(mCycleStatus == GameSaveCycleStatus.SuspendedLaunch)
                mGPSStatusText.text = "G.P.S. Suspended: ";
            else
                mGPSStatusText.text = "G.P.S. out: " + mLogConnectionResult;

            mGPSStatusText.text += "\nGPS Connection state: " + GooglePlayConnection.state;

            mGPSStatusText.color = Color.red;
        }
        else
        {
            mGPSStatusText.text = "G.P.S. in, connection delay: " + mConnectionGPSDelay;

            if(mCycleStatus == GameSaveCycleStatus.RegularSaving)
                mGPSStatusText.text += "\nDelay before next auto-save: " + Mathf.Clamp(mGameRegularSaveDowntimer, 0, 100500f);
            mGPSStatusText.color = Color.white;
        }
    }

    /// <summary>
    /// Runs the state machine once per frame in this order: count play time, refresh the UI, handle
    /// the timeout or stopped states, track the connection, then advance loading or saving only
    /// while the slot scene exists.
    /// </summary>
    void Update()
    {
        // Total played time grows every frame, even before launch; merges after an earlier sync
        // compare this stored total with the server copy.
        PlayerPrefsUtility.AddFloat_ApplicationPlayedTotalTime(Time.unscaledDeltaTime);

        // Only phases past the connection request count as connected, so the UI reads "out" while
        // a connection is still being set up.
        mIsConnected = GooglePlayConnection.CheckState() &&
                      mCycleStatus != GameSaveCycleStatus.AbortedConnection &&
                      mCycleStatus != GameSaveCycleStatus.SuspendedLaunch &&
                      mCycleStatus != GameSaveCycleStatus.OnRequested_Connection &&
                      mCycleStatus != GameSaveCycleStatus.AwaitingLaunch;
        UpdateUI();

        if(mCycleStatus == GameSaveCycleStatus.AwaitingLaunch)
            return;

        // Example: with a 30 s timeout, once more than 30 unscaled seconds accumulate unconnected
        // in this state, the cycle aborts.
        if(mCycleStatus == GameSaveCycleStatus.OnRequested_Connection && mNotConnectedTime > mRequestConnectionTimeout)
        {
            mCycleStatus = GameSaveCycleStatus.AbortedConnection;
            SA_Singleton<GooglePlayConnection>.Instance.Disconnect();
            mLogStr += "Aborted Connection by RequestConnectionTimeout " +  mNotConnectedTime;
            return;
        }
        else
        if(mCycleStatus == GameSaveCycleStatus.AbortedConnection || mCycleStatus == GameSaveCycleStatus.SuspendedLaunch)
        {
            // Need to disconnect CREDENTIALS:
            SA_Singleton<GooglePlayConnection>.Instance.Disconnect();
            // Disconnect is repeated every frame while aborted or suspended, and nothing else
            // runs.
            return;
        }
        else
        if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
        {
            mNotConnectedTime = 0;
        }
        else
        {
            // Time only accumulates while already waiting; a drop from any later phase restarts
            // the count at one frame and falls back to the connection-requested state, so the next
            // connection re-runs the step below.
            if(mCycleStatus == GameSaveCycleStatus.OnRequested_Connection)
                mNotConnectedTime += Time.unscaledDeltaTime;
            else
                mNotConnectedTime = Time.unscaledDeltaTime;
            mCycleStatus = GameSaveCycleStatus.OnRequested_Connection;
            return;
        }

        // Is In "SlotsGame-Scene"
        // Because Gold must be valid before Merge with New Snapshot:
        if(BE.SceneSlotGame.GetInstance() == null)
            return;

        // Before the first full cycle, each connection or reconnection starts a new load and
        // merge; after it, the cycle goes straight to periodic saving.
        if(mCycleStatus == GameSaveCycleStatus.OnRequested_Connection)
        {
            if(mIsDoneFullCycle_LoadMergeSave_Snapshot)
                mCycleStatus = GameSaveCycleStatus.RegularSaving;
            else
            {
                mLogStr += " Load AvailSaves request-1";
                mCycleStatus = GameSaveCycleStatus.OnRequestedLoad_1stPhase;
                SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadAvailableSavedGames();
            }
        }

        if(mCycleStatus == GameSaveCycleStatus.RegularSaving)
        {
            mGameRegularSaveDowntimer -= Time.unscaledDeltaTime;
            if(mGameRegularSaveDowntimer <= 0f)
                RequestSaveGame_2_GooglePlayServices( new SlotsGameSave() );
        }
    }




    /// <summary>
    /// Second load phase: fetches the chosen snapshot by its title, and OnLoaded_Snapshot receives
    /// the data.
    /// </summary>
    void LoadSnapShot(GP_SnapshotMeta meta)
    {
        mLogStr += " Load Snapshot request-2, Name: " + meta.Title + ".";
        mCycleStatus = GameSaveCycleStatus.OnRequestedLoad_2stPhase;
        SA_Singleton<GooglePlaySavedGamesManager>.Instance.LoadSpanshotByName(meta.Title);
    }


    /// <summary>
    /// Keeps whichever conflicting snapshot was modified later; on equal timestamps the plugin's
    /// main snapshot is kept.
    /// </summary>
    void OnActionConflict(GP_SnapshotConflict result)
    {
        if(mIsLogging)
            AndroidMessage.Create("OnActionConflict", 
                                  "Snapshot 1(ok) :" + result.Snapshot + "\n" + "Snapshot 2(conflict) :" + result.ConflictingSnapshot);

        var snap = result.Snapshot;
        var conflictSnap = result.ConflictingSnapshot;
        var snapToChose = snap;
        if(snap.meta.LastModifiedTimestamp < conflictSnap.meta.LastModifiedTimestamp)
            snapToChose = conflictSnap;
        result.Resolve(snapToChose);
    }



    /// <summary>
    /// Handles the listing requested from Update; only a successful reply during the first load
    /// phase advances the cycle.
    /// </summary>
    void OnLoaded_AvailableGameSavesInfos(GooglePlayResult result)
    {      
        mLogStr += " OnLoadedAvailSaves";
        if(mCycleStatus != GameSaveCycleStatus.OnRequestedLoad_1stPhase)
            mLogStr += " not a 1-St.request inner state!";

        if(result.IsSucceeded && mCycleStatus == GameSaveCycleStatus.OnRequestedLoad_1stPhase)
        {
            mLogStr += " ok,";
            // No cloud save yet, so local data is uploaded, which completes the first full cycle
            // once the save succeeds.
            if(SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count <= 0)
            {
                mLogStr += " no Snapshots on GPS (OK)!";
                RequestSaveGame_2_GooglePlayServices( new SlotsGameSave() );
            }
            else
            {
                mLogStr += " AvailSnapshots count: " + SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count;
                var targetMeta = GetTheBest_AvailableSnapshotMeta();
                if(targetMeta == null)
                {
                    mLogStr += " no suitable snapshot on GPS";
                    RequestSaveGame_2_GooglePlayServices( new SlotsGameSave() );
                }
                else
                    LoadSnapShot(targetMeta);
            }
        }
        else
        {
            // A failed listing ends the cycle as a failed load does; a stale reply changes nothing.
            if(result.IsFailed && mCycleStatus == GameSaveCycleStatus.OnRequestedLoad_1stPhase)
                mCycleStatus = GameSaveCycleStatus.AbortedConnection;
            if(mIsLogging)
            {
                string addMsg = string.Empty;
                if(mCycleStatus != GameSaveCycleStatus.OnRequestedLoad_1stPhase)
                    addMsg = "\n Error: mCycleStatus != GameSaveCycleStatus.OnRequestedLoad_1stPhase, mCycleStatus == " + mCycleStatus.ToString(); 
                if(result.IsSucceeded)
                    addMsg += "\n Internal error, unexpected sequence used."; 
                AndroidMessage.Create("GooglePlayServices Response:",
                                      "Available Game Saves Loading FAILED." + "\nResponse: " + result.Response.ToString() + "\nMessage: " + 
                                      result.message + addMsg);
            }
        }
    }
    /// <summary>
    /// A successful load goes to SlotsGameSave.MergeWithSnapshot, which updates local state and
    /// requests the next save; the current state is not checked here.
    /// </summary>
    void OnLoaded_Snapshot(GP_SpanshotLoadResult result)
    {  
        mLogStr += " OnLoadedSnapshot! ";
        if(result.IsSucceeded)
        {
            mLogStr += " OK, merging!";
            SlotsGameSave.MergeWithSnapshot(result.Snapshot);
        }
        else
        {
            // Fail:
            mLogStr += " FAIL";
            mCycleStatus = GameSaveCycleStatus.AbortedConnection;
            if(mIsLogging)
                AndroidMessage.Create("GooglePlayServices Response:", "Snapshot loading FAILED.\nResponse: "  + result.Response.ToString() + "\nMessage: " + result.message);
        }
    }


    /// <summary>
    /// Among saves whose title begins with the snapshot base name, returns the one with the largest
    /// TotalPlayedTime, keeping the first on ties; returns null if none match.
    /// </summary>
    GP_SnapshotMeta GetTheBest_AvailableSnapshotMeta()
    {
        if( SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count <= 0 )
            return null;

        GP_SnapshotMeta best = null;
        foreach(var snapMeta in SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves)
            if(snapMeta.Title.StartsWith(mcSnapshot_BaseName))// See SlotsGameSave class
                if(best == null || (best != null && best.TotalPlayedTime < snapMeta.TotalPlayedTime))
                    best = snapMeta;


        // In logging mode, lists every title when saves exist but none of them match.
        if(mIsLogging && best == null && SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count >= 1)
        {
            string msg = "Available Snapshot's count: " + SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves.Count
                + " Errative(old) snapshots: ";
            foreach(var snapMeta in SA_Singleton<GooglePlaySavedGamesManager>.Instance.AvailableGameSaves)
                msg += "\nMETA: " + snapMeta.Title;
            AndroidMessage.Create("GetTheBest_AvailableSnapshotMeta!", msg);
        }

        return best;
    }



    /// <summary>
    /// Entry point for every save, called from Update, the listing handler and SlotsGameSave; the
    /// result comes back in OnArrived_SavedSnapshotResult.
    /// </summary>
    public void RequestSaveGame_2_GooglePlayServices(SlotsGameSave save)
    {
        mCycleStatus = GameSaveCycleStatus.OnRequestedSave;
        mLogStr += " Requested saving of snapshot.";
        StartCoroutine(ExecuteSnapshotSaving(save));
    }



    /// <summary>
    /// Destroys a captured screenshot after mcKillScreenShotDelay seconds; a null texture, passed
    /// when the configured image was used, is left alone.
    /// </summary>
    System.Collections.IEnumerator KillScreenShotTextureDelayed(Texture2D tex)
    {
        if(tex == null)
            yield break;
        yield return new WaitForSeconds(mcKillScreenShotDelay);
        Destroy(tex);
    }



    /// <summary>
    /// Builds and uploads one snapshot, always under the base name that
    /// GetTheBest_AvailableSnapshotMeta matches by prefix.
    /// </summary>
    System.Collections.IEnumerator ExecuteSnapshotSaving(SlotsGameSave save)
    {             
        mCycleStatus = GameSaveCycleStatus.OnRequestedSave;

        string snapshotName = mcSnapshot_BaseName;
        string description = mcSnapshotDescirption;

        // Waiting for the end of the frame lets ReadPixels below read the fully rendered screen.
        yield return new WaitForEndOfFrame();
        Texture2D screenshot = null;
        Texture2D usedTexture = null;
        if(mSnapshotImage != null && mSnapshotImage.format == TextureFormat.RGB24)
            usedTexture = mSnapshotImage;
        else
        {
            mLogStr += "\nRejected texture for snapshot(replaced with screenshot) rejected-format: Supported only RGB24";
            int screenshotWidth = Screen.width;
            int screenshotHeight = Screen.height;
            screenshot = new Texture2D(screenshotWidth, screenshotHeight, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, screenshotWidth, screenshotHeight), 0, 0);
            screenshot.Apply();

            usedTexture = screenshot;
        }
        // The save document is sent as its XML string, and played time in thousandths: a played
        // time of 90 becomes 90000.
        SA_Singleton<GooglePlaySavedGamesManager>.Instance.CreateNewSnapshot(snapshotName, description, usedTexture, save.mDoc.ToXMLString(), 
                                                                             (long)(save.mDoc.mPlayedTime * 1000L));
        // Only a captured screenshot is scheduled for destruction; the configured image is never
        // passed here.
        StartCoroutine(KillScreenShotTextureDelayed(screenshot));

        if(mIsLogging)
        {
            string msg = "\nName: " + snapshotName +
                      "\nDesc: " + description +
                      "\nPlayedTime: " + save.mDoc.mPlayedTime +
                      "\nBytestream(string)" + save.mDoc.ToXMLString();
            AndroidMessage.Create("SnapShotSaving", msg);
        }

        mLogStr += " Snapshot Name: " + snapshotName + ". PlayedTime: " + save.mDoc.mPlayedTime + ".";
    }
};
