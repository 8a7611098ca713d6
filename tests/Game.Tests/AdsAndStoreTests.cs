/*
 * Drives the game through a test host with scripted steps ("wait" seconds, "tap" a named button),
 * then checks the log text that Do returns, the shown buttons and texts, the audio volume and the
 * stored gold. Each test starts a fresh host. Passing one prefs path to two Start calls makes the
 * second call a later launch of the same player, which is how first-launch-only behaviour is
 * checked. Ad networks are switched off through their managers' mEnabledAds to walk the mediation
 * order. Purchases stay unpaid until TestCompletePurchase marks the product paid, so a tap alone
 * only logs a refusal.
 */
using BE;
using TapjoyUnity;
using UnityEngine;
using Xunit;

// J3, J18, J20, J21, J28, J30: ads, bonus coins, the store, rating and analytics, as a new user meets them.
public class AdsAndStoreTests
{
	/// <summary>
	/// Full product ids are this plus a suffix: Pay(host, "2") completes prefix + "coin_package_2",
	/// and "rooms1" gives the open-all-rooms product.
	/// </summary>
	static string Sku { get { return AndroidPaymentManager.GetInstance().mSKUPrefixWithVersion + "coin_package_"; } }

	static long Gold()
	{
		return PlayerPrefsUtility.GetLong_Gold();
	}

	/// <summary>
	/// The game started again after a first launch that was closed at once: no start ad, no gap running.
	/// </summary>
	static Host.GameHost SecondLaunchInRoom()
	{
		// A throwaway first launch on this prefs path uses up the first-launch start ad, so the
		// launch below starts without one.
		string prefs = TestHost.NewPrefsPath();
		TestHost.Start(prefs).Do("wait 0.1");
		var host = TestHost.Start(prefs);
		// It then enters room 0, with 3 s for the room to come up.
		host.Do("wait 0.5", "tap Room0", "wait 3");
		return host;
	}

	static void Pay(Host.GameHost host, string skuSuffix)
	{
		// Without this the store refuses the purchase as unpaid, as the purchase tests show; the
		// 0.1 s wait lets the game take the completed purchase before the caller checks gold.
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.TestCompletePurchase(Sku + skuSuffix);
		host.Do("wait 0.1");
	}

	// ---- J21 interstitials ----

