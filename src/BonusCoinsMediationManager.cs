/*
 * Routes the bonus-coins buttons to ad providers. The offer-wall button goes only to TapJoy. The
 * video button walks the provider order set in the inspector, shows the first provider that is
 * ready, then stops. Start looks up the provider singletons and checks the order list.
 */
using BE;
using UnityEngine;

public class BonusCoinsMediationManager : MonoBehaviour
{
	public static BonusCoinsMediationManager GetInstance()
	{
		return (msThis != null) ? (msThis) : (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<BonusCoinsMediationManager>());
	}

	private void Awake()
	{
		Utility.OnAwakeSingleton(this, ref msThis);
	}

	private void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}

	private void Start()
	{
		mTapjoyManager = TapJoyManager.GetInstance();
		mAppLovinManager = AppLovinManager.GetInstance();
		mAdColonyManager = AdColonyManager.GetInstance();

		// The order must name at least one provider, and AdMob or AdDUMMY entries are rejected
		// because the video switch has no case for them.
		Utility.Must( mBonusCoinsMediationOrder.Length >= 1, "No Info" );

		foreach (AdvertisingProviderType.Enum item in mBonusCoinsMediationOrder)
		{
			Utility.Must( item != AdvertisingProviderType.Enum.AdDUMMY && item != AdvertisingProviderType.Enum.AdMob, "No Info" );
		}
	}

	public void OnButton_BonusCoinsOfferWall_Pressed()
	{
		if (mTapjoyManager.CanShowAdsNow(TapJoyManager.AdTypeTapJoy.OfferWall))
		{
			mTapjoyManager.OnTryShowAds(TapJoyManager.AdTypeTapJoy.OfferWall);
		}
	}

	public void OnButton_BonusCoinsVideo_Pressed()
	{
		// Example: with order [TapJoy, AppLovin], a TapJoy video is used if ready, otherwise
		// AppLovin; if neither is ready the press does nothing.
		foreach (AdvertisingProviderType.Enum m_advertising_provider in mBonusCoinsMediationOrder)
		{
			switch (m_advertising_provider)
			{
				case AdvertisingProviderType.Enum.AppLovin:
					if (mAppLovinManager.CanShowRewardInterstitial())
					{
						// The slot scene is told of the press before the AppLovin and AdColony
						// shows; the TapJoy path skips this call.
						SceneSlotGame.GetInstance().OnBonusVideoButtonPressed();
						mAppLovinManager.ShowRewardInterstitial();
						return;
					}
					break;

				case AdvertisingProviderType.Enum.AdColony:
					if (mAdColonyManager.CanShowVideo())
					{
						SceneSlotGame.GetInstance().OnBonusVideoButtonPressed();
						mAdColonyManager.ShowVideoAd();
						return;
					}
					break;

				case AdvertisingProviderType.Enum.TapJoy:
					if (mTapjoyManager.CanShowAdsNow(TapJoyManager.AdTypeTapJoy.Video_Regular))
					{
						mTapjoyManager.OnTryShowAds(TapJoyManager.AdTypeTapJoy.Video_Regular);
						return;
					}
					break;

				default:
					break;
			}
		}
	}



//m
	private static BonusCoinsMediationManager msThis = null;

	public AdvertisingProviderType.Enum[] mBonusCoinsMediationOrder;

	private TapJoyManager mTapjoyManager;
	private AppLovinManager mAppLovinManager;
	private AdColonyManager mAdColonyManager;
}
