/*
 * Runs a countdown for a time-limited offer button and stores its end date, plus a later
 * permission date, in PlayerPrefs as DateTime binary values. TryStartTimer starts a new countdown
 * only when both stored dates have passed, and Start resumes one still running from the saved end
 * date. Update counts down in unscaled time, writes HH:MM:SS to both labels, fires a periodic
 * attention animation and plays warning sounds in the last seconds. At zero, EndTimer hides the
 * button.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class OffersTimerButtonController : MonoBehaviour
{
    /// <summary>
    /// Seconds left at or below which the loud end sound replaces the regular one.
    /// </summary>
    private const int mcMaxSeconds_Sound_LOUD   = 5;

    private static OffersTimerButtonController msThis = null;
    public static OffersTimerButtonController GetInstance()
    {
        return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<OffersTimerButtonController>());
    }

    public Text mTimerOfferButton_Text;
    public UILabel mTimerOfferBanner_Text;

    public GameObject mOffersButtonUIRoot;

    [Header ("Push here any UITweeners you have used to animate offer-timer's NGUI-components")]
    public GameObject mOffersButton_AttentionTweenersUIRoot;
    public float mAttentionAnimationDelay   = 15;
    /// <summary>
    /// Seconds until the next attention animation; zeroed while the timer is off, so it fires on
    /// the first timer frame.
    /// </summary>
    float mAttentionAnimationDowntimer;

    public int mMinimalSpinCountBeforeOffersStarts = 30;
    public double mOffersTimeGate_Seconds = 3600;
    /// <summary>
    /// Extra wait after a countdown ends before TryStartTimer may start another; the default is one
    /// day.
    /// </summary>
    public double mOffersPermissionDelay_Seconds = 3600 * 24;
    double mDownTimer;

    public GameObject mOffersBanner;
    BE.SceneSlotGame mSceneSlotGame;
    DeviceController mDeviceController;

    public bool mIsTimerOn { get; private set; }
    public System.DateTime? mDatePermissionGranted;
    public System.DateTime? mDateTimerEnd;

    public AudioClip mTimerStartedAudioClip;
    public AudioClip mTimerEndedAudioClip;

    [Range (10, 60)]
    public int mMaxSeconds_Sound_REGULAR            = 30;
    public AudioClip mTimerEndRegularSound;
    public AudioClip mTimerEndLoudSound;

    public FloatRange mTimerEndRegularSound_VolumeRange;
    public FloatRange mTimerEndLoudSound_VolumeRange;

    readonly string mcOfferskey_DateEndOffers           = "Offers_DateEndOffers";
    readonly string mcOffersKey_DatePermissionGranted   = "Offers_DatePermissionGranted";

    public void RemoveAllUsedPlayerPrefKeys_DEBUG()
    {
        PlayerPrefs.DeleteKey (mcOfferskey_DateEndOffers);
        PlayerPrefs.DeleteKey (mcOffersKey_DatePermissionGranted);
    }

    void OnDestroy()
    {
        Utility.OnDestroySingleton (this, ref msThis);
    }

    void Awake()
    {
        Utility.OnAwakeSingleton (this, ref msThis);

        // Hides the button silently before Start decides whether to resume.
        EndTimer (false);
    }

    // Use this for initialization
    void Start ()
    {
        mDeviceController   = DeviceController.GetInstance ();
        mSceneSlotGame      = BE.SceneSlotGame.GetInstance ();

        LoadDateTimers ();
        mDownTimer = 0;
        // Seconds until the saved end date; negative when it has passed or no date is saved.
        mDownTimer = GetTimeOffsetFromNow (mDateTimerEnd);

        if (mDownTimer > 0)
            StartTimerInner (mDownTimer);
        else
            EndTimer (false);
    }

    /// <summary>
    /// Both dates are rewritten relative to now: the end in downTimer seconds and permission
    /// mOffersPermissionDelay_Seconds after that. With the defaults, a start puts the end one hour
    /// out and permission 25 hours out. When Start resumes, the rewrite lands on the same two
    /// dates.
    /// </summary>
    private void StartTimerInner(double downTimer)
    {
        mDownTimer                      = downTimer;
        mIsTimerOn                      = true;
        mOffersButtonUIRoot.SetActive (true);

        var dateNow_Offers_Button       = System.DateTime.Now.AddSeconds (downTimer);
        var dateNow_Offers_Permission   = System.DateTime.Now.AddSeconds (mOffersPermissionDelay_Seconds + downTimer);

        PlayerPrefsUtility.SetLong (mcOfferskey_DateEndOffers,      dateNow_Offers_Button     .ToBinary ());
        PlayerPrefsUtility.SetLong (mcOffersKey_DatePermissionGranted, dateNow_Offers_Permission .ToBinary ());
    }

    public bool IsOffersBannerActive()
    {
        return mOffersBanner.activeSelf;
    }

    public void DisableOffersBanner()
    {
        mOffersBanner.SetActive(false);
    }

    public void EnableOffersBanner()
    {
		var slotGame				= mSceneSlotGame.GetSelectedSlotGame ();
		// Refuses while a bonus or mini game is active, the reels spin or the splash stack holds
		// an item.
		if (mDeviceController.IsAnyBonusGameOrMiniGameActive() || slotGame.IsSpining() || slotGame.HasAnyActiveItemInSplashStack() == true)
			return;

        mOffersBanner.SetActive(true);
        SoundSystem.GetInstance().OnButtonClickSound();
    }

    public bool TryStartTimer()
    {
        LoadDateTimers ();

        // Missing dates count as passed, so a first run can start at once.
        if (GetTimeOffsetFromNow (mDateTimerEnd) < 0 && GetTimeOffsetFromNow (mDatePermissionGranted) < 0)
        {
            if ( mTimerStartedAudioClip != null )
                SoundSystem.GetInstance ().SoundPlay ( mTimerStartedAudioClip, 1f, -1f );

            StartTimerInner (mOffersTimeGate_Seconds);
            return true;
        }

        return false;
    }

    void EndTimer(bool canPlayEndSound)
    {
        // The end sound plays only if the button was showing, so EndTimer from Awake or Start
        // stays silent.
        if ( mOffersButtonUIRoot.activeSelf && mTimerEndedAudioClip != null && canPlayEndSound )
            SoundSystem.GetInstance ().SoundPlay ( mTimerEndedAudioClip, 1f, -1f );

        mOffersButtonUIRoot.SetActive (false);
        mIsTimerOn  = false;
        mDownTimer  = 0;
    }

    void StartAtentionAnimationSingleShot()
    {
        mOffersButton_AttentionTweenersUIRoot.SetActive (true);
        float maxDuration = 0;

        UnityUI_Tweener[] tweeners = mOffersButton_AttentionTweenersUIRoot.GetComponentsInChildren<UnityUI_Tweener> (true);
        foreach (var t in tweeners)
        {
            t.StartPlayForward ();
            maxDuration = Math.Max (maxDuration, t.GetMaxDurationSingleShot ());
        }

        // Waits the delay plus the longest tweener's single run, e.g. 15 + 2 = 17 seconds.
        mAttentionAnimationDowntimer = mAttentionAnimationDelay + maxDuration;
    }

    void Update ()
    {
        if (!mIsTimerOn)
        {
            mAttentionAnimationDowntimer = 0;
            return;
        }

        mAttentionAnimationDowntimer -= Time.deltaTime;

        if (mAttentionAnimationDowntimer <= 0 && !DeviceController.GetInstance ().IsAnyBonusGameOrMiniGameActive ())
            StartAtentionAnimationSingleShot ();

        // Unscaled time, so Time.timeScale does not slow or speed the countdown.
        mDownTimer -= Time.unscaledDeltaTime;
        if(mDownTimer <= 0)
        {
            EndTimer (true);
            return;
        }

        TimeSpan timeSpan		    = TimeSpan.FromSeconds (mDownTimer);
        string timerStr			    = string.Format("{0:D2}:{1:D2}:{2:D2}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
        // Must run before the labels are updated, because it compares the new string with the old
        // button text.
        ProcessSoundEventsForTimer (timerStr, timeSpan);

        mTimerOfferButton_Text.text = timerStr;
        mTimerOfferBanner_Text.text = timerStr;

        if(DeviceController.GetInstance ().IsAnyBonusGameOrMiniGameActive())
            DisableOffersBanner ();
    }

    void ProcessSoundEventsForTimer (string newTimerStr, TimeSpan leftSecondsTimeSpan)
    {
        // Matching text means the displayed second has not changed, so each second triggers at
        // most one sound.
        if (mTimerOfferButton_Text.text.Equals (newTimerStr, StringComparison.OrdinalIgnoreCase))
            return;

        // we're not aloowing sound events to play when any bonus games are showningBonusSelector
        if (BonusGames_SelectorUpgrader.GetInstance ().IsAnyBonusGameActive() || BonusGameX2_GuessCard.GetInstance().IsBonusGameActiveNow())
            return;


        // Truncates, so 17.6 seconds left counts as 17.
        int leftSeconds = (int)leftSecondsTimeSpan.TotalSeconds;
        // The regular sound plays strictly between the loud limit and mMaxSeconds_Sound_REGULAR,
        // its volume moving from the range minimum at that max toward the maximum at 5 seconds.
        // From 5 down to 0, the loud sound ramps the same way.
        if (mTimerEndRegularSound != null && leftSeconds < mMaxSeconds_Sound_REGULAR && leftSeconds > mcMaxSeconds_Sound_LOUD)
        {
            float volumeLerp = Utility.LerpClamp (mTimerEndRegularSound_VolumeRange.mMin, mTimerEndRegularSound_VolumeRange.mMax, mMaxSeconds_Sound_REGULAR, mcMaxSeconds_Sound_LOUD, leftSeconds);
            SoundSystem.GetInstance ().PlayAudioClip_NonFiltered (mTimerEndRegularSound, Vector3.zero, -1f, volumeLerp);
        }
        else if(mTimerEndLoudSound != null && leftSeconds >= 0 && leftSeconds <= mcMaxSeconds_Sound_LOUD)
        {
            float volumeLerp = Utility.LerpClamp (mTimerEndLoudSound_VolumeRange.mMin, mTimerEndLoudSound_VolumeRange.mMax, mcMaxSeconds_Sound_LOUD, 0, leftSeconds);
            SoundSystem.GetInstance ().PlayAudioClip_NonFiltered (mTimerEndLoudSound, Vector3.zero, -1f, volumeLerp);
        }
    }

    System.DateTime? LoadTimerFromsPrefs(string key)
    {
        if (!PlayerPrefs.HasKey(key))
            return null;

        return System.DateTime.FromBinary (PlayerPrefsUtility.GetLong(key, 0));
    }

    double GetTimeOffsetFromNow(System.DateTime? date)
    {
        // A null date maps to a fixed negative value, so a missing date reads as one already
        // passed.
        return date != null ? date.Value.Subtract (System.DateTime.Now).TotalSeconds : -100500.0;
    }

    void LoadDateTimers()
    {
        mDateTimerEnd           = LoadTimerFromsPrefs (mcOfferskey_DateEndOffers);
        mDatePermissionGranted  = LoadTimerFromsPrefs (mcOffersKey_DatePermissionGranted);
    }
}