	[Fact]
	public void FirstLaunchShowsTheStartAdBehindTheBlockerWithSoundOff_ThenPlayGoesOn()
	{
		string prefs = TestHost.NewPrefsPath();
		var host = TestHost.Start(prefs);
		Assert.Contains("[ads] admob interstitial shown", host.Do("wait 0.5"));
		// The ad mutes the game and covers it: volume is 0 and a tap on the lobby is reported as
		// blocked.
		Assert.Equal(0f, AudioListener.volume);
		Assert.Contains("tap Room0: blocked", host.Do("tap Room0"));

		Assert.Contains("interstitial closed", host.Do("wait 3"));
		// Volume comes back to 1 half a second after the ad closes.
		host.Do("wait 0.5");
		Assert.Equal(1f, AudioListener.volume);
		host.Do("tap Room0", "wait 3");
		Assert.True(host.ButtonShown("SpinButton"));

		// Only the first launch has it.
		host = TestHost.Start(prefs);
		// The same prefs path makes this a later launch, and the volume stays at 1 as well.
		Assert.DoesNotContain("interstitial shown", host.Do("wait 1"));
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void LobbyReturnShowsAnAd_ThenNoneDuringTheAdMobCooldown()
	{
		var host = SecondLaunchInRoom();
		// Leaving for the lobby shows an ad within 4 s; after re-entering a room, a second return
		// straight away shows none, because the cooldown since the first ad is still running.
		Assert.Contains("interstitial shown", host.Do("tap MenuButton", "tap ToLobbyButton", "wait 4"));
		host.Do("tap Room0", "wait 3");
		Assert.DoesNotContain("interstitial shown", host.Do("tap MenuButton", "tap ToLobbyButton", "wait 1"));
	}

	[Fact]
	public void LevelPopUpShowsAMediatedAd_ThenNoneWithinTheGapBetweenTwoAds()
	{
		var host = SecondLaunchInRoom();
		var scene = SceneSlotGame.GetInstance();
		// A large experience gain makes the spin end in a level-up, whose pop-up brings the
		// mediated ad within 12 s.
		LevelSystem.GetInstance().AddLevelExperience(100000);
		Assert.Contains("interstitial shown", host.Do("tap SpinButton", "wait 12"));
		Assert.True(host.ButtonShown("LevelUp_PopUp_ButtonCollect"));

		// AdColony could show one, but the gap since this ad holds them all back.
		host.Do("wait 4", "tap LevelUp_PopUp_ButtonCollect");
		Assert.True(AdColonyManager.GetInstance().CanShowVideo());
		Assert.False(scene.CanShow_MediatedAds());
	}

	[Fact]
	public void StartAdStartsTheGapBetweenTwoAds()
	{
		var host = TestHost.Start();
		host.EnterRoom();
		var scene = SceneSlotGame.GetInstance();
		// A fresh launch has just run its start ad, so mediated ads are held back even with a
		// video ready; 65 s later the gap is over.
		Assert.True(AdColonyManager.GetInstance().CanShowVideo());
		Assert.False(scene.CanShow_MediatedAds());
		host.Do("wait 65");
		Assert.True(scene.CanShow_MediatedAds());
	}

	[Fact]
	public void ExitShowsTheExitAdThenQuits()
	{
		var host = TestHost.Start();
		host.EnterRoom();
		Assert.Contains("interstitial shown", host.Do("tap MenuButton", "tap ExitButton", "wait 1"));
		// The quit waits for the exit ad: the host has not ended while the ad mutes and blocks the
		// game, and it does end once the ad closes within 3 s.
		Assert.False(host.Ended);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Contains("tap SpinButton: blocked", host.Do("tap SpinButton"));
		Assert.Contains("game quit", host.Do("wait 3"));
		Assert.True(host.Ended);
	}

	[Fact]
	public void OfflineThereAreNoAdsNorPurchases_AndExitQuitsAtOnce()
	{
		var host = TestHost.Start(offline: true);
		// Every ad and store entry point is tried offline; the regex matches any [ads] log line
		// that reports something shown.
		string run = host.Do("wait 1", "tap Room0", "wait 3", "tap BonusCoinsButton", "tap BonusCoinsOfferWallButton",
			"tap BuyCoinsButton", "tap BuyCoinPackage_1", "tap BuyCoinsBanner_Close", "wait 4");
		Assert.DoesNotMatch(@"\[ads\].* shown", run);
		Assert.DoesNotContain("[store] purchase", run);
		Assert.Equal(3000, Gold());
		// Offline there is no exit ad, so 0.2 s is enough for the quit.
		Assert.Contains("game quit", host.Do("tap MenuButton", "tap ExitButton", "wait 0.2"));
	}

	// ---- J20 bonus coins ----

	[Fact]
	public void BonusCoinsVideoPaysTheRewardOnce()
	{
		var host = TestHost.Start();
		host.EnterRoom();
		long before = Gold();
		Assert.Contains("applovin rewarded shown", host.Do("tap BonusCoinsButton"));
		// Its events run the reward once, which asks for the next video once.
		Assert.Single(host.Do("wait 5").Split('\n'), line => line.Contains("applovin rewarded load"));
		// The reward is the scene's mVideoRewardBonusCoins, added once.
		Assert.Equal(before + SceneSlotGame.GetInstance().mVideoRewardBonusCoins, Gold());
	}

	[Fact]
	public void BonusCoinsVideoFollowsTheMediationOrder()
	{
		var host = TestHost.Start();
		host.EnterRoom();
		long before = Gold();
		// With the first network off, the button falls through to the second, which also pays the
		// bonus.
		AppLovinManager.GetInstance().mEnabledAds = false;
		Assert.Contains("adcolony video shown", host.Do("tap BonusCoinsButton", "wait 4"));
		Assert.Equal(before + SceneSlotGame.GetInstance().mVideoRewardBonusCoins, Gold());

		// With both off, the third network's video ends on the earned-gold banner instead of
		// paying at once.
		AdColonyManager.GetInstance().mEnabledAds = false;
		Assert.Contains("tapjoy VideoPlacement shown", host.Do("tap BonusCoinsButton", "wait 4"));
		Assert.NotNull(host.Shown("EndPlacementBanner_GoldAmountText"));
	}

	[Fact]
	public void VideoNotStartedFromTheBonusButtonPaysNothing()
	{
		var host = TestHost.Start();
		host.EnterRoom();
		long before = Gold();
		// Shown straight from the manager, the video plays to the end, but the bonus button never
		// asked for it, so gold is unchanged.
		AdColonyManager.GetInstance().ShowVideoAd();
		Assert.Contains("adcolony video watched", host.Do("wait 4"));
		Assert.Equal(before, Gold());

		// Nor does one that ended unshown, though the bonus button asked for it.
		SceneSlotGame.GetInstance().OnBonusVideoButtonPressed();
		// false reports the video as not finished; the bonus request just before it must not turn
		// that into a reward.
		AdColony.OnVideoFinished(false);
		host.Do("wait 0.1");
		Assert.Equal(before, Gold());
	}

	[Fact]
	public void OfferWallEndsWithTheEarnedBanner_AndCollectTurnsItIntoGold()
	{
		var host = TestHost.Start();
		host.EnterRoom();
		long before = Gold();
		host.Do("tap BonusCoinsOfferWallButton", "wait 4");
		// The banner text is the amount itself, so it is parsed to check the credit below.
		int earned = int.Parse(host.Shown("EndPlacementBanner_GoldAmountText"));
		Assert.True(earned > 0);

		host.Do("tap TapJoy_CollectGold", "wait 0.1");
		Assert.Equal(before + earned, Gold());
		// Collecting spends the whole balance: it is back to 0 and the banner is gone.
		Assert.Equal(0, Tapjoy.msBalance);
		Assert.Null(host.Shown("EndPlacementBanner_GoldAmountText"));

		// Offers gone while the start banner shows: the banners come down again.
		host.Do("wait 1", "tap BonusCoinsOfferWallButton");
		Assert.NotNull(host.Shown("TapJoy_StartPlacementBanner_Title"));
		TapJoyManager.GetInstance().mEnabledAds = false;
		host.Do("wait 1");
		Assert.Null(host.Shown("TapJoy_StartPlacementBanner_Title"));
		// A menu tap that is not reported as blocked shows nothing is left covering the game.
		Assert.DoesNotContain("blocked", host.Do("tap MenuButton"));
	}

	// ---- J18, J3 purchases ----

	[Fact]
	public void BuyCoinsBannerShowsThePackages_APaidPackageIsCreditedOnceAndConsumed()
	{
		var host = TestHost.Start();
		host.EnterRoom();
		host.Do("tap BuyCoinsButton");
		Assert.Equal("$ 1.99", host.Shown("BuyCoinPackage_1_Dollars"));
		Assert.Equal("10000", host.Shown("BuyCoinPackage_1_Gold"));
		Assert.Equal("$ 39.99", host.Shown("BuyCoinPackage_6_Dollars"));
		Assert.Equal("200000", host.Shown("BuyCoinPackage_6_Gold"));

		long before = Gold();
		// A tap alone logs a refusal, credits nothing and leaves the purchase record at "null".
		Assert.Contains("[store] purchase " + Sku + "2 refused: unpaid", host.Do("tap BuyCoinPackage_2", "wait 0.1"));
		Assert.Equal(before, Gold());
		// Index 1 holds package 2's record: "null" before payment, "consumed" once it is credited.
		Assert.Equal("null", PurchaseParams.GetPlayerPrefsValue(1));
		Pay(host, "2");
		// Package 2 is worth 15000 gold, and after consumption the inventory no longer lists it as
		// purchased.
		Assert.Equal(before + 15000, Gold());
		Assert.Equal("consumed", PurchaseParams.GetPlayerPrefsValue(1));
		Assert.False(SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.IsProductPurchased(Sku + "2"));
	}

	[Fact]
	public void OpenAllRoomsGoesToTheStore_UnpaidKeepsRoomsLocked_PaidOpensEveryRoom()
	{
		var host = TestHost.Start();
		// 6 s covers the lobby coming up; the unpaid tap leaves room 4 locked.
		string run = host.Do("wait 6", "tap OpenAllRoomsPurchaseButtons0", "tap BuyOpenAllRoomsBanner_Buy", "wait 0.1");
		Assert.Contains("[store] purchase " + Sku + "rooms1 refused: unpaid", run);
		Assert.False(PlayerPrefsRoomProgress.IsOpenedRoom(4));

		long before = Gold();
		Pay(host, "rooms1");
		// Payment hides the offer and opens the rooms without adding gold; room 4 then loads to
		// the spin screen.
		Assert.False(host.ButtonShown("OpenAllRoomsPurchaseButtons0"));
		Assert.Equal(before, Gold());
		host.Do("tap Room4", "wait 3");
		Assert.True(host.ButtonShown("SpinButton"));
	}

	// ---- J28, J30 ----

	[Fact]
	public void RateButtonOpensTheStoreRatingPage()
	{
		var host = TestHost.Start();
		host.EnterRoom();
		// The log line carries the store URL that the reward system holds.
		Assert.Contains("[rate] open " + RewardSystem.GetInstance().mAndroid_PlayMarket_AppURL, host.Do("tap MenuButton", "tap RateButton"));
	}

	[Fact]
	public void AnalyticsStartsItsSessionWithTheScene()
	{
		// Sent is static and outlives each host, so it is emptied first; after 0.1 s the only
		// entry is the single start event.
		GoogleAnalytics.Sent.Clear();
		TestHost.Start().Do("wait 0.1");
		Assert.Equal(new[] { "start tracking" }, GoogleAnalytics.Sent);
	}
}
