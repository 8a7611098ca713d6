using System;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// J26 developer menu, J29 frame-rate control, J31 input filter, J33 cosmetic helpers.
public class DeveloperAndDeviceTests
{
	static GameObject Named(string name)
	{
		return Player.AllGameObjects().First(go => go.name == name);
	}

	/// <summary>
	/// Only a test builds the scene debugged; the flag does not outlive the start.
	/// </summary>
	static GameHost StartDebugged()
	{
		SlotScene.Debugged = true;
		try
		{
			var host = TestHost.Start(seed: 1);
			host.EnterRoom();
			return host;
		}
		finally
		{
			SlotScene.Debugged = false;
		}
	}

	// ---- J26 ----

	[Fact]
	public void ReleaseMenuStaysHidden()
	{
		var host = TestHost.Start(seed: 1);
		host.Do("wait 6");
		var dev = DeveloperMenu.GetInstance();

		Assert.False(dev.IsGameDebugged());
		Assert.Contains("tap DeveloperMenuButtons0: inactive", host.Do("tap DeveloperMenuButtons0"));
		dev.OnButton_HideUnhide_DeveloperButtonsInSlots();
		Assert.True(dev.IsHidedDebugButtons());
		Assert.False(dev.IsAnyDevMenuActiveNow());
		Assert.Null(host.Shown("TimeParamsLogText"));
	}

	[Fact]
	public void DebugBuildMenuSetsGoldAndForcesAJackpotSplash()
	{
		var host = StartDebugged();
		Assert.StartsWith("FPS: Target: 25", host.Shown("TimeParamsLogText"));
		host.Do("tap DeveloperMenuButtons0", "tap DeveloperMenuButtons1", "wait 0.1");
		Assert.True(host.ButtonShown("SetTesingLinesNoWin"));

		// Gold cycles 0, 100, ...; it is stored at once.
		host.Do("tap OnButtonSwitch_Gold", "tap OnButtonSwitch_Gold", "wait 1");
		Assert.Equal(100L, PlayerPrefsUtility.GetLong_Gold());
		Assert.Equal("100", host.Shown("GoldBalanceText"));
		Assert.Equal("100 $", host.Shown("Status_DebugGoldAmount"));

		// Jackpot forced, wilds at 200: the first big win shows the jackpot banner.
		host.Do("tap OnButtonSwitch_SwitchJackpot", "tap OnButtonSwitch_SymbolWild", "tap OnButtonSwitch_SymbolWild",
			"tap OnButtonSwitch_SymbolWild", "tap OnButtonSwitch_SymbolWild", "wait 0.1");
		Assert.Equal("ON", host.Shown("Status_WINs_Jakcpot_Debug"));
		Assert.Equal("200", host.Shown("Status_WildImage_Chance"));
		host.Do("tap DeveloperMenuButtons1", "tap SpinButton", "wait 0.5");

		// The debug X2 game is refused while the reels spin.
		host.Do("tap DebugPlayX2Game_Buttons1");
		Assert.False(host.ButtonShown("X2BonusGame_Button"));

		host.Do("wait 8");
		Assert.Equal("JACKPOT", host.Shown("Jackpot_Title"));
		Assert.True(Named("Jackpot_Glow").GetComponent<ParticleSystem>().isPlaying);
	}

	[Fact]
	public void DebugBuildForcesATreasureHuntWhoseRewardAnimates()
	{
		var host = StartDebugged();
		host.Do("tap DeveloperMenuButtons2", "tap OnButtomSwitch_OnlyTreasureHuntDebug", "wait 0.1");
		Assert.Equal("Only TH", host.Shown("Status_TreasureHuntDebug"));
		host.Do("tap SpinButton", "wait 10");
		Assert.True(host.ButtonShown("Chest0"));

		// J33: the opened chest's reward fades in with its splash and rises.
		host.Do("tap Chest0", "wait 0.5");
		var reward = Named("Chest0_Reward").transform.position.y;
		Assert.True(Named("Chest0_RewardText").transform.position.y > reward);
		Assert.True(Named("Chest0_RewardSplash").GetComponent<UnityEngine.UI.Image>().color.a > 0f);
	}

	[Fact]
	public void DebugOfferParamsBringTheOffersButtonWithItsPulse()
	{
		var host = StartDebugged();
		host.Do("tap DeveloperMenuButtons2", "tap OnButtonSwitch_OfferTimerParams", "wait 0.1");
		Assert.StartsWith("Values CHANGED\\nSpins: 1\\n", host.Shown("Status_OfferTimerController"));
		host.Do("tap DeveloperMenuButtons2", "tap SpinButton");
		for (int i = 0; i < 100 && !host.ButtonShown("OffersButton"); ++i)
			host.Do("wait 0.1");
		Assert.True(host.ButtonShown("OffersButton"));

		// J33: the attention glow swells and fades once, then waits.
		var glow = Named("OffersButton_AttentionGlow");
		float largest = 0f;
		for (int i = 0; i < 10; ++i)
		{
			host.Do("wait 0.1");
			largest = Math.Max(largest, glow.transform.localScale.x);
		}
		Assert.True(largest > 1.1f);
		Assert.Equal(1f, glow.transform.localScale.x);
		Assert.Equal(0f, glow.GetComponent<UnityEngine.UI.Image>().color.a);
	}

