/*
 * Controls an in-game Google Play Services sync dialog. The menu button opens one of several
 * windows, depending on whether a connection may be tried. The OK button stores the user's
 * consent, launches the services and shows a blocker window for a short delay. Update greys out
 * the Google image while the user has not allowed GPS, and refreshes the status label while the
 * troubles-or-synched window is open. The manager is fetched in Start, which the button handlers
 * rely on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

  public class SynchGPSinGame : MonoBehaviour
  {
    private static SynchGPSinGame msThis;

    public static SynchGPSinGame GetInstance()
    {
      return msThis ?? (msThis = FindObjectOfType<SynchGPSinGame>());
    }


    [Header("Artificial delay to prevent clicks while GPS synchronize in \"jittering-way\"")]
    [Range (1f, 5f)]
    public float mBlockerGPSSynchDelay = 2f;

    public GameObject mTroublesOrSynched_GO;
    public GameObject mSynchNow_GO;
    public GameObject mNoGPSInfo_GO ;
    public GameObject mJustInGPSSynch_GO;
    public GameObject mInSynchBlocker_GO;    
    public UITexture mGoogleImage;
    public UILabel mSynchStatus;

    /// <summary>
    /// Cached consent, true if either stored flag is set. It is refreshed on Awake, on button
    /// presses, and every frame while the game is debugged.
    /// </summary>
    private bool mIsUserGPSEnabled;
    private GooglePlayServicesManager mGPSManager;
	
	void OnDestroy()
	{
		Utility.OnDestroySingleton<SynchGPSinGame>(this, ref msThis);
	}

    private void Check_UserAllowedToUse_GPS()
    {
      mIsUserGPSEnabled = PlayerPrefsUtility.IsUserAccepetedGPSConnection() ||
        PlayerPrefsUtility.GetBool_AllowUserUseGPS();
    }

    void Awake ()
    {
		Utility.OnAwakeSingleton<SynchGPSinGame>(this, ref msThis);

      Check_UserAllowedToUse_GPS();

      DisableAllWindows();
    }

    void Start()
    {            
      mGPSManager = GooglePlayServicesManager.GetInstance();
    }

    void Update()
    {
      // In debug mode the consent is re-read each frame, so stored changes show without a button
      // press.
      if (DeveloperMenu.GetInstance().IsGameDebugged())
        Check_UserAllowedToUse_GPS();

      if (mGoogleImage != null)
      {
        if (mIsUserGPSEnabled)
          mGoogleImage.color = Color.white;
        else
          mGoogleImage.color = new Color (0.65f, 0.65f, 0.65f, 1f);
      }

      if (mTroublesOrSynched_GO.activeInHierarchy)
      {
        UpdateSynchStatusText();
      }
    }
  
    private void DisableAllWindows()
    {
      mTroublesOrSynched_GO.SetActive(false);
      mSynchNow_GO.SetActive(false);
      mNoGPSInfo_GO.SetActive(false);
      mJustInGPSSynch_GO.SetActive(false);
      mInSynchBlocker_GO.SetActive(false);
    }

    public void OnDisableAllWindows() 
    {
      SoundSystem.GetInstance().OnButtonClickSound();

      DisableAllWindows();
    }

    private bool MayConnectGPS()
    {
      // A connection is offered only when the manager exists, the static check allows a try, and
      // the service is not already in its correct working state.
      return mGPSManager != null && GooglePlayServicesManager.CanTryConnectGPServices()
        && !mGPSManager.IsServiceInCorrectWorkStatus();
    }

    //----

    public void OnButtonSyncGPS_MENU()
    {
      SoundSystem.GetInstance().OnButtonClickSound();

      Check_UserAllowedToUse_GPS();

      // Must asserts that a missing manager occurs only in the editor. After that, the no-info
      // window is shown.
      if (mGPSManager == null)
      {
        Utility.Must (Utility.IsEditorPlatform(), "No Info");
        mNoGPSInfo_GO.SetActive(true);
        return;
      }

      // Exactly one of the two windows opens: the sync prompt or the status window.
      if (MayConnectGPS())
        mSynchNow_GO.SetActive(true);
      else
        mTroublesOrSynched_GO.SetActive (true);
    }

    IEnumerator DelayedDisableGPSSynchBlocker()
    {
      yield return new WaitForSeconds(mBlockerGPSSynchDelay);
      mInSynchBlocker_GO.SetActive(false);
    }

    public void OnButtonSynchGPS_OK() 
    {
      SoundSystem.GetInstance().OnButtonClickSound();

      // Both consent flags are written before the cache is refreshed, so mIsUserGPSEnabled becomes
      // true here.
      PlayerPrefsUtility.SetBool_AllowUserUseGPS();
      PlayerPrefsUtility.OnUserAccepetedGPSConnection();

      Check_UserAllowedToUse_GPS();

      UpdateSynchStatusText();

      // In the editor, this branch is taken even when MayConnectGPS is false.
      if (Utility.IsEditorPlatform() ||
        MayConnectGPS())
      {
        mGPSManager.LaunchServices();

        // The blocker covers the UI while the services start. The coroutine hides it after
        // mBlockerGPSSynchDelay seconds.
        mInSynchBlocker_GO.SetActive(true);
        StartCoroutine(DelayedDisableGPSSynchBlocker());
      }
      else this.mTroublesOrSynched_GO.SetActive (true);

        // This runs after either branch, closing the sync prompt whatever the outcome.
        this.mSynchNow_GO.SetActive (false);
    }

    public void OnButtonSynchGPS_NO() 
    {
      SoundSystem.GetInstance().OnButtonClickSound();

      DisableAllWindows();
    }
    //----

    private void UpdateSynchStatusText()
    {      
		// Checks run in order. When the service is not in its correct work status, a restart
		// message is shown, and it also asks to play online if there is no internet reachability.
		// Next comes the connecting text, then the saved text. If none of these holds, the label
		// keeps its previous text.
		if (mGPSManager == null || !mGPSManager.IsServiceInCorrectWorkStatus())
        mSynchStatus.text =
          Application.internetReachability != NetworkReachability.NotReachable ?
		    "Restart the Game to activate Google Play Services to save Game progress." :
		    "Restart the Game and play online to activate Google Play Services to save Game progress.";
      else
		if (mGPSManager.IsServiceInTryingConnection())
          mSynchStatus.text = "Connecting Google Play Services...";
        else
		if (mGPSManager.IsServiceSynchedOK())
          mSynchStatus.text = "Game progress is Saved!";
    }

  }
