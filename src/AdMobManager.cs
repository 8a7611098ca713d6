/*
 * Drives AdMob interstitials through the GoogleMobileAd controller as a singleton. Awake
 * initialises the controller, wires its closed, loaded and opened callbacks and requests the first
 * ad. Showing needs a loaded ad and an expired cooldown timer, which Update counts down every
 * frame. Closing an ad notifies the shared ad-close handler, restarts the cooldown and requests
 * the next ad.
 */
using System;
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
	public static AdMobManager GetInstance()
	{
		return (msThis != null) ? (msThis) : (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<AdMobManager>());
	}

	public bool mIsInShowAdsSequence
	{
		get;
		private set;
	}

	public bool CanShowAds(bool ignoreTimer = false)
	{
		if (!mEnabledAds || !mIsLoadedAd || Application.internetReachability == NetworkReachability.NotReachable
		       || Utility.IsEditorPlatform()) return false;
		// The timer starts at -1, so the first loaded ad can show at once; ignoreTimer bypasses
		// only the cooldown, not the other checks.
		return ignoreTimer || mWatchVideoForbiddenDownTimer <= 0.01f;
	}

	private void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}

	private void Awake()
	{
		mIsInShowAdsSequence = false;
		mIsLoadedAd = false;

		mWatchVideoForbiddenDownTimer = -1f;

		Utility.OnAwakeSingleton(this, ref msThis);

		InitializeAdMob();
	}

	public void ShowInterstitial(bool ignoreTimer = false)
	{
		if (!CanShowAds(ignoreTimer)) return;
		mIsInShowAdsSequence = true;

		GoogleMobileAd.controller.ShowInterstitialAd();
		// A huge value blocks further shows while this ad is up; the closed callback replaces it
		// with the real delay.
		mWatchVideoForbiddenDownTimer = 100500f;
	}

	private void InitializeAdMob()
	{
		GoogleMobileAd.Init();

		GoogleMobileAd.controller.OnInterstitialClosed = OnAdmob_ClosedAd;
		GoogleMobileAd.controller.OnInterstitialLoaded = OnAdmob_LoadedAd;
		GoogleMobileAd.controller.OnInterstitialOpened = OnAdmob_OpenedAd;

		GoogleMobileAd.controller.LoadInterstitialAd();
	}

	private void Update()
	{
		mWatchVideoForbiddenDownTimer -= Time.deltaTime;
	}

	private void OnAdmob_ClosedAd()
	{
		mIsInShowAdsSequence = false;

		ShowAds_BonusGames_or_MiniGames.GetInstance().OnClosedExternalAds(AdvertisingProviderType.Enum.AdMob);

		// Example: with the default 45, CanShowAds without ignoreTimer returns false until Update
		// has subtracted 45 seconds of frame time.
		mWatchVideoForbiddenDownTimer = mWatchBetween2AdsDelay;

		mIsLoadedAd = false;
		GoogleMobileAd.controller.LoadInterstitialAd();
	}

	private void OnAdmob_LoadedAd()
	{
		mIsLoadedAd = true;
	}

	private void OnAdmob_OpenedAd()
	{
		mIsInShowAdsSequence = true;
		GoogleMobileAd.controller.LoadInterstitialAd();
	}

	//m
	private static AdMobManager msThis = null;

	[Header("To prevent too frequent Ads showing - set this bigger")]
	[Range(0f, 120f)]
	public float mWatchBetween2AdsDelay = 45f;

	private float mWatchVideoForbiddenDownTimer;

	private bool mIsLoadedAd;

	public bool mEnabledAds = true;
}
