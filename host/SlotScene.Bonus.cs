// The slot scene's bonus games (J16, J17): the selector, the ads offer, Prize Wheel and Treasure Hunt (I2 MiniGames with Example_Reward) and the fruit game.
using System;
using BE;
using I2.MiniGames;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SlotScene
	{
		/// <summary>
		/// AddRewards makes one MiniGame_Reward per entry, in order: eight wheel rewards and nine
		/// hunt rewards.
		/// </summary>
		static readonly int[] msPrizeWheelRewards = { 100, 150, 200, 300, 500, 750, 1000, 2000 };
		static readonly int[] msTreasureHuntRewards = { 50, 100, 150, 200, 250, 300, 400, 500, 1000 };

		static void BonusGamesArea()
		{
			var selector = Build.Root("BonusGames_SelectorUpgrader").AddComponent<BonusGames_SelectorUpgrader>();
			selector.mPrizeWheelUpgradeStack = new[] {
				new BonusGames_SelectorUpgrader.I2MG_RewardUpgrader { mLevel = 10, mRatio = 1.5f },
				new BonusGames_SelectorUpgrader.I2MG_RewardUpgrader { mLevel = 30, mRatio = 3f }
			};
			selector.mTreasureHuntUpgradeStack = new[] {
				new BonusGames_SelectorUpgrader.I2MG_RewardUpgrader { mLevel = 10, mRatio = 1.5f },
				new BonusGames_SelectorUpgrader.I2MG_RewardUpgrader { mLevel = 30, mRatio = 3f }
			};
			selector.mFruitNinjaUpgradeStack = new[] {
				new BonusGames_SelectorUpgrader.FN_RewardUpgrader { mLevel = 10, mScoresPerFruit = 8, mScoresPerComboMultiplier = 2f },
				new BonusGames_SelectorUpgrader.FN_RewardUpgrader { mLevel = 30, mScoresPerFruit = 20, mScoresPerComboMultiplier = 3f }
			};

			var ads = Build.Root("ShowAds_BonusGames_or_MiniGames").AddComponent<ShowAds_BonusGames_or_MiniGames>();

			var wheelRoot = msScene.mBonusGame_NGUI_PrizeWheel;
			var wheel = Build.Go("PrizeWheel", wheelRoot).AddComponent<PrizeWheel>();
			wheel.mRoundsPerGame = 1;
			AddRewards(wheel, "PrizeWheel_Reward", msPrizeWheelRewards);
			// The ads object gets each I2 game's controller here; at the end it also gets each
			// game's extra-round pop-up.
			var wheelReward = I2Game("PrizeWheel", wheelRoot, wheel, msSplash.mMiniGame_PrizeWheel_EndBanner);
			ads.mPrizeWheelCtrl = wheelReward.minigController;
			Build.NButton("SpinWheelButton", wheelRoot, () => wheel.SpinWheel());

			var huntRoot = msScene.mBonusGame_UI_TreasureHunt;
			var hunt = Build.Go("TreasureHunt", huntRoot).AddComponent<TreasureHunt>();
			AddRewards(hunt, "TreasureHunt_Reward", msTreasureHuntRewards);
			var huntReward = I2Game("TreasureHunt", huntRoot, hunt, msSplash.mMiniGame_TreasureHunt_EndBanner);
			ads.mTreasureHuntCtrl = huntReward.minigController;
			// Shared by two lambdas: the mOnReward listener writes the selector's level-raised
			// value of the picked reward, and each chest's click handler reads it just after
			// PickChest.
			int lastChestReward = 0;
			// Sized from hunt.mChestCount as it stands right after AddComponent, so one
			// shown-reward object is made per chest.
			var chestRewards = new GameObject[hunt.mChestCount];
			hunt.mOnReward.AddListener(index => lastChestReward = selector.GetI2_TreasureHunt_RewardPerLevel(hunt.mActiveSelectableRewards[index]));
			for (int i = 0; i < hunt.mChestCount; ++i)
			{
				// A copy per pass, so each click lambda keeps its own chest index. Capturing i
				// itself would give every lambda the loop's final value.
				int chest = i;
				var button = Build.NButton("Chest" + i, huntRoot);
				// The opened chest shows its reward (the level-raised value).
				var shown = chestRewards[i] = Build.Go("Chest" + i + "_Reward", button.gameObject, false);
				var text = Build.Text("Chest" + i + "_RewardText", shown);
				EventDelegate.Add(button.onClick, () => {
					// Picks on an already opened chest are ignored. If PickChest leaves the chest
					// closed, its reward stays hidden.
					if (hunt.IsChestOpened(chest))
						return;
					hunt.PickChest(chest);
					if (!hunt.IsChestOpened(chest))
						return;
					text.text = lastChestReward.ToString();
					shown.SetActive(true);
				});
			}
			// A new hunt closes the chests again.
			hunt.mOnStart.AddListener(() => {
				foreach (var shown in chestRewards)
					shown.SetActive(false);
			});

			// This root has its own canvas and raycaster. GameHost's blocked check walks to the
			// nearest raycaster, so the fruit game's buttons depend on this one being enabled.
			var fnRoot = Build.Root("BonusGameFN_UIRoot");
			fnRoot.AddComponent<Canvas>();
			fnRoot.AddComponent<GraphicRaycaster>();
			var fnGo = Build.Go("BonusGameFNController", fnRoot, false);
			msInputBlockers.Add(fnGo);
			var fn = fnGo.AddComponent<FN.BonusGameFNController>();
			Build.Text("FN_Title", fnGo, "FRUIT NINJA");
			fn.mScoresText = Build.Text("FN_ScoresText", fnGo);
			var popUp = fn.mShowAdsPopUp = Build.Go("FN_ShowAdsPopUp", fnGo, false);
			Build.Text("FN_ShowAdsPopUp_Title", popUp, "One more round? Watch an ad or buy one.");
			Build.Button("FN_ShowAdsPopUp_Yes", popUp, () => ShowAds_BonusGames_or_MiniGames.GetInstance().Yes_Press());
			Build.Button("FN_ShowAdsPopUp_BuyFN_1", popUp, () => AndroidPaymentManager.GetInstance().BuyFN_1());
			Build.Button("FN_ShowAdsPopUp_BuyFN_2", popUp, () => AndroidPaymentManager.GetInstance().BuyFN_2());
			Build.Button("FN_ShowAdsPopUp_No", popUp, () => FN.BonusGameFNController.GetInstance().ExitBonusGame());

			fn.mEndBannerScoreText = Build.Label("FruitNinja_WinCoins", msSplash.mMiniGame_FruitNinja_EndBanner);

			// The order is wheel, hunt, fruit game.
			ads.mBonusGamesWatchAdBanners = new[] { wheelReward.ShowADs_popup, huntReward.ShowADs_popup, popUp };
		}

		static void AddRewards(MiniGame game, string prefix, int[] values)
		{
			for (int i = 0; i < values.Length; ++i)
			{
				// Each reward is a child of the game, named by prefix and index; for example,
				// PrizeWheel_Reward0 holds 100.
				var reward = Build.Go(prefix + i, game.gameObject).AddComponent<MiniGame_Reward>();
				reward.mOriginRewardValue = values[i];
				game.mRewards.Add(reward);
			}
		}

		/// <summary>
		/// An I2 game's controller (it starts the game when the root is shown), its Example_Reward
		/// wired to the game's events, the score label, the extra-round pop-up and the end banner's
		/// total.
		/// </summary>
		static Example_Reward I2Game(string name, GameObject root, MiniGame game, GameObject endBanner)
		{
			var controller = Build.Go(name + "_Controller", root).AddComponent<MiniGame_Controller>();
			controller._Game = game;

			var reward = Build.Go(name + "_ExampleReward", root).AddComponent<Example_Reward>();
			reward._Game = game;
			reward.minigController = controller;
			reward.splash = msSplash;
			reward.winCoins = Build.Label(name + "_WinCoins", endBanner);
			var score = Build.Label(name + "_ScoreText", root, "0");
			// The game's events drive the reward: start resets the score, each reward is
			// collected, and finishing shows the pop-up after a delay.
			reward._OnResult.AddListener(value => score.text = value);
			game.mOnStart.AddListener(reward.ResetScore);
			game.mOnReward.AddListener(reward.CollectReward);
			game.mOnFinished.AddListener(reward.ShowPopUpDelayed);

			var popUp = reward.ShowADs_popup = Build.Go(name + "_ShowAdsPopUp", root, false);
			Build.Label(name + "_ShowAdsPopUp_Title", popUp, "Watch an ad for another round?");
			Build.NButton(name + "_ShowAdsPopUp_Yes", popUp, () => ShowAds_BonusGames_or_MiniGames.GetInstance().Yes_Press());
			Build.NButton(name + "_ShowAdsPopUp_No", popUp, () => {
				// The pop-up is hidden before the delayed exit is asked for.
				popUp.SetActive(false);
				reward.ExitBonusGameDelayed();
			});
			return reward;
		}
	}
}