	// ---- J29 ----

	[Fact]
	public void FrameRateFollowsLobbyBonusSpinWinAndX2Game()
	{
		var host = TestHost.Start(seed: 1);
		host.Do("wait 6");
		Assert.Equal(25, Application.targetFrameRate);
		host.Do("tap CollectBonuses_Button", "wait 1");
		Assert.Equal(50, Application.targetFrameRate);
		host.Do("tap Room0", "wait 3");
		Assert.Equal(25, Application.targetFrameRate);
		host.Do("tap SpinButton", "wait 1");
		Assert.Equal(50, Application.targetFrameRate);
		host.Do("wait 4");
		Assert.True(host.ButtonShown("X2BonusGame_Button"));
		Assert.Equal(40, Application.targetFrameRate);
		// The guess is lost (seed 1): the X2 button goes, the card game's game-over stays.
		host.Do("tap X2BonusGame_Button", "wait 1", "tap RedButton", "wait 2");
		Assert.False(host.ButtonShown("X2BonusGame_Button"));
		Assert.Equal(30, Application.targetFrameRate);
	}

	[Fact]
	public void FrameRateRampsAtItsAccelerationAndTheCapLifts()
	{
		var host = TestHost.Start(seed: 1);
		host.Do("wait 6");
		var device = DeviceController.GetInstance();

		device.mDisableAllFPSLimitations = true;
		host.Do("wait 0.01");
		Assert.Equal(26, Application.targetFrameRate); // 25 + 50/s * 1/30 s, truncated
		host.Do("wait 6");
		Assert.Equal(300, Application.targetFrameRate);

		device.mDisableAllFPSLimitations = false;
		host.Do("wait 1");
		Assert.Equal(250, Application.targetFrameRate);
		host.Do("wait 5");
		Assert.Equal(25, Application.targetFrameRate);
	}

	// ---- J31 ----

	[Fact]
	public void InputIsOffWhileABlockerIsUp()
	{
		var host = TestHost.Start(seed: 1);
		host.EnterRoom();
		host.Do("tap BuyCoinsButton", "wait 0.1");
		Assert.Contains("tap MaxLineButton: blocked", host.Do("tap MaxLineButton"));
		host.Do("tap BuyCoinsBanner_Close", "wait 0.1");
		Assert.Contains("tap MaxLineButton\n", host.Do("tap MaxLineButton").Replace("\r", ""));
	}

	[Fact]
	public void InputStaysOffWhileTheAfterSplashSequenceHoldsIt()
	{
		var host = TestHost.Start(seed: 1);
		host.EnterRoom();
		var filter = InputFilter.GetInstance();

		// What the sequence's start and end call; no blocker is up meanwhile.
		filter.AfterSplashBanner_InputEnable(false);
		Assert.Contains("tap MaxLineButton: blocked", host.Do("wait 1", "tap MaxLineButton"));
		Assert.Contains("tap SpinButton: blocked", host.Do("tap SpinButton"));
		filter.AfterSplashBanner_InputEnable(true);
		Assert.DoesNotContain("blocked", host.Do("wait 0.1", "tap MaxLineButton"));
	}

	// ---- J33 ----

	[Fact]
	public void CosmeticHelpersRunOnTheirObjects()
	{
		var host = TestHost.Start(seed: 1);
		host.Do("wait 6");

		// iTween demos: the collect button's rays turn, the background cloud follows its path.
		Assert.True(Named("CollectBonuses_ButtonAdditionEffects0").transform.localRotation.w < 0.999f);
		// Past the path's start, on its first leg from (-300, 200) to (0, 240).
		var cloud = Named("BackgroundCloud").transform.position;
		Assert.InRange(cloud.x, -299f, -1f);
		Assert.Equal(200f + (cloud.x + 300f) * 40f / 300f, cloud.y, 2);

		// A tap stops the collect button's pulse (its handlers, before the tap's frame hides the
		// button); the pulse comes back once the button hides.
		var pulse = Named("CollectBonuses_Button").GetComponent<Animator>();
		Named("CollectBonuses_Button").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		Assert.False(pulse.enabled);
		host.Do("wait 1");
		Assert.False(host.ButtonShown("CollectBonuses_Button"));
		Assert.True(pulse.enabled);

		// A win sends coins (meshes drawn above the UI) and plays their trail.
		host.Do("tap Room0", "wait 3", "tap SpinButton");
		for (int i = 0; i < 100 && !Player.AllGameObjects().Any(go => go.name.StartsWith("Coin(")); ++i)
			host.Do("wait 0.1");
		var coins = Player.AllGameObjects().Where(go => go.name.StartsWith("Coin(")).ToList();
		Assert.NotEmpty(coins);
		Assert.All(coins, go => Assert.Equal(10, go.GetComponent<MeshRenderer>().sortingOrder));
		Assert.True(Named("CoinParticle(Clone)").GetComponent<ParticleSystem>().isPlaying);
	}
}
