/*
 * Wraps the AdColony SDK as a singleton that survives scene loads. Awake hooks the video start and
 * finish events and configures the SDK with the inspector's version string, app id and zone ids.
 * ShowVideoAd plays the first zone that has a video ready. The show-sequence flag goes up when a
 * show begins and drops when the video finishes, and a video that was shown credits the slot scene
 * and notifies the shared ad-close handler.
 */
using System;
using BE;
using UnityEngine;

public class AdColonyManager : MonoBehaviour
{
	public static AdColonyManager GetInstance()
	{
		return (msThis != null) ? (msThis) : (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<AdColonyManager>());
	}

	public bool mIsInShowAdsSequence
	{
		get;
		private set;
	}

	public bool CanShowVideo()
	{
		// Ads are off when disabled, offline or running in the editor; otherwise one zone with a
		// ready video is enough.
		if (!mEnabledAds || Application.internetReachability == NetworkReachability.NotReachable
		    || Utility.IsEditorPlatform()) return false;


		foreach (string n_zone_id in mZoneIds)
		{
			if (AdColony.IsVideoAvailable(n_zone_id))
				return true;
		}

		return false;
	}

	private void OnDestroy()
	{
		// Removes the same handlers Awake added, so a destroyed instance gets no more SDK
		// callbacks.
		Utility.OnDestroySingleton(this, ref msThis);
		AdColony.OnVideoStarted -= OnVideoStarted;
		AdColony.OnVideoFinished -= OnVideoFinished;
	}

	private void Awake()
	{
		mIsInShowAdsSequence = false;
		Utility.OnAwakeSingleton(this, ref msThis);

		AdColony.OnVideoStarted += OnVideoStarted;
		AdColony.OnVideoFinished += OnVideoFinished;
		AdColony.Configure(mEgyptSlotGame_Version, mAppId, mZoneIds);

		DontDestroyOnLoad(gameObject);
	}

	public void ShowVideoAd()
	{
		// Repeats the availability checks, then plays only the first ready zone in array order;
		// the flag is raised here as well as in OnVideoStarted.
		if (!CanShowVideo()) return;

		foreach (string n_zone_id in mZoneIds)
		{
			if (AdColony.IsVideoAvailable(n_zone_id))
			{
				mIsInShowAdsSequence = true;
				AdColony.ShowVideoAd(n_zone_id);
				break;
			}
		}
	}

	private void OnVideoStarted()
	{
		mIsInShowAdsSequence = true;
	}

	/// <summary>
	/// Rewards and closes the ad flow only when the ad was actually shown.
	/// </summary>
	private void OnVideoFinished(bool ad_was_shown)
	{
		mIsInShowAdsSequence = false;
		if (!ad_was_shown) return;

		mSceneSlotGame.OnRewardInterstitialWatched();
		ShowAds_BonusGames_or_MiniGames.GetInstance().OnClosedExternalAds(AdvertisingProviderType.Enum.AdColony);
	}



//m
	private static AdColonyManager msThis = null;
	public SceneSlotGame mSceneSlotGame;
	public string mEgyptSlotGame_Version = "version:1.0,store:google";
	public string mAppId = "YOUR_ADCOLONY_APP_ID";
	public string[] mZoneIds = new string[] { "YOUR_ADCOLONY_ZONE_ID" };

	public bool mEnabledAds = true;
}
