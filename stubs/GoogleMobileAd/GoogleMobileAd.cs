// Stand-in for Stan's Assets Google Mobile Ad (AdMob): an interstitial loads when online, shows when asked and closes 3 s later.
using System;

public interface GoogleMobileAdInterface
{
	Action OnInterstitialLoaded { get; set; }
	Action OnInterstitialOpened { get; set; }
	Action OnInterstitialClosed { get; set; }

	void LoadInterstitialAd();
	void ShowInterstitialAd();
}

public static class GoogleMobileAd
{
	public const float mcShowSeconds = 3f;

	static AdMobController msController = new AdMobController();

	public static GoogleMobileAdInterface controller { get { return msController; } }

	public static void Init()
	{
		Console.WriteLine("[ads] admob init");
	}

	class AdMobController : GoogleMobileAdInterface
	{
		bool mIsLoaded;

		public Action OnInterstitialLoaded { get; set; }
		public Action OnInterstitialOpened { get; set; }
		public Action OnInterstitialClosed { get; set; }

		public void LoadInterstitialAd()
		{
			if(!ServiceTicker.IsOnline())
			{
				Console.WriteLine("[ads] admob interstitial load: offline");
				return;
			}
			Console.WriteLine("[ads] admob interstitial load");
			ServiceTicker.After(0f, () =>
			{
				mIsLoaded = true;
				foreach(var h in ServiceTicker.Live(OnInterstitialLoaded))
					h();
			});
		}

		public void ShowInterstitialAd()
		{
			if(!mIsLoaded || !ServiceTicker.IsOnline())
			{
				Console.WriteLine("[ads] admob interstitial not ready");
				return;
			}
			mIsLoaded = false;
			Console.WriteLine("[ads] admob interstitial shown");
			// The ad closes by itself after mcShowSeconds, while a real AdMob interstitial stays
			// until the user dismisses it.
			ServiceTicker.ShowAd(mcShowSeconds, () =>
			{
				foreach(var h in ServiceTicker.Live(OnInterstitialOpened))
					h();
			}, () =>
			{
				Console.WriteLine("[ads] admob interstitial closed");
				foreach(var h in ServiceTicker.Live(OnInterstitialClosed))
					h();
			});
		}
	}
}
