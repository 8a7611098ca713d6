using System;
using BE;
using UnityEngine;

public class AppLovinManager : MonoBehaviour
{
	public static AppLovinManager GetInstance()
	{
		return (msThis != null) ? (msThis) : (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<AppLovinManager>());
	}

	public bool mIsInShowAdsSequence
	{
		get;
		private set;
	}

	private void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}

	public bool CanShowRewardInterstitial()
	{
		if (!mEnabledAds || Application.internetReachability == NetworkReachability.NotReachable
			|| Utility.IsEditorPlatform()) return false;

		return AppLovin.IsIncentInterstitialReady();
	}

	private void Awake()
	{
		mIsInShowAdsSequence = false;

		Utility.OnAwakeSingleton(this, ref msThis);

		// In the editor the SDK is never set up, and CanShowRewardInterstitial already returns
		// false there.
		if (Utility.IsEditorPlatform()) return;

		// AppLovin reports events by name to this GameObject, which then reaches
		// onAppLovinEventReceived; renaming the object breaks the callbacks.
		AppLovin.SetUnityAdListener(this.gameObject.name);	// tells AppLovin to message the GameObject with this script when video ads events occur
		AppLovin.SetSdkKey(mSDKKey);
		AppLovin.InitializeSdk();
		PreloadInterstitial();
		PreloadRewardedInterstitial();
	}

	private void PreloadInterstitial()
	{
		AppLovin.PreloadInterstitial();
	}

	private void PreloadRewardedInterstitial()
	{
		AppLovin.LoadRewardedInterstitial();
	}

	public void ShowRewardInterstitial()
	{
		if (AppLovin.IsIncentInterstitialReady())
		{
			// We have a rewarded interstitial ad loaded and ready to be served at this point

			AppLovin.ShowRewardedInterstitial();		// Show a rewarded interstitial ad
			// Starts loading the next rewarded ad straight after showing this one.
			PreloadRewardedInterstitial();
		}
		else
		{
			Utility.DebugWarning("APP LOVIN Rewarded INTERSTITIAL ADD HAS NOT BEEN LOADED");
		}
	}

	/// <summary>
	/// Events are matched by substring, so one event string can hit several branches.
	/// </summary>
	private void onAppLovinEventReceived(string ev)
	{
		if (ev.Contains("REWARDAPPROVEDINFO"))
		{
			// The reward has been verified

			OnWatchedAds();
		}
		else if (ev.Contains("LOADEDREWARDED"))
		{
			// A rewarded interstitial ad has been successfully loaded
		}
		else if (ev.Contains("LOADREWARDEDFAILED"))
		{
			// A rewarded interstitial ad failed to load

			PreloadRewardedInterstitial();		// just load the next ad
		}
		else if (ev.Contains("HIDDENREWARDED"))
		{
			// A rewarded interstitial ad has been closed; its reward came with REWARDAPPROVEDINFO
		}

		// Any closed ad, rewarded or plain, ends the show sequence without a reward.
		if (ev.Contains("HIDDEN"))
		{
			mIsInShowAdsSequence = false;
		}
	}

	private void OnWatchedAds()
	{
		mIsInShowAdsSequence = false;

		SceneSlotGame.GetInstance().OnRewardInterstitialWatched();
		ShowAds_BonusGames_or_MiniGames.GetInstance().OnClosedExternalAds(AdvertisingProviderType.Enum.AppLovin);
		PreloadRewardedInterstitial();
	}

	//m
	private static AppLovinManager msThis = null;
	public string mSDKKey = "YOUR_APPLOVIN_SDK_KEY";

	public bool mEnabledAds = true;
}
