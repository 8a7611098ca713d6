// The slot scene's supporting singletons (levels, tasks, rewards, banners, ads, store, notifications, device, developer menu) with what their Awake/Start/Update use.
using System;
using System.Collections.Generic;
using BE;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class SlotScene
	{
		/// <summary>
		/// Set by X2GameArea and read by DeviceArea through its parent transform, so X2GameArea has
		/// to run before DeviceArea.
		/// </summary>
		static GameObject msX2GameRoot;
		/// <summary>
		/// Set by RewardArea. DeviceArea looks up "GoldAchievedGORoot" beneath it, so RewardArea
		/// has to run before DeviceArea.
		/// </summary>
		static GameObject msDailyHourlyBonusRoot;

		// ---- levels ----

		static void LevelArea()
		{
			// The level index and progress texts come in pairs: element 0 sits in the lobby UI and
			// element 1 in the slot UI, so the same value shows in both views.
			var level = Build.Root("LevelSystem").AddComponent<LevelSystem>();
			level.mCurrentLevelIndex_Texts = new[] {
				Build.Text("CurrentLevelIndex_Texts0", msLobbyUI),
				Build.Text("CurrentLevelIndex_Texts1", msSlotUI)
			};
			level.mCurrentLevelProgress_Texts = new[] {
				Build.Text("CurrentLevelProgress_Texts0", msLobbyUI),
				Build.Text("CurrentLevelProgress_Texts1", msSlotUI)
			};
			// An empty array rather than null, so LevelSystem gets no progress graphics to drive.
			level.mLevelProgressGraphics = new Graphic[0];

			var popUp = Build.Go("LevelPopUpController", msNGUI).AddComponent<LevelPopUpController>();
			// The pop-up root is registered in msInputBlockers, like every banner root in this
			// file.
			var root = popUp.mLevelPopUpUIRoot = Build.Go("LevelPopUpUIRoot", msNGUI, false);
			msInputBlockers.Add(root);
			Build.Label("LevelPopUp_Title", root, "LEVEL UP!");
			popUp.mLevelIndex_Text = Build.Label("LevelIndex_Text", root);
			popUp.mBonusCoins_Text = Build.Label("BonusCoins_Text", root);
			popUp.mBetOpened_UIRoot = Build.Go("BetOpened_UIRoot", root, false);
			Build.Label("BetOpened_Title", popUp.mBetOpened_UIRoot, "New bet unlocked:");
			popUp.mBetOpenedValue_Text = Build.Label("BetOpenedValue_Text", popUp.mBetOpened_UIRoot);
			popUp.mBetNotOpened_UIRoot = Build.Go("BetNotOpened_UIRoot", root, false);
			Build.Label("BetNotOpened_Title", popUp.mBetNotOpened_UIRoot, "No new bet");
			// The collect tap plays the click sound and then leaves the rest of the pop-up's
			// handling to AfterSplashBannersController.
			popUp.mLevelUp_PopUp_ButtonCollect = Build.NButton("LevelUp_PopUp_ButtonCollect", root, () => {
				SoundSystem.GetInstance().OnButtonClickSound();
				AfterSplashBannersController.GetInstance().OnLevelPopUp_ButtonCollect();
			});
		}

		// ---- daily tasks ----

		static GameObject msTasksRoot;

		static void TasksArea()
		{
			// The root is kept in msTasksRoot as well as in the local variable.
			var go = msTasksRoot = Build.Root("TasksController", true);
			var tasks = go.AddComponent<TasksController>();
			// The all-tasks-completed reward gets a single FloatRange of 1000 to 50000 for
			// mGoldRewardPerLevel_0_100, with no difficulty scaling.
			tasks.mTask_CompletedAllTasks_GP = new Task_CompletedAllTasks.GenParams();
			tasks.mTask_CompletedAllTasks_GP.mGoldRewardPerLevel_0_100 = new FloatRange(1000f, 50000f);
			// Three difficulty units whose ranges TaskUnit multiplies by 1, 2 and 4. For example,
			// the Hard spins-count range becomes 20*4 = 80 to 150*4 = 600.
			tasks.mDifficultyTasksUnits = new[] { TaskUnit("Easy", 1f), TaskUnit("Medium", 2f), TaskUnit("Hard", 4f) };
			// Every unit carries GenParams for all eight task kinds, but this code sets generation
			// on only for these. Easy gets spins and win lines; Medium gets slot wins, free-spin
			// entries and card rounds; Hard gets bonus-game entries, extra rounds and spins. Total
			// bet is set on for no unit.
			tasks.mDifficultyTasksUnits[0].mTask_SpinsCount_GP.mIsEnabledGeneration = true;
			tasks.mDifficultyTasksUnits[0].mTask_TotalWinLines_GP.mIsEnabledGeneration = true;
			tasks.mDifficultyTasksUnits[1].mTask_TotalSlotWins_GP.mIsEnabledGeneration = true;
			tasks.mDifficultyTasksUnits[1].mTask_TotalEnterFreeSpins_GP.mIsEnabledGeneration = true;
			tasks.mDifficultyTasksUnits[1].mTask_TotalCardGameX2X4Rounds_GP.mIsEnabledGeneration = true;
			tasks.mDifficultyTasksUnits[2].mTask_TotalEnterBonusGames_GP.mIsEnabledGeneration = true;
			tasks.mDifficultyTasksUnits[2].mTask_TotalExtraRoundsBonusGames_GP.mIsEnabledGeneration = true;
			tasks.mDifficultyTasksUnits[2].mTask_SpinsCount_GP.mIsEnabledGeneration = true;

			// Task banner: one block per task (task 0 "all done" + one per difficulty).
			var info = Build.Go("TaskInfoBanner", msNGUI).AddComponent<TaskInfoBanner>();
			// The banner root is the object registered as an input blocker, not the TaskInfoBanner
			// object above it.
			var banner = info.mBannerRoot = Build.Go("TaskInfoBanner_BannerRoot", info.gameObject);
			msInputBlockers.Add(banner);
			Build.Label("TaskInfoBanner_Title", banner, "DAILY MISSIONS");
			info.mDowntimer = Build.Label("TaskInfoBanner_Downtimer", banner);
			info.mHideButtonRoot = Build.Go("TaskInfoBanner_HideButtonRoot", banner);
			Build.NButton("TaskInfoBanner_HideButton", info.mHideButtonRoot, () => {
				SoundSystem.GetInstance().OnButtonClickSound();
				TaskInfoBanner.GetInstance().HideBanner();
			});
			info.mRewardAnimationRoot = Build.Go("TaskInfoBanner_RewardAnimationRoot", banner);
			info.mRewardInfo = Build.Label("TaskInfoBanner_RewardInfo", info.mRewardAnimationRoot);
			info.mRewardTotalAmount = Build.Label("TaskInfoBanner_RewardTotalAmount", info.mRewardAnimationRoot);
			// One block per difficulty plus block 0, so three units give four blocks, indices 0 to
			// 3. Each index also selects the detailed-info handlers that TaskBlock finds by name.
			info.mTaskUIBlocks = new TaskUIBlock[tasks.mDifficultyTasksUnits.Length + 1];
			for (int i = 0; i < info.mTaskUIBlocks.Length; ++i)
				info.mTaskUIBlocks[i] = TaskBlock(i, banner, info);

			// The no-tasks banner follows the same pattern: the component on an outer object and a
			// root beneath it that blocks input.
			var none = Build.Go("NoTasksBanner", msNGUI).AddComponent<NoTasksBanner>();
			none.mRoot = Build.Go("NoTasksBanner_Root", none.gameObject);
			msInputBlockers.Add(none.mRoot);
			Build.Label("NoTasksBanner_Title", none.mRoot, "All missions done! New ones in:");
			none.mDowntimer = Build.Label("NoTasksBanner_Downtimer", none.mRoot);
			Build.NButton("NoTasksBanner_Close", none.mRoot, () => {
				SoundSystem.GetInstance().OnButtonClickSound();
				NoTasksBanner.GetInstance().HideBanner();
			});

			// The final-won banner's root also blocks input. Its gold text and win lumps are only
			// created here, not filled.
			var won = Build.Go("TaskFinalWonBanner", msNGUI).AddComponent<TaskFinalWonBanner>();
			won.mRoot = Build.Go("TaskFinalWonBanner_Root", won.gameObject);
			msInputBlockers.Add(won.mRoot);
			Build.Label("TaskFinalWonBanner_Title", won.mRoot, "ALL MISSIONS COMPLETED!");
			won.mGoldText = Build.Label("TaskFinalWonBanner_GoldText", won.mRoot);
			// Two win-lump objects are created under the banner root.
			won.mWinLumps = Build.Gos("TaskFinalWonBanner_WinLumps", won.mRoot, 2);
		}

		/// <summary>
		/// Builds one difficulty unit in which every range's both ends are multiplied by scale.
		/// With scale 2, slot wins become 2 to 10 and their reward 1000 to 40000.
		/// </summary>
		static DifficultyTasksUnit TaskUnit(string name, float scale)
		{
			var unit = new DifficultyTasksUnit();
			unit.name = name;
			// Each GenParams object is created new, so the three units share no parameter objects.
			// This lets TasksArea switch generation on per unit.
			unit.mTask_SpinsCount_GP = new Task_TotalSpinsCount.GenParams();
			unit.mTask_SpinsCount_GP.mSpinsCountPerLevel_0_100 = new FloatRange(20f * scale, 150f * scale);
			unit.mTask_SpinsCount_GP.mGoldRewardPerLevel_0_100 = new FloatRange(300f * scale, 15000f * scale);
			unit.mTask_TotalSlotWins_GP = new Task_TotalSlotWins.GenParams();
			unit.mTask_TotalSlotWins_GP.mWinsPerLevel_0_100 = new FloatRange(1f * scale, 5f * scale);
			unit.mTask_TotalSlotWins_GP.mGoldRewardPerLevel_0_100 = new FloatRange(500f * scale, 20000f * scale);
			// Every unit sets mCount5_in_row on its slot-wins task, whatever its scale.
			unit.mTask_TotalSlotWins_GP.mCount5_in_row = true;
			unit.mTask_TotalEnterBonusGames_GP = new Task_TotalEnterBonusGames.GenParams();
			unit.mTask_TotalEnterBonusGames_GP.mEntersPerLevel_0_100 = new FloatRange(1f * scale, 3f * scale);
			unit.mTask_TotalEnterBonusGames_GP.mGoldRewardPerLevel_0_100 = new FloatRange(800f * scale, 25000f * scale);
			unit.mTask_TotalEnterFreeSpins_GP = new Task_TotalEnterFreeSpins.GenParams();
			unit.mTask_TotalEnterFreeSpins_GP.mTotalFSEntersPerLevel_0_100 = new FloatRange(1f * scale, 3f * scale);
			unit.mTask_TotalEnterFreeSpins_GP.mGoldRewardPerLevel_0_100 = new FloatRange(600f * scale, 20000f * scale);
			unit.mTask_TotalExtraRoundsBonusGames_GP = new Task_TotalExtraRoundsBonusGames.GenParams();
			unit.mTask_TotalExtraRoundsBonusGames_GP.mExtraRoundsPerLevel_0_100 = new FloatRange(1f * scale, 3f * scale);
			unit.mTask_TotalExtraRoundsBonusGames_GP.mGoldRewardPerLevel_0_100 = new FloatRange(800f * scale, 25000f * scale);
			unit.mTask_TotalWinLines_GP = new Task_TotalWinLines.GenParams();
			unit.mTask_TotalWinLines_GP.mLinesCountPerLevel_0_100 = new FloatRange(10f * scale, 100f * scale);
			unit.mTask_TotalWinLines_GP.mGoldRewardPerLevel_0_100 = new FloatRange(400f * scale, 15000f * scale);
			unit.mTask_TotalCardGameX2X4Rounds_GP = new Task_TotalCardGameX2X4Rounds.GenParams();
			unit.mTask_TotalCardGameX2X4Rounds_GP.mRoundsPerLevel_0_100 = new FloatRange(1f * scale, 5f * scale);
			unit.mTask_TotalCardGameX2X4Rounds_GP.mGoldRewardPerLevel_0_100 = new FloatRange(500f * scale, 20000f * scale);
			unit.mTask_TotalBet_GP = new Task_TotalBet.GenParams();
			// Total bet has the widest range: 500 to 500000 at scale 1, or 2000 to 2000000 at
			// scale 4.
			unit.mTask_TotalBet_GP.mTotalBetPerLevel_0_100 = new FloatRange(500f * scale, 500000f * scale);
			unit.mTask_TotalBet_GP.mGoldRewardPerLevel_0_100 = new FloatRange(500f * scale, 20000f * scale);
			return unit;
		}

		/// <summary>
		/// A mission row; its checkbox has no tweens (TaskInfoBanner.Awake hides the banner before
		/// the rows get their tasks).
		/// </summary>
		static TaskUIBlock TaskBlock(int index, GameObject parent, TaskInfoBanner info)
		{
			// Prefix for every object in the block; index 2, for example, gives
			// "TaskUIBlocks2_Root" and "TaskUIBlocks2_InfoText".
			string n = "TaskUIBlocks" + index + "_";
			var block = new TaskUIBlock();
			block.mRoot = Build.Go(n + "Root", parent);
			block.mInfoText = Build.Label(n + "InfoText", block.mRoot);
			block.mProgressInfoText = Build.Label(n + "ProgressInfoText", block.mRoot);
			block.mGoldText = Build.Label(n + "GoldText", block.mRoot);
			block.mCheckboxRoot = Build.Go(n + "CheckboxRoot", block.mRoot);
			// An empty tweener array, not null, as the summary above explains.
			block.mCheckboxTweeners = new UITweener[0];
			block.mDetailedInfoRoot = Build.Go(n + "DetailedInfoRoot", block.mRoot);
			block.mDetailedInfoText = Build.Label(n + "DetailedInfoText", block.mDetailedInfoRoot);

			// The handlers are looked up by reflection from the index. TaskInfoBanner needs a
			// public OnDetailedInfoBanner_Button_N and OnDetailedInfo_HideButton_N for every block
			// index, or GetMethod returns null and the button's Invoke fails on tap.
			var show = typeof(TaskInfoBanner).GetMethod("OnDetailedInfoBanner_Button_" + index);
			var hide = typeof(TaskInfoBanner).GetMethod("OnDetailedInfo_HideButton_" + index);
			// The instance comes from TaskInfoBanner.GetInstance() at tap time; the info parameter
			// is not the target here.
			Build.NButton(n + "DetailedInfoButton", block.mRoot, () => show.Invoke(TaskInfoBanner.GetInstance(), null));
			Build.NButton(n + "DetailedInfoHideButton", block.mDetailedInfoRoot, () => hide.Invoke(TaskInfoBanner.GetInstance(), null));
			return block;
		}

		// ---- hourly / daily bonus and gold coins ----

		static void RewardArea()
		{
			var reward = Build.Root("RewardSystem").AddComponent<RewardSystem>();
			// The bonus root sits in the lobby UI and is also kept in msDailyHourlyBonusRoot for
			// DeviceArea.
			var root = msDailyHourlyBonusRoot = Build.Go("DailyHourlyBonusRoot", msLobbyUI);

			// Two bonus sounds: the collect sound with delay 0 and the coins sound with delay 1,
			// at powers 0.9 and 0.8.
			reward.mBonusSounds = new[] {
				new RewardSystem.BonusSound { mSound = Build.Clip("bonus_collect", 1f), mPower = 0.9f, mDelay = 0f },
				new RewardSystem.BonusSound { mSound = Build.Clip("bonus_coins", 1.5f), mPower = 0.8f, mDelay = 1f }
			};
			// The three feedback menus are created in NGUI, not under the bonus root.
			reward.mFeedBackMenu_1 = Build.Go("FeedBackMenu_1", msNGUI, false);
			reward.mFeedBackMenu_2 = Build.Go("FeedBackMenu_2", msNGUI, false);
			reward.mFeedBackMenu_3 = Build.Go("FeedBackMenu_3", msNGUI, false);
			reward.mChangeDHButtonsBlink = Build.Go("ChangeDHButtonsBlink", root);
			// The daily and hourly groups are built the same way by BonusGroup. They differ only
			// in their name prefix and in which RewardSystem handler their button calls.
			reward.mDailyBonusGroup = BonusGroup("DailyBonusGroup", root, () => RewardSystem.GetInstance().OnButton_DailyBonusBanner());
			reward.mHourlyBonusGroup = BonusGroup("HourlyBonusGroup", root, () => RewardSystem.GetInstance().OnButton_HourlyBonusBanner());
			reward.mGoldAchievedGORoot = Build.Go("GoldAchievedGORoot", root);
			reward.mGoldAchievedText = Build.Text("GoldAchievedText", reward.mGoldAchievedGORoot);
			// CosmeticsArea later adds ClickAnimScale and an Animator to this button and hooks
			// ClickScale to its onClick.
			reward.mCollectBonuses_Button = Build.Button("CollectBonuses_Button", root, () => RewardSystem.GetInstance().OnButton_CollectBonuses());
			reward.mCollectBonuses_ButtonPS = Build.Particles("CollectBonuses_ButtonPS", reward.mCollectBonuses_Button.gameObject);
			// Two addition effects. CosmeticsArea puts RotateSample on element 0, so this array
			// must keep at least one entry.
			reward.mCollectBonuses_ButtonAdditionEffects = Build.Gos("CollectBonuses_ButtonAdditionEffects", root, 2);
			reward.mRoomLockVibrationTime = 1f;
			reward.mExchangeDHBannersTime = 5f;

			// The gold coins particle controller is a separate root with its particle system as a
			// child.
			var coins = Build.Root("GoldCoinsPSCtrl").AddComponent<GoldCoinsPSCtrl>();
			coins.mGoldCoinsPS = Build.Particles("GoldCoinsPS", coins.gameObject);
		}

		/// <summary>
		/// Builds one bonus group. The countdown text is a child of the bonus button, while the
		/// glow, the five progress lights and the info pop-up sit beside the button under parent.
		/// </summary>
		static RewardSystem.BonusGroup BonusGroup(string name, GameObject parent, Action onButton)
		{
			var group = new RewardSystem.BonusGroup();
			group.mBonus_Button = Build.Button(name + "_Bonus_Button", parent, onButton);
			group.mGlowEffect = Build.Go(name + "_GlowEffect", parent);
			group.mCountDownText = Build.Text(name + "_CountDownText", group.mBonus_Button.gameObject);
			group.m5ProgressLights = Build.Gos(name + "_5ProgressLights", parent, 5);
			// The info pop-up root is created with the false flag, unlike the button and glow.
			group.mInfoPopUp_GORoot = Build.Go(name + "_InfoPopUp_GORoot", parent, false);
			group.mInfoBannerGoldText = Build.Text(name + "_InfoBannerGoldText", group.mInfoPopUp_GORoot);
			return group;
		}

		// ---- after-splash banner sequence ----

		static void AfterSplashArea()
		{
			var after = Build.Root("AfterSplashBannersController").AddComponent<AfterSplashBannersController>();
			// The X2 button is taken from msScene and shared with DeviceArea, so both areas need
			// the scene area to have assigned it first.
			after.mButtonX2CardGame = msScene.mX2BonusGame_Button;
			after.mOpenedRoomBannerRootGO = Build.Go("OpenedRoomBannerRootGO", msNGUI);
			msInputBlockers.Add(after.mOpenedRoomBannerRootGO);
			Build.Label("OpenedRoomBanner_Title", after.mOpenedRoomBannerRootGO, "NEW ROOM OPENED!");
			// The opened-room sprite sits inside the banner root and is assigned on the
			// controller.
			after.mOpenedRoomSprite = Build.Comp<UI2DSprite>("OpenedRoomSprite", after.mOpenedRoomBannerRootGO);
			// Play: the banner closes, the lobby comes back and the new room loads (OnPlayJustOpenedRoom).
			Build.NButton("OpenedRoomBanner_Play", after.mOpenedRoomBannerRootGO, () => {
				// Play hides the banner, tells the lobby to play the opened room, then calls the
				// controller's own handler. Unlike Close, it plays no click sound here.
				AfterSplashBannersController.GetInstance().mOpenedRoomBannerRootGO.SetActive(false);
				LobbyController.GetInstance().OnPlayJustOpenedRoom();
				AfterSplashBannersController.GetInstance().OnButton_PlayOpenedRoom();
			});
			Build.NButton("OpenedRoomBanner_Close", after.mOpenedRoomBannerRootGO, () => {
				SoundSystem.GetInstance().OnButtonClickSound();
				// Close only hides the banner root through the controller's field and calls
				// nothing else.
				AfterSplashBannersController.GetInstance().mOpenedRoomBannerRootGO.SetActive(false);
			});
		}

		// ---- limited-time offers (button in the slot HUD, banner in NGUI) ----

		static void OffersArea()
		{
			var offers = Build.Root("OffersTimerButtonController").AddComponent<OffersTimerButtonController>();
			// The offers button lives in the slot HUD; its banner is built in NGUI further down.
			offers.mOffersButtonUIRoot = Build.Go("OffersButtonUIRoot", msSlotUI);
			Build.Button("OffersButton", offers.mOffersButtonUIRoot, () => OffersTimerButtonController.GetInstance().EnableOffersBanner());
			offers.mTimerOfferButton_Text = Build.Text("TimerOfferButton_Text", offers.mOffersButtonUIRoot);
			// CosmeticsArea adds its glow with scale and alpha tweeners under this root.
			offers.mOffersButton_AttentionTweenersUIRoot = Build.Go("OffersButton_AttentionTweenersUIRoot", offers.mOffersButtonUIRoot);
			// Regular tick volume ranges from 0.2 to 0.6 and loud tick volume from 0.6 to 1, so
			// the two ranges meet at 0.6.
			offers.mTimerEndRegularSound_VolumeRange = new FloatRange(0.2f, 0.6f);
			offers.mTimerEndLoudSound_VolumeRange = new FloatRange(0.6f, 1f);
			offers.mTimerStartedAudioClip = Build.Clip("offers_timer_started", 1f);
			offers.mTimerEndedAudioClip = Build.Clip("offers_timer_ended", 1f);
			offers.mTimerEndRegularSound = Build.Clip("offers_tick", 0.2f);
			offers.mTimerEndLoudSound = Build.Clip("offers_tick_loud", 0.2f);

			// The banner root is kept on the controller, which shows it via EnableOffersBanner and
			// hides it via DisableOffersBanner.
			var banner = offers.mOffersBanner = Build.Go("OffersBanner", msNGUI, false);
			msInputBlockers.Add(banner);
			Build.Label("OffersBanner_Title", banner, "LIMITED OFFER");
			offers.mTimerOfferBanner_Text = Build.Label("TimerOfferBanner_Text", banner);
			// Offer packages 7 to 9 go through AndroidPaymentManager; StoreArea wires packages 1
			// to 6.
			Build.NButton("OffersBanner_BuyCoinPackage_7", banner, () => AndroidPaymentManager.GetInstance().BuyCoinPackage_7());
			Build.NButton("OffersBanner_BuyCoinPackage_8", banner, () => AndroidPaymentManager.GetInstance().BuyCoinPackage_8());
			Build.NButton("OffersBanner_BuyCoinPackage_9", banner, () => AndroidPaymentManager.GetInstance().BuyCoinPackage_9());
			Build.NButton("OffersBanner_Close", banner, () => {
				SoundSystem.GetInstance().OnButtonClickSound();
				OffersTimerButtonController.GetInstance().DisableOffersBanner();
			});
		}

		// ---- X2 guess-the-card ----

		static void X2GameArea()
		{
			// The component sits on the outer object and its NGUI root is a child. DeviceArea
			// relies on this through msX2GameRoot.transform.parent.
			var go = Build.Go("BonusGameX2_GuessCard", msNGUI);
			var x2 = go.AddComponent<BonusGameX2_GuessCard>();
			var root = msX2GameRoot = x2.mNGUIRoot = Build.Go("BonusGameX2_NGUIRoot", go, false);
			msInputBlockers.Add(root);

			// The guess card has a sprite and three tweeners for moving, scaling and turning.
			var card = x2.mGuessCardGO = Build.Go("GuessCardGO", root, false);
			card.AddComponent<UISprite>();
			var move = card.AddComponent<TweenPosition>();
			var scale = card.AddComponent<TweenScale>();
			var turn = card.AddComponent<TweenRotation>();
			// All three tweeners last 0.4 and start disabled, so none runs until the game plays
			// it.
			foreach (UITweener t in new UITweener[] { move, scale, turn })
			{
				t.duration = 0.4f;
				t.enabled = false;
			}
			// The flip's two animation events: the card turns (sprite shown), then the pick is judged.
			scale.AddOnFinished(() => BonusGameX2_GuessCard.GetInstance().ChangeGuessCardSprite());
			// Turn starts at factor 1 and is set back to 1 after each finish, so between flips it
			// rests at its end pose.
			turn.tweenFactor = 1f;
			turn.AddOnFinished(() => {
				BonusGameX2_GuessCard.GetInstance().ChangeGuessCardSprite();
				turn.tweenFactor = 1f;
			});

			// Five sprites, slot_1 to slot_5, under the game root.
			x2.slot_1 = Build.Comp<UISprite>("slot_1", root);
			x2.slot_2 = Build.Comp<UISprite>("slot_2", root);
			x2.slot_3 = Build.Comp<UISprite>("slot_3", root);
			x2.slot_4 = Build.Comp<UISprite>("slot_4", root);
			x2.slot_5 = Build.Comp<UISprite>("slot_5", root);
			x2.mCurrentGoldAmount_Text = Build.Label("CurrentGoldAmount_Text", root);
			x2.mPotential_X2_GoldAmount_Text = Build.Label("Potential_X2_GoldAmount_Text", root);
			x2.mPotential_X4_GoldAmount_Text = Build.Label("Potential_X4_GoldAmount_Text", root);

			// Every pick and Cash Out goes through X2Pick, which ignores the tap while any
			// game-over panel is up.
			Build.NButton("RedButton", root, () => X2Pick(g => g.RedButton()));
			Build.NButton("BlackButton", root, () => X2Pick(g => g.BlackButton()));
			Build.NButton("RedDiamondButton", root, () => X2Pick(g => g.RedDiamondButton()));
			Build.NButton("RedHeartButton", root, () => X2Pick(g => g.RedHeartButton()));
			Build.NButton("BlackSpadeButton", root, () => X2Pick(g => g.BlackSpadeButton()));
			Build.NButton("BlackClubButton", root, () => X2Pick(g => g.BlackClubButton()));
			Build.NButton("CashOutButton", root, () => X2Pick(g => g.OnButton_CashOut()));

			// Three game-over panels: no ads, ads available and ads shown. Each is created with
			// the false flag under the game root.
			x2.mNoAds_GameOverGO = Build.Go("NoAds_GameOverGO", root, false);
			Build.Label("NoAds_GameOver_Title", x2.mNoAds_GameOverGO, "GAME OVER");
			// After a loss the stake is already taken (GameLost): the exits close the game without cashing out again.
			Build.NButton("NoAds_GameOver_Exit", x2.mNoAds_GameOverGO, CloseX2Game);
			x2.mCanShowAds_GameOverGO = Build.Go("CanShowAds_GameOverGO", root, false);
			x2.lb_Watch_Ad_Coins = Build.Label("lb_Watch_Ad_Coins", x2.mCanShowAds_GameOverGO);
			// The ad offer calls OnButton_ShowAds on the game without closing it.
			Build.NButton("CanShowAds_GameOver_ShowAds", x2.mCanShowAds_GameOverGO, () => BonusGameX2_GuessCard.GetInstance().OnButton_ShowAds());
			Build.NButton("CanShowAds_GameOver_Exit", x2.mCanShowAds_GameOverGO, CloseX2Game);
			x2.mShownAds_GameOverGO = Build.Go("ShownAds_GameOverGO", root, false);
			x2.lb_Success_Ad_Coins = Build.Label("lb_Success_Ad_Coins", x2.mShownAds_GameOverGO);
			// Collect first calls OnButton_AdsFinished and then closes the game through
			// CloseX2Game.
			Build.NButton("ShownAds_GameOver_Collect", x2.mShownAds_GameOverGO, () => {
				var game = BonusGameX2_GuessCard.GetInstance();
				game.OnButton_AdsFinished();
				CloseX2Game();
			});
			// The after-game splash is also reset to inactive by OpenX2Game.
			x2.mAfterGameSplash = Build.Go("AfterGameSplash", root, false);
		}

		/// <summary>
		/// A pick or Cash Out; the game-over panels lie over these buttons and take their taps.
		/// </summary>
		static void X2Pick(Action<BonusGameX2_GuessCard> pick)
		{
			// The check uses each panel's own activeSelf flag. While, for example, the no-ads
			// panel is active, a Red tap does nothing.
			var game = BonusGameX2_GuessCard.GetInstance();
			if (!game.mNoAds_GameOverGO.activeSelf && !game.mCanShowAds_GameOverGO.activeSelf && !game.mShownAds_GameOverGO.activeSelf)
				pick(game);
		}

		/// <summary>
		/// Runs the game's after-banner step first and then hides the game root. The exits and the
		/// ad collect button all end here.
		/// </summary>
		static void CloseX2Game()
		{
			var game = BonusGameX2_GuessCard.GetInstance();
			// This is called before the root is hidden, while the game object is still active.
			game.OnStartShowingAfterAllBanner();
			game.mNGUIRoot.SetActive(false);
		}

		/// <summary>
		/// Opens the card game. It plays the click sound, runs the scene's double handler, clears
		/// every result panel and only then shows the root.
		/// </summary>
		static void OpenX2Game()
		{
			SoundSystem.GetInstance().OnButtonClickSound();
			msScene.OnButtonDouble();
			var game = BonusGameX2_GuessCard.GetInstance();
			// The panels are cleared before showing because X2Pick blocks every pick while any of
			// them is active. A panel left on from the last game would lock the buttons.
			game.mNoAds_GameOverGO.SetActive(false);
			game.mCanShowAds_GameOverGO.SetActive(false);
			game.mShownAds_GameOverGO.SetActive(false);
			game.mAfterGameSplash.SetActive(false);
			game.mNGUIRoot.SetActive(true);
		}

		// ---- bonus games: see SlotScene.Bonus.cs ----

		// ---- ad networks ----

		static void AdsArea()
		{
			// AdMob and AppLovin get only their roots; AdColony also gets the scene component.
			Build.Root("AdMobManager").AddComponent<AdMobManager>();
			Build.Root("AdColonyManager").AddComponent<AdColonyManager>().mSceneSlotGame = msScene;
			Build.Root("AppLovinManager").AddComponent<AppLovinManager>();

			var tapjoy = Build.Root("TapJoyManager").AddComponent<TapJoyManager>();
			var n = tapjoy.gameObject;
			// The TapJoy banners are built directly in NGUI, not under the manager's root.
			tapjoy.mBackGroundPlacementBanner = Build.Go("TapJoy_BackGroundPlacementBanner", msNGUI);
			tapjoy.mStartPlacementBanner = Build.Go("TapJoy_StartPlacementBanner", msNGUI);
			Build.Label("TapJoy_StartPlacementBanner_Title", tapjoy.mStartPlacementBanner, "Loading offers...");
			tapjoy.mPreEndPlacementBanner = Build.Go("TapJoy_PreEndPlacementBanner", msNGUI);
			Build.Label("TapJoy_PreEndPlacementBanner_Title", tapjoy.mPreEndPlacementBanner, "Checking your reward...");
			tapjoy.mEnd_Awarded_PlacementBanner = Build.Go("TapJoy_End_Awarded_PlacementBanner", msNGUI);
			tapjoy.mEndPlacementBanner_GoldAmountText = Build.Label("EndPlacementBanner_GoldAmountText", tapjoy.mEnd_Awarded_PlacementBanner);
			Build.NButton("TapJoy_CollectGold", tapjoy.mEnd_Awarded_PlacementBanner, () => TapJoyManager.GetInstance().OnPressedCollectGold());
			tapjoy.mEnd_NOAward_PlacementBanner = Build.Go("TapJoy_End_NOAward_PlacementBanner", msNGUI);
			Build.Label("TapJoy_End_NOAward_Title", tapjoy.mEnd_NOAward_PlacementBanner, "No reward this time");
			// The no-award close calls the same OnPressedCollectGold handler as the collect
			// button.
			Build.NButton("TapJoy_NoAward_Close", tapjoy.mEnd_NOAward_PlacementBanner, () => TapJoyManager.GetInstance().OnPressedCollectGold());
			// Only the background placement banner is registered as an input blocker; the other
			// TapJoy banners are not.
			msInputBlockers.Add(tapjoy.mBackGroundPlacementBanner);
			// The log canvas and text sit under the manager's own object.
			tapjoy.mLogCanvas = Build.Canvas("TapJoy_LogCanvas", n);
			tapjoy.mLogText = Build.Text("TapJoy_LogText", tapjoy.mLogCanvas.gameObject);

			var bonusCoins = Build.Root("BonusCoinsMediationManager").AddComponent<BonusCoinsMediationManager>();
			// The mediation order is AppLovin, then AdColony, then TapJoy.
			bonusCoins.mBonusCoinsMediationOrder = new[] {
				AdvertisingProviderType.Enum.AppLovin,
				AdvertisingProviderType.Enum.AdColony,
				AdvertisingProviderType.Enum.TapJoy
			};
			Build.Button("BonusCoinsOfferWallButton", msSlotUI, () => BonusCoinsMediationManager.GetInstance().OnButton_BonusCoinsOfferWall_Pressed());

			// Menu entries: exit (with the exit ad) and rate.
			Build.Button("ExitButton", msMenuPanel, () => {
				// The menu panel closes before the scene's exit handler runs.
				msMenuPanel.SetActive(false);
				msScene.OnButton_ExitGame();
			});
			// Rate has no click sound and leaves the menu panel open.
			Build.Button("RateButton", msMenuPanel, () => RewardSystem.GetInstance().SendUserTo_RateMeOnPlayStore());
		}

		// ---- store: payment manager and the buy-coins banner ----

		static void StoreArea()
		{
			// The package labels below are written into store.mPurchaseParams, so this array must
			// already hold at least six entries.
			var store = Build.Root("AndroidPaymentManager").AddComponent<AndroidPaymentManager>();

			var banner = msScene.mBuyCoinsBanner = Build.Go("BuyCoinsBanner", msNGUI, false);
			msInputBlockers.Add(banner);
			Build.Label("BuyCoinsBanner_Title", banner, "BUY COINS");
			// Six package actions; each resolves AndroidPaymentManager.GetInstance() at tap time.
			var buys = new Action[] {
				() => AndroidPaymentManager.GetInstance().BuyCoinPackage_1(),
				() => AndroidPaymentManager.GetInstance().BuyCoinPackage_2(),
				() => AndroidPaymentManager.GetInstance().BuyCoinPackage_3(),
				() => AndroidPaymentManager.GetInstance().BuyCoinPackage_4(),
				() => AndroidPaymentManager.GetInstance().BuyCoinPackage_5(),
				() => AndroidPaymentManager.GetInstance().BuyCoinPackage_6()
			};
			// Index i gives button number i + 1. For example, i = 0 builds "BuyCoinPackage_1" with
			// its _Dollars and _Gold labels and stores them in mPurchaseParams[0].
			for (int i = 0; i < buys.Length; ++i)
			{
				var package = Build.NButton("BuyCoinPackage_" + (i + 1), banner, buys[i]).gameObject;
				store.mPurchaseParams[i].mLabelDollars = Build.Label("BuyCoinPackage_" + (i + 1) + "_Dollars", package);
				store.mPurchaseParams[i].mLabelGold = Build.Label("BuyCoinPackage_" + (i + 1) + "_Gold", package);
			}
			// Close reads msScene.mBuyCoinsBanner at tap time and passes false to ShowWithClick.
			Build.NButton("BuyCoinsBanner_Close", banner, () => ShowWithClick(msScene.mBuyCoinsBanner, false));
		}

		// ---- local notifications ----

		static void NotificationArea()
		{
			var notes = Build.Root("NotificationManager").AddComponent<NotificationManager>();
			// One icon and one sound in the common arrays.
			notes.mCommonNotificationIcons = new[] { Build.Texture("notification_icon") };
			notes.mCommonNotificationSounds = new[] { Build.Clip("notification_sound", 1f) };
			// The three timed notifications use Note's default delay of 0 hours. The {0} in the
			// first two texts is a composite format slot.
			notes.mHourlyBonus_NotificationInfo = Note("Hourly bonus", "Your hourly bonus of {0} coins is ready!");
			notes.mDailyBonus_NotificationInfo = Note("Daily bonus", "Your daily bonus of {0} coins is waiting!");
			notes.mDailyTask_NotificationInfo = Note("Daily missions", "Your daily missions end soon. Finish them for extra coins!");
			// Two return notifications, with delays of 24 and 72 hours.
			notes.mReturnNotifications = new[] {
				Note("We miss you", "The reels are waiting. Come back and spin!", 24),
				Note("Free coins", "Come back for your bonus coins!", 72)
			};
		}

		/// <summary>
		/// Builds a NotificationInfo from title, text and delay, with the delay defaulting to 0.
		/// </summary>
		static NotificationInfo Note(string title, string desc, int hours = 0)
		{
			return new NotificationInfo { mTitle = title, mDesc = desc, mDelayHours = hours };
		}

		// ---- device (frame rate, statistics) ----

		static void DeviceArea()
		{
			var device = Build.Root("DeviceController").AddComponent<DeviceController>();
			// The win messages root is the splash object's transform.
			device.mWinMessagesRootTransform = msSplash.transform;
			device.mCardGameButton_X2_Button = msScene.mX2BonusGame_Button;
			// This is the parent of the X2 NGUI root, which is the BonusGameX2_GuessCard object
			// built in X2GameArea.
			device.mGuessCard_Game_WatchAds_Exit_RootTransform = msX2GameRoot.transform.parent;
			// The collected-bonus window (CheckDailysAndAwardsWindow), not the always-active bonus group.
			device.mDailyHourlyBonusRoot = msDailyHourlyBonusRoot.transform.Find("GoldAchievedGORoot").gameObject;
			// FPSControl sits on the same object as DeviceController.
			device.gameObject.AddComponent<FPSControl>();

			var canvas = Build.Canvas("DeviceController_DebugCanvas", device.gameObject);
			device.mTimeParamsLogText = Build.Text("TimeParamsLogText", canvas.gameObject);
			// The statistics root sits under the debug canvas and is created with the false flag.
			device.mGameStatisiticsUIRoot = Build.Go("GameStatisiticsUIRoot", canvas.gameObject, false);
			device.mGameStatsBackGndImage = Build.Comp<RawImage>("GameStatsBackGndImage", device.mGameStatisiticsUIRoot);
			device.mGameStatisticsTextDesc = Build.Text("GameStatisticsTextDesc", device.mGameStatisiticsUIRoot);
			device.mGameStatisticsTextValues = Build.Text("GameStatisticsTextValues", device.mGameStatisiticsUIRoot);
		}

		// ---- developer menu (closed, release mode) and the feedback mailer ----

		static void DeveloperArea()
		{
			var email = Build.Root("EmailCallBack").AddComponent<EmailCallBack>();
			email.mDebugCanvas = Build.Canvas("EmailCallBack_DebugCanvas", email.gameObject);
			// RewardSystem.GetInstance() is called here while the scene is being built, unlike the
			// button lambdas, which call GetInstance at tap time.
			Mail.FeedbackArea(email, RewardSystem.GetInstance(), msLobbyUI);

			DeveloperMenuPart();
		}

		/// <summary>
		/// Tests only: builds the developer menu as a debug build (mIsGameDebugged). The shipped
		/// game, and every start of the host, is a release build.
		/// </summary>
		public static bool Debugged;

		/// <summary>
		/// The developer menu: three corner buttons (show/hide the in-slot debug buttons, open page
		/// 0 or 1), the in-slot buttons and two NGUI pages with a label per status field and a button
		/// per handler. In a release build its Start hides and moves away all of them.
		/// </summary>
		static void DeveloperMenuPart()
		{
			// The menu object's fields are filled partly by hand and partly by reflection below.
			var dev = Build.Root("DeveloperMenu").AddComponent<DeveloperMenu>();
			// Debugged is read only at this moment. Changing it after the menu is built does not
			// change this menu's mode.
			dev.mIsGameDebugged = Debugged;
			var slotButtons = dev.mDeveloperButtonsRoot_in_Slots = Build.Go("DeveloperButtonsRoot_in_Slots", msSlotUI, false);
			// Two pages under NGUI: index 0 holds the cheats and index 1 the service switches.
			var pages = dev.mDeveloperMenuNGUIRoots = Build.Gos("DeveloperMenuNGUIRoots", msNGUI, 2, false);
			// Corner button 0 shows or hides the in-slot buttons. Buttons 1 and 2 flip their page
			// to the opposite of its current activeSelf.
			dev.mDeveloperMenuButtons = new[] {
				Build.Button("DeveloperMenuButtons0", msSlotUI, () => DeveloperMenu.GetInstance().OnButton_HideUnhide_DeveloperButtonsInSlots(), false),
				Build.Button("DeveloperMenuButtons1", msSlotUI, () => ShowWithClick(pages[0], !pages[0].activeSelf), false),
				Build.Button("DeveloperMenuButtons2", msSlotUI, () => ShowWithClick(pages[1], !pages[1].activeSelf), false)
			};
			// These in-slot buttons are assigned by hand. The method loop below skips their
			// handlers so they are not duplicated on the pages.
			dev.mSetTesingLinesNoWin = Build.Button("SetTesingLinesNoWin", slotButtons, () => DeveloperMenu.GetInstance().OnButton_TestLinesNoWins(), false);
			dev.mDebugPlayX2Game_Buttons = new[] {
				Build.Button("DebugPlayX2Game_Buttons0", slotButtons, () => DeveloperMenu.GetInstance().OnButton_DebugX2Game(), false),
				Build.Button("DebugPlayX2Game_Buttons1", slotButtons, () => DeveloperMenu.GetInstance().OnButton_DebugX2Game_100Gold(), false)
			};

			// Page 1 holds the service switches (ads, FPS, logs, notifications, tasks, offers,
			// probability controller, bonus games, fake purchases); page 0 the cheats.
			var service = new System.Text.RegularExpressions.Regex("Ads|FPS|Log|Notification|Task|Offer|ProbabilityCtrl|Only|HuntDebug|NinjaDebug|WheelDebug|Purchase|Simulation|GameStats|Suspended|BonusSymbolWarning");
			// DeclaredOnly limits both loops to public instance members declared on DeveloperMenu
			// itself, leaving out inherited component members.
			var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly;
			foreach (var field in typeof(DeveloperMenu).GetFields(flags))
			{
				// Fields and handlers use the same regex, so a label and a button with related
				// names can land on the same page.
				var page = pages[service.IsMatch(field.Name) ? 1 : 0];
				// The first character is dropped for the object name, so "mStatus_X" becomes
				// "Status_X".
				string name = field.Name.Substring(1);
				// Only UILabel and Text fields get an object; fields of any other type are left
				// unset by this loop.
				if (field.FieldType == typeof(UILabel))
					field.SetValue(dev, Build.Label(name, page));
				else if (field.FieldType == typeof(Text))
					field.SetValue(dev, Build.Text(name, page));
			}
			// A UILabel[] field does not match the type checks above, so the ten chance labels are
			// built here, all on page 0.
			dev.mStatus_SimpleSymbol_Chances = new UILabel[10];
			for (int i = 0; i < dev.mStatus_SimpleSymbol_Chances.Length; ++i)
				dev.mStatus_SimpleSymbol_Chances[i] = Build.Label("Status_SimpleSymbol_Chances" + i, pages[0]);
			// The level input is assigned by hand and placed on page 0.
			dev.mInput_LevelIndexer = Build.Comp<UIInput>("Input_LevelIndexer", pages[0]);
			// A method gets a button only if its name starts with "OnButt" and it takes no
			// parameters. The X2 debug handlers and the two in-slot handlers are excluded.
			foreach (var method in typeof(DeveloperMenu).GetMethods(flags))
			{
				if (!method.Name.StartsWith("OnButt") || method.GetParameters().Length != 0 || method.Name.StartsWith("OnButton_DebugX2Game")
					|| method.Name == "OnButton_TestLinesNoWins" || method.Name == "OnButton_HideUnhide_DeveloperButtonsInSlots")
					continue;
				// Each lambda captures its own method and invokes it on
				// DeveloperMenu.GetInstance() at tap time.
				var handler = method;
				Build.NButton(method.Name, pages[service.IsMatch(method.Name) ? 1 : 0], () => handler.Invoke(DeveloperMenu.GetInstance(), null));
			}
		}
	}
}
