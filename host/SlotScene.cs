// The slot scene "02_Slots_Game_Scene" built in code: the singletons the game looks up, their serialized references and the wiring a scene holds.
using System;
using System.Collections.Generic;
using BE;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// One method per area; BuildScene calls them in order, so a later area can use what an
	/// earlier one made (the shared parts below). A GameObject is named after the field that holds
	/// it, less its m prefix; parts of a nested or repeated holder get the holder's name in front
	/// ("TaskUIBlocks0_InfoText", "Room1_LockText").
	/// </summary>
	public static partial class SlotScene
	{
		public const string Name = "02_Slots_Game_Scene";

		/// <summary>
		/// One machine per lobby room; room i loads the resources under these names.
		/// </summary>
		public static readonly string[] RoomNames = { "Zeus", "Sun", "Moon", "Star", "Comet" };

		/// <summary>
		/// Builds the common resource path for a room from its RoomNames entry, for example room 0
		/// gives "SlotGame_Zeus/zeus_". A room outside 0..4 makes the array index throw
		/// IndexOutOfRangeException.
		/// </summary>
		public static string ResourcePrefix(int room)
		{
			return "SlotGame_" + RoomNames[room] + "/" + RoomNames[room].ToLowerInvariant() + "_";
		}

		/// <summary>
		/// Gives the same room folder as ResourcePrefix but without the lower-case file prefix, for
		/// example room 2 gives "SlotGame_Moon/".
		/// </summary>
		public static string SymbolsResourcePrefix(int room)
		{
			return "SlotGame_" + RoomNames[room] + "/";
		}

		// ---- parts shared between areas (valid while a build runs) ----
		static GameObject msPrefabs;          // inactive holder: prefabs are assets, not scene objects
		static GameObject msSlotUI;           // LobbyController.mSlotUIRoot (uGUI)
		static GameObject msLobbyUI;          // LobbyController.mLobbyUIRoot (uGUI)
		static GameObject msLineWinsUI;       // LobbyController.mLineWinsUIRoot (uGUI)
		static GameObject msNGUI;             // LobbyController.mSlotNGUIRoot
		static GameObject msBlockersUI;
		static GameObject msLoadingBlocker;
		static GameObject msMenuPanel;
		/// <summary>
		/// Button lambdas read this field when they are clicked, not when they are built, so they
		/// call whichever SceneSlotGame the field holds at that moment.
		/// </summary>
		static SceneSlotGame msScene;
		static LobbyController msLobby;
		static SlotSplashSystem msSplash;
		/// <summary>
		/// Filled by several areas as they run. InputFilterArea copies it into an array, so an
		/// object added after that copy never reaches the filter.
		/// </summary>
		static readonly List<GameObject> msInputBlockers = new List<GameObject>();
		/// <summary>
		/// Only AddCanvas adds to this list. LineWinsUIRoot and BlockersUIRoot get a bare Canvas,
		/// so their canvases never appear here.
		/// </summary>
		static readonly List<GraphicRaycaster> msRaycasters = new List<GraphicRaycaster>();

		/// <summary>
		/// Only hands BuildScene to Player under Name. The scene is built later, when Player calls
		/// that delegate.
		/// </summary>
		public static void Register()
		{
			Player.RegisterScene(Name, BuildScene);
		}

		static void BuildScene()
		{
			// Both lists are static and outlive a build. Without clearing them, a second build
			// would hand InputFilter the objects of the earlier build as well as the new ones.
			msInputBlockers.Clear();
			msRaycasters.Clear();
			// Made before any area runs because CoinPath, LineEffectPrefab, SoundArea, the
			// pay-table prefabs and MachinePrefab.AddResources all put their objects under it.
			msPrefabs = new GameObject("_Prefabs");
			msPrefabs.SetActive(false);

			// Must run first: the later areas parent their objects to msSlotUI, msNGUI, msLobbyUI
			// and msBlockersUI, which are still null until this call sets them.
			UIRootsArea();
			// Sets msScene and msMenuPanel and adds blockers, so it has to come before the areas
			// that read those fields.
			SceneSlotGameArea();
			LoadParamsArea();
			SoundArea();
			// Reuses the roots and the loading blocker that UIRootsArea made, and indexes
			// RoomNames the same way LoadParamsArea does.
			LobbyArea();
			SplashArea();
			PayTableArea();
			LineColorsArea();

			LevelArea();
			TasksArea();
			RewardArea();
			AfterSplashArea();
			OffersArea();
			X2GameArea();
			BonusGamesArea();
			AdsArea();
			StoreArea();
			NotificationArea();
			ProgressArea();
			DeviceArea();
			DeveloperArea();
			CosmeticsArea();
			CloudSaveArea();
			InputFilterArea();

			Build.Activate();
		}

		// ---- UI roots ----

		static void UIRootsArea()
		{
			// The lobby and slot roots go through AddCanvas, which also records their
			// GraphicRaycaster for InputFilter.
			msLobbyUI = Build.Root("LobbyUIRoot");
			AddCanvas(msLobbyUI);
			msSlotUI = Build.Root("SlotUIRoot");
			AddCanvas(msSlotUI);
			msLineWinsUI = Build.Root("LineWinsUIRoot");
			// Gets only a Canvas, with no raycaster, so nothing here is handed to
			// InputFilter.mBlockedGRs.
			msLineWinsUI.AddComponent<Canvas>();
			msNGUI = Build.Root("SlotNGUIRoot");
			// The NGUI root uses UIPanel instead of Canvas. The pay-table pages under it use NGUI
			// UIButtons, not uGUI Buttons.
			msNGUI.AddComponent<UIPanel>();

			// Full-screen blockers: not tappable, they only take input away (InputFilter).
			msBlockersUI = Build.Root("BlockersUIRoot");
			msBlockersUI.AddComponent<Canvas>();
			// The same object is passed to LobbyController as mLoadingBlocker in LobbyArea, so it
			// is shared by the lobby and InputFilter.
			msLoadingBlocker = Build.Image("LoadingBlocker", msBlockersUI).gameObject;
			msInputBlockers.Add(msLoadingBlocker);
		}

		/// <summary>
		/// AddCanvas is the only place that fills msRaycasters, so a root made without it is never
		/// blocked through its raycaster.
		/// </summary>
		static void AddCanvas(GameObject go)
		{
			go.AddComponent<Canvas>();
			msRaycasters.Add(go.AddComponent<GraphicRaycaster>());
		}

		// ---- SceneSlotGame and the slot HUD ----

		static void SceneSlotGameArea()
		{
			var go = Build.Root("SceneSlotGame", true);
			// Stored in msScene before the buttons below are built, because their lambdas call
			// through that field.
			var s = msScene = go.AddComponent<SceneSlotGame>();
			var ui = msSlotUI;

			s.mLineText = Build.Text("LineText", ui);
			s.mBetText = Build.Text("BetText", ui);
			s.mTotalBetText = Build.Text("TotalBetText", ui);
			s.mTotalWinText = Build.Text("TotalWinText", ui);
			s.mGoldBalanceText = Build.Text("GoldBalanceText", ui);

			// Info panel: slides between two marks that share its parent.
			var panel = Build.Rect("InfoPanel", ui).gameObject;
			// Start keeps the position Build.Rect gives it. End is then moved 120 units up in
			// anchored position, so the slide runs along that offset.
			var start = Build.Rect("InfoPanel_Start", panel);
			var end = Build.Rect("InfoPanel_End", panel);
			end.anchoredPosition3D = new Vector3(0f, 120f, 0f);
			var moving = Build.Rect("InfoPanel_MoveTweener", panel);
			// Runs once, 0.3 s each way. The linear curve maps elapsed fraction straight to
			// progress, so half the time means half the distance.
			var tweener = moving.gameObject.AddComponent<UnityUI_RectTransMoveTweener>();
			tweener.mDurationForward = 0.3f;
			tweener.mDurationBackward = 0.3f;
			tweener.mTimingType = UnityUI_Tweener.TimingType.Once;
			tweener.mMoveModificator = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			tweener.mStartRT = start;
			tweener.mEndRT = end;
			// The moving rect is also the parent of InfoPanel_Text, so the text slides together
			// with the tweener's target.
			tweener.mTargetRT = moving;
			s.mInfoPanel_MoveTweener = tweener;
			s.mInfoPanel_Text = Build.Text("InfoPanel_Text", moving.gameObject);

			s.mSpinButton = Build.Button("SpinButton", ui, () => msScene.OnButtonSpin());
			// These pointer handlers sit beside the click handler, so one tap on Spin reaches all
			// three of OnButtonSpin, OnButtonSpin_PointerDown and OnButtonSpin_PointerUp.
			Build.OnPointer(s.mSpinButton.gameObject, () => msScene.OnButtonSpin_PointerDown(), () => msScene.OnButtonSpin_PointerUp());
			s.mStopButton = Build.Button("StopButton", ui, () => msScene.OnButtonStop());
			s.mMaxLineButton = Build.Button("MaxLineButton", ui, () => msScene.OnButtonMaxLine());
			s.mLinesPlusButton = Build.Button("LinesPlusButton", ui, () => msScene.OnButtonLinesPlus());
			s.mLinesMinusButton = Build.Button("LinesMinusButton", ui, () => msScene.OnButtonLinesMinus());
			s.mBetPlusButton = Build.Button("BetPlusButton", ui, () => msScene.OnButtonBetPlus());
			s.mBetMinusButton = Build.Button("BetMinusButton", ui, () => msScene.OnButtonBetMinus());
			s.mPayTableButton = Build.Button("PayTableButton", ui, OpenPayTable);
			// msMenuPanel is only assigned further down. This is sound because the lambda reads
			// the field when clicked, not when the button is built.
			s.mMenuButton = Build.Button("MenuButton", ui, () => ShowWithClick(msMenuPanel, true));
			// The banner is read from msScene when the button is clicked, so it does not have to
			// exist yet when this button is built.
			s.mBuyCoinsButton = Build.Button("BuyCoinsButton", ui, () => ShowWithClick(msScene.mBuyCoinsBanner, true));
			s.mBonusCoinsButton = Build.Button("BonusCoinsButton", ui, () => BonusCoinsMediationManager.GetInstance().OnButton_BonusCoinsVideo_Pressed());
			s.mX2BonusGame_Button = Build.Button("X2BonusGame_Button", ui, OpenX2Game);
			// The menu (its button is off while the reels spin); later areas add their entries.
			msMenuPanel = Build.Go("MenuPanel", ui, false);
			Build.Button("MenuPanel_Close", msMenuPanel, () => ShowWithClick(msMenuPanel, false));
			// Hides the menu directly, without the click sound that ShowWithClick plays, then
			// passes true to the lobby's OnButton_ToLobby.
			Build.Button("ToLobbyButton", msMenuPanel, () => {
				msMenuPanel.SetActive(false);
				LobbyController.GetInstance().OnButton_ToLobby(true);
			});

			s.mCoinPathManager_GO = CoinPath(ui);

			// Start ads keep this blocker up (Check_ShowOnStartAds hides it when there are none).
			s.mExitAds_or_StartAds_BlockerGO = Build.Image("ExitAds_or_StartAds_BlockerGO", msBlockersUI).gameObject;
			// Recorded so InputFilter counts this blocker among the slot game's input blockers.
			msInputBlockers.Add(s.mExitAds_or_StartAds_BlockerGO);

			// Bonus games (J16 fills them); hidden until SlotSplashSystem starts one.
			s.mBonusGame_NGUI_PrizeWheel = Build.Go("BonusGame_NGUI_PrizeWheel", msNGUI, false);
			s.mBonusGame_UI_TreasureHunt = Build.Go("BonusGame_UI_TreasureHunt", msNGUI, false);
			// Both bonus-game roots are recorded as blockers, which lets InputFilter know about
			// them once a splash shows them.
			msInputBlockers.Add(s.mBonusGame_NGUI_PrizeWheel);
			msInputBlockers.Add(s.mBonusGame_UI_TreasureHunt);

			// Runs last here because it fills fields on s. It takes s as an argument rather than
			// reading msScene.
			LineWinsArea(s);
		}

		static GameObject CoinPath(GameObject ui)
		{
			// Returns the manager's own GameObject. The caller stores it as mCoinPathManager_GO,
			// while the coin and particle prefabs go under msPrefabs.
			var go = Build.Go("CoinPathManager_GO", ui, false);
			var coins = go.AddComponent<CoinPathManager>();
			coins.coin_prefab = Build.Go("Coin", msPrefabs);
			coins.particle = Build.Go("CoinParticle", msPrefabs);
			coins.particle.AddComponent<ParticleSystem>();
			coins.particle_explosion = Build.Go("CoinExplosion", msPrefabs);
			coins.particle_explosion.AddComponent<ParticleSystem>();
			coins.start_point = Build.Rect("CoinStartPoint", go);
			// Puts the start point 300 units below the manager. These are the two ends of the coin
			// path.
			coins.start_point.localPosition = new Vector3(0f, -300f, 0f);
			// Each coin follows the path "path" from the start point into the manager's trigger.
			var path = go.AddComponent<iTweenPath>();
			path.pathName = "path";
			// Nodes take the world positions as they are at build time, start first and then the
			// manager. Because Vector3 is a value type, moving either object later does not change
			// the path.
			path.nodes.Add(coins.start_point.position);
			path.nodes.Add(go.transform.position);
			coins.coin_prefab.AddComponent<NewBehaviourScript>().speed = 1f;
			// The coin collider and the manager's trigger both use radius 20, the size at which a
			// coin reaching the path's end meets the trigger.
			coins.coin_prefab.AddComponent<CircleCollider2D>().radius = 20f;
			var trigger = go.AddComponent<CircleCollider2D>();
			trigger.isTrigger = true;
			trigger.radius = 20f;
			coins.number_coins = 10;
			coins.interval = 0.1f;
			coins.soundNumber = 4;
			coins.mGoldCoinScale = 1f;
			return go;
		}

		/// <summary>
		/// What SlotGame shows its win lines with: the line renderer, the total-win label and one
		/// label per run length.
		/// </summary>
		static void LineWinsArea(SceneSlotGame s)
		{
			var ui = msLineWinsUI;

			// Coins arrive in WinLinesRenderer with 25 pooled instances of the effect prefab made
			// by LineEffectPrefab.
			var renderer = Build.Comp<SimpleLineRenderer>("WinLinesRenderer", ui);
			renderer.mLineEffectPrefab = LineEffectPrefab();
			renderer.mPoolSize = 25;
			s.mWinLinesRenderer = renderer;

			s.mAllLineWinRootUI = Build.Go("AllLineWinRootUI", ui, false);
			s.mAllLineWinText = Build.Text("AllLineWinText", s.mAllLineWinRootUI);
			s.mAllLineWinTexts_PS = Build.Particles("AllLineWinTexts_PS", s.mAllLineWinRootUI);

			// The same count sizes all three arrays, so index i in each one refers to the same
			// holder. For example, i = 3 pairs "LineWinRootUI3" with "LineWinTexts3" and
			// "LineWinTexts_PSs3".
			const int count = 5;
			s.mLineWinRootUI = new GameObject[count];
			s.mLineWinTexts = new Text[count];
			s.mLineWinTexts_PSs = new ParticleSystem[count];
			for (int i = 0; i < count; ++i)
			{
				s.mLineWinRootUI[i] = Build.Go("LineWinRootUI" + i, ui, false);
				s.mLineWinTexts[i] = Build.Text("LineWinTexts" + i, s.mLineWinRootUI[i]);
				s.mLineWinTexts_PSs[i] = Build.Particles("LineWinTexts_PSs" + i, s.mLineWinRootUI[i]);
			}
		}

		static GameObject LineEffectPrefab()
		{
			// The effect is built under msPrefabs with its two emitters as children. Both
			// EmissionParams are left at the values their constructors give.
			var go = Build.Go("WinLineEffect", msPrefabs);
			var effect = go.AddComponent<PSLineEffect>();
			effect.mMainEmitter = Build.Particles("MainEmitter", go);
			effect.mStarHaloEmitter = Build.Particles("StarHaloEmitter", go);
			effect.mMultipleLaunch_EmissionParams = new PSLineEffect.EmissionParams();
			effect.mSingleLaunch_EmissionParams = new PSLineEffect.EmissionParams();
			return go;
		}

		/// <summary>
		/// Used for showing and for hiding alike. The click sound plays first, then the active
		/// state is set, whatever that state already was.
		/// </summary>
		static void ShowWithClick(GameObject go, bool value)
		{
			SoundSystem.GetInstance().OnButtonClickSound();
			go.SetActive(value);
		}

		// ---- machines per room: load params and resources ----

		static void LoadParamsArea()
		{
			var holder = Build.Root("SlotGameLoadParamsHolder").AddComponent<SlotGameLoadParamsHolder>();
			// Sized from RoomNames, so load-params index room lines up with Room.mRoomIndex from
			// RoomTile in LobbyArea.
			holder.mSlotGameLoadParams = new SlotGameLoadParams[RoomNames.Length];
			for (int room = 0; room < RoomNames.Length; ++room)
			{
				var p = new SlotGameLoadParams();
				p.name = RoomNames[room];
				p.mCommonPathAndPrefix = ResourcePrefix(room);
				p.mSlotGameSymbolsPrefab_ResPathPrefix = SymbolsResourcePrefix(room);
				holder.mSlotGameLoadParams[room] = p;
				// Called once per room, each time with the same msPrefabs holder.
				MachinePrefab.AddResources(room, msPrefabs);
			}
		}

		// ---- sound ----

		static void SoundArea()
		{
			var poolGO = Build.Root("SoundPool", true);
			var pool = poolGO.AddComponent<SoundPool>();
			// Named after the pool field that holds it. The prefab lives under the inactive
			// msPrefabs, away from the scene.
			var oneShot = Build.Go("AudioSourceOneShoot", msPrefabs);
			oneShot.AddComponent<AudioSource>();
			oneShot.AddComponent<AudioSourceDestroyer>();
			oneShot.AddComponent<DeactivateItself>();
			pool.mAudioSourceOneShootPrefab = oneShot;
			pool.mPrefferedPoolCapacity = 16;
			pool.mPoolGrowStep = 4;

			var go = Build.Root("SoundSystem");
			var sound = go.AddComponent<SoundSystem>();
			// The slot kit sits on a child named "SoundKit", with clips prefixed "slot". The lobby
			// fills a second kit on its own object with the prefix "lobby".
			FillKit(Build.Comp<SoundKit>("SoundKit", go), "slot");
			// Two music sources, both looping and both set not to start on their own when
			// awakened.
			sound.mAudioSourceMusic = new AudioSource[2];
			for (int i = 0; i < sound.mAudioSourceMusic.Length; ++i)
			{
				sound.mAudioSourceMusic[i] = Build.Audio("AudioSourceMusic" + i, go);
				sound.mAudioSourceMusic[i].loop = true;
				sound.mAudioSourceMusic[i].playOnAwake = false;
			}
		}

		/// <summary>
		/// Every clip name is prefix plus a fixed suffix, for example "lobby" gives
		/// "lobby_button_click" and "lobby_reel_stop". Each clip is paired with its own power
		/// value.
		/// </summary>
		static SoundKit FillKit(SoundKit kit, string prefix)
		{
			kit.mSound_ButtonClick = Build.Clip(prefix + "_button_click", 0.2f);
			kit.mSound_ButtonClick_Power = 0.6f;
			kit.mSound_Win1 = Build.Clip(prefix + "_win1", 1f);
			kit.mSound_Win1_Power = 0.8f;
			kit.mSound_Stop = Build.Clip(prefix + "_reel_stop", 0.3f);
			kit.mSound_Stop_Power = 0.7f;
			kit.mSound_Win2 = Build.Clip(prefix + "_win2", 2f);
			kit.mSound_Win2_Power = 0.9f;
			kit.mSound_BonusStar = Build.Clip(prefix + "_bonus_star", 1f);
			kit.mSound_BonusStar_Power = 0.8f;
			kit.mSound_Bonus_x3 = Build.Clip(prefix + "_bonus_x3", 1.5f);
			kit.mSound_Bonus_x3_Power = 0.8f;
			kit.mMusic_Factor = 1f;
			return kit;
		}

		// ---- lobby and rooms ----

		static void LobbyArea()
		{
			var go = Build.Root("LobbyController");
			// Stored in msLobby before the buttons below are built, since their lambdas reach the
			// lobby through that field.
			var lobby = msLobby = go.AddComponent<LobbyController>();
			FillKit(go.AddComponent<SoundKit>(), "lobby");
			lobby.mLobbyMusic = Build.Clip("lobby_music", 60f);

			lobby.mRoomOpenStepping = new LobbyController.OpenRoomLevelParams();
			lobby.mRoomOpenStepping.mLevelIndexes = new FloatRange(1f, 100f);
			lobby.mRoomOpenStepping.mRoomOpenLevelOffset = new FloatRange(3f, 10f);

			// Hands the lobby the four roots and the loading blocker that UIRootsArea made, not
			// new objects.
			lobby.mLobbyUIRoot = msLobbyUI;
			lobby.mSlotUIRoot = msSlotUI;
			lobby.mSlotNGUIRoot = msNGUI;
			lobby.mLineWinsUIRoot = msLineWinsUI;
			lobby.mLoadingBlocker = msLoadingBlocker;
			lobby.mLoadSlotGameBaseDelay = 0.5f;
			lobby.mBlockingBannerDelay = 1f;
			// Shares its name with the HUD's GoldBalanceText under SlotUIRoot. A lookup by name
			// has to be scoped to one root to tell the two apart.
			lobby.mGoldBalanceText = Build.Text("GoldBalanceText", msLobbyUI);

			// Rooms under a scroll rect; the background follows it (parallax).
			var scroll = Build.Comp<ScrollRect>("RoomsScrollRect", msLobbyUI);
			lobby.mRoomsScrollRect = new[] { scroll };
			lobby.mRoomsRoot = Build.Rect("RoomsRoot", scroll.gameObject).gameObject;
			// One tile per RoomNames entry, so tile i matches load params i and uses RoomNames[i]
			// for its picture and title.
			for (int i = 0; i < RoomNames.Length; ++i)
				RoomTile(i, lobby.mRoomsRoot);

			lobby.mBackgroundUIRoot = Build.Rect("BackgroundUIRoot", msLobbyUI).gameObject;
			var pos1 = Build.Rect("BackgroundPos1", lobby.mBackgroundUIRoot);
			var pos2 = Build.Rect("BackgroundPos2", lobby.mBackgroundUIRoot);
			// BackgroundPos2 sits 200 units left of BackgroundPos1. These two marks are what the
			// parallax effect gets as mPos1 and mPos2.
			pos2.localPosition = new Vector3(-200f, 0f, 0f);
			var parallax = Build.Image("BackgroundParallax", lobby.mBackgroundUIRoot).gameObject.AddComponent<ParallaxEffect>();
			parallax.mPos1 = pos1;
			parallax.mPos2 = pos2;

			// Open-all-rooms offer (J3).
			lobby.mOpenAllRoomsPurchaseButtons = new[] {
				Build.Button("OpenAllRoomsPurchaseButtons0", msLobbyUI, () => msLobby.OnButton_ShowBanner_BuyOpenAllRooms())
			};
			lobby.mBuyOpenAllRoomsBanner = Build.Go("BuyOpenAllRoomsBanner", msLobbyUI);
			Build.Text("BuyOpenAllRoomsBanner_Text", lobby.mBuyOpenAllRoomsBanner, "Open all rooms now!");
			Build.Button("BuyOpenAllRoomsBanner_Buy", lobby.mBuyOpenAllRoomsBanner, () => msLobby.OnButton_Purchase_BuyOpenAllRooms());
			// Hides the banner through msLobby at click time, with the click sound.
			Build.Button("BuyOpenAllRoomsBanner_Close", lobby.mBuyOpenAllRoomsBanner, () => ShowWithClick(msLobby.mBuyOpenAllRoomsBanner, false));
		}

		/// <summary>
		/// A room tile: one Button (Room.StartBy_LobbyController wires it), the room picture, the
		/// lock and the "N Level" text that pops up when a locked room is tapped.
		/// </summary>
		static Room RoomTile(int index, GameObject parent)
		{
			// Gives the child names, for example index 2 gives "Room2_Title", "Room2_LockTextRoot"
			// and "Room2_LockText".
			string name = "Room" + index;
			var button = Build.Button(name, parent);
			var room = button.gameObject.AddComponent<Room>();
			room.mRoomIndex = index;
			// The Button's own Image is reused as the room picture, for example room 2 loads
			// sprite "room_moon".
			room.mRoomMainImage = button.GetComponent<Image>();
			room.mRoomMainImage.sprite = Build.Sprite("room_" + RoomNames[index].ToLowerInvariant());
			Build.Text(name + "_Title", button.gameObject, RoomNames[index]);

			room.mLockTextRootGO = Build.Rect(name + "_LockTextRoot", button.gameObject).gameObject;
			room.mLockText = Build.Text(name + "_LockText", room.mLockTextRootGO);
			var pop = room.mLockText.gameObject.AddComponent<UnityUI_ScaleTweener>();
			pop.mDurationForward = 1.5f;
			pop.mDurationBackward = 0.3f;
			// On a 0..1 time scale, the text grows from 0 to full size by 0.1, holds until 0.9,
			// then shrinks back to 0.
			pop.mScaleModificator = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.1f, 1f), new Keyframe(0.9f, 1f), new Keyframe(1f, 0f));

			room.mLockGORoot = Build.Rect(name + "_LockGORoot", button.gameObject).gameObject;
			var lockImage = Build.Image(name + "_Lock", room.mLockGORoot);
			var shake = lockImage.gameObject.AddComponent<UnityUI_RotationTweener>();
			shake.mDurationForward = 0.2f;
			shake.mDurationBackward = 0.2f;
			shake.mTimingType = UnityUI_Tweener.TimingType.Loop;
			// If the value blends mStartLocRotE into mEndLocRotE, then 0.5 gives 0 degrees. The
			// lock swings from 0 to +12, then to -12, then back to 0, and loops.
			shake.mRotModificator = new AnimationCurve(new Keyframe(0f, 0.5f), new Keyframe(0.25f, 1f), new Keyframe(0.75f, 0f), new Keyframe(1f, 0.5f));
			shake.mStartLocRotE = new Vector3(0f, 0f, -12f);
			shake.mEndLocRotE = new Vector3(0f, 0f, 12f);
			return room;
		}

		// ---- win splashes ----

		static void SplashArea()
		{
			// The splash system lives under the NGUI root, and every banner below is a child of
			// its object.
			var go = Build.Go("SlotSplashSystem", msNGUI);
			var splash = msSplash = go.AddComponent<SlotSplashSystem>();

			// All four share WinBanner: a 4 s lifetime and a gold counter.
			splash.mBigWin_NGUIRoot = WinBanner("BigWin_NGUIRoot", "BIG WIN", go);
			splash.mMegaWin_NGUIRoot = WinBanner("MegaWin_NGUIRoot", "MEGA WIN", go);
			splash.mJackpot_NGUIRoot = WinBanner("Jackpot_NGUIRoot", "JACKPOT", go);
			splash.mMegaJackpot_NGUIRoot = WinBanner("MegaJackpot_NGUIRoot", "MEGA JACKPOT", go);

			splash.m5InRow_NGUIRoot = Banner("5InRow_NGUIRoot", "5 IN A ROW", go, 2.5f);
			var fiveInRow = splash.m5InRow_NGUIRoot.AddComponent<Splash5InRowController>();
			fiveInRow.mPS5InRow = Build.Particles("PS5InRow", splash.m5InRow_NGUIRoot);
			fiveInRow.mPS5InRow_TargetFollow = Build.Go("PS5InRow_TargetFollow", splash.m5InRow_NGUIRoot).transform;

			splash.mFreeSpin_NGUIRoot = Banner("FreeSpin_NGUIRoot", "FREE SPINS", go, 2.5f);
			// Three labels, one for each free-spin count, each showing its number.
			splash.mFreeSpinNum3 = Build.Label("FreeSpinNum3", splash.mFreeSpin_NGUIRoot, "3").gameObject;
			splash.mFreeSpinNum4 = Build.Label("FreeSpinNum4", splash.mFreeSpin_NGUIRoot, "4").gameObject;
			splash.mFreeSpinNum5 = Build.Label("FreeSpinNum5", splash.mFreeSpin_NGUIRoot, "5").gameObject;

			splash.mFreeSpinEnd_NGUIRoot = Banner("FreeSpinEnd_NGUIRoot", "TOTAL WIN", go, 3f);
			splash.FreeSpinEndLableWon = Build.Label("FreeSpinEndLableWon", splash.mFreeSpinEnd_NGUIRoot);
			splash.FreeSpinEndLableSpin = Build.Label("FreeSpinEndLableSpin", splash.mFreeSpinEnd_NGUIRoot);

			splash.mMiniGame_FruitNinja_StartBanner = Banner("MiniGame_FruitNinja_StartBanner", "FRUIT NINJA", go, 2f);
			splash.mMiniGame_FruitNinja_EndBanner = Banner("MiniGame_FruitNinja_EndBanner", "FRUIT NINJA WIN", go, 2.5f);
			splash.mMiniGame_PrizeWheel_StartBanner = Banner("MiniGame_PrizeWheel_StartBanner", "PRIZE WHEEL", go, 2f);
			splash.mMiniGame_PrizeWheel_EndBanner = Banner("MiniGame_PrizeWheel_EndBanner", "PRIZE WHEEL WIN", go, 2.5f);
			splash.mMiniGame_TreasureHunt_StartBanner = Banner("MiniGame_TreasureHunt_StartBanner", "TREASURE HUNT", go, 2f);
			splash.mMiniGame_TreasureHunt_EndBanner = Banner("MiniGame_TreasureHunt_EndBanner", "TREASURE HUNT WIN", go, 2.5f);
		}

		/// <summary>
		/// A hidden banner with its title; its hider ends the splash after lifeTime seconds shown.
		/// </summary>
		static GameObject Banner(string name, string title, GameObject parent, float lifeTime)
		{
			// Title names drop the "_NGUIRoot" suffix, for example "BigWin_NGUIRoot" gives
			// "BigWin_Title". A name without that suffix keeps all of it, as in
			// "MiniGame_FruitNinja_StartBanner_Title".
			var go = Build.Go(name, parent, false);
			Build.Label(name.Replace("_NGUIRoot", "") + "_Title", go, title);
			go.AddComponent<SlotSplashHider>().mSplashLifeTime = lifeTime;
			return go;
		}

		static GameObject WinBanner(string name, string title, GameObject parent)
		{
			// The counter waits 0.5 s, then runs 2 s. That adds up to 2.5 s, which fits inside the
			// banner's 4 s lifetime.
			var go = Banner(name, title, parent, 4f);
			var counter = go.AddComponent<BigWin_WinGoldText>();
			counter.mText = Build.Label(name.Replace("_NGUIRoot", "") + "_WinGoldText", go, "0");
			counter.mOnEnable_StartNumberRunDelay = 0.5f;
			counter.mNumberRunTime = 2f;
			return go;
		}

		// ---- pay table ----

		static void PayTableArea()
		{
			var symbols = Build.Go("PayTableSymbol_Panel", msNGUI).AddComponent<PayTableSymbol_Panel>();
			// The panel's methods are bound to this panel instance as Actions and attached to the
			// page's Prev, Next and BackToGame buttons.
			symbols.mUIRoot = PayTablePage("PayTableSymbol", symbols.OnButtonPrev, symbols.OnButtonNext, symbols.OnButtonBackToGame);
			symbols.mContainerSymbolPrefab = PayTableContainerPrefab("PayTableSymbolContainer");
			symbols.mSymbolsRoot = Build.Comp<UIGrid>("PayTableSymbol_SymbolsRoot", symbols.mUIRoot.gameObject).transform;

			var bonus = Build.Go("PayTableBonus_Panel", msNGUI).AddComponent<PayTableBonus_Panel>();
			bonus.mUIRoot = PayTablePage("PayTableBonus", bonus.OnButtonPrev, bonus.OnButtonNext, bonus.OnButtonBackToGame);
			bonus.mContainerSymbolPrefab = PayTableContainerPrefab("PayTableBonusContainer");
			bonus.mSymbolsRoot = Build.Comp<UIGrid>("PayTableBonus_SymbolsRoot", bonus.mUIRoot.gameObject).transform;

			var lines = Build.Go("PayTableLine_Panel", msNGUI).AddComponent<PayTableLine_Panel>();
			lines.mUIRoot = PayTablePage("PayTableLine", lines.OnButtonPrev, lines.OnButtonNext, lines.OnButtonBackToGame);
			lines.mPrefabLineItem = PayTableLineItemPrefab();
			lines.mUIGrid = Build.Comp<UIGrid>("PayTableLine_Grid", lines.mUIRoot.gameObject);
			lines.mDumpRoot = Build.Go("PayTableLine_DumpRoot", lines.mUIRoot.gameObject).transform;
			lines.mActiveLineSpotSprite = Build.Sprite("line_spot_active");

			// Next and Prev turn the pages: symbols, bonus symbols, lines, round.
			var pages = new[] { symbols.mUIRoot.gameObject, bonus.mUIRoot.gameObject, lines.mUIRoot.gameObject };
			// With 3 pages, i = 0 gives next = pages[1] and prev = pages[(0 + 3 - 1) % 3] =
			// pages[2], while i = 2 gives next = pages[0]. Adding pages.Length before subtracting
			// keeps the index non-negative.
			for (int i = 0; i < pages.Length; ++i)
			{
				var page = pages[i];
				var next = pages[(i + 1) % pages.Length];
				var prev = pages[(i + pages.Length - 1) % pages.Length];
				// Finds the button by the name PayTablePage gave it, for example
				// "PayTableSymbol_UIRoot" becomes "PayTableSymbol_Next". If either name changes,
				// Find returns null and GetComponent throws. This handler runs alongside the
				// panel's own OnButtonNext.
				EventDelegate.Add(page.transform.Find(page.name.Replace("_UIRoot", "_Next")).GetComponent<UIButton>().onClick, () => { page.SetActive(false); next.SetActive(true); });
				EventDelegate.Add(page.transform.Find(page.name.Replace("_UIRoot", "_Prev")).GetComponent<UIButton>().onClick, () => { page.SetActive(false); prev.SetActive(true); });
			}
		}

		static UIPanel PayTablePage(string name, Action prev, Action next, Action back)
		{
			var root = Build.Comp<UIPanel>(name + "_UIRoot", msNGUI);
			// Every pay-table page is recorded as an input blocker.
			msInputBlockers.Add(root.gameObject);
			Build.Label(name + "_Title", root.gameObject, "PAYTABLE");
			Build.NButton(name + "_Prev", root.gameObject, prev);
			Build.NButton(name + "_Next", root.gameObject, next);
			Build.NButton(name + "_BackToGame", root.gameObject, back);
			return root;
		}

		/// <summary>
		/// Always opens the symbols page first, through the PayTableSymbol_Panel instance,
		/// whichever page was last shown.
		/// </summary>
		static void OpenPayTable()
		{
			SoundSystem.GetInstance().OnButtonClickSound();
			PayTableSymbol_Panel.GetInstance().mUIRoot.gameObject.SetActive(true);
		}

		/// <summary>
		/// One pay-table entry: the symbol picture and, for 2..5 matches, "n - " and the payout.
		/// </summary>
		static GameObject PayTableContainerPrefab(string name)
		{
			var go = Build.Go(name, msPrefabs);
			Build.Comp<UI2DSprite>("Symbol", go);
			// Makes eight labels, TextY2 to TextY5 and Text2 to Text5, one pair for each match
			// count.
			for (int n = 2; n <= 5; ++n)
			{
				Build.Label("TextY" + n, go);
				Build.Label("Text" + n, go);
			}
			return go;
		}

		/// <summary>
		/// One line pattern: its number and a 3 x 5 grid of spots (RowR/ImageC).
		/// </summary>
		static GameObject PayTableLineItemPrefab()
		{
			var go = Build.Go("PayTableLineItem", msPrefabs);
			var left = Build.Go("Left", go);
			Build.Label("ID", left);
			// Spots are reached by path, for example Left/Row1/Image4 is row 1, reel 4. That makes
			// 15 sprites in all beside the ID label.
			for (int row = 0; row < 3; ++row)
			{
				var r = Build.Go("Row" + row, left);
				for (int reel = 0; reel < 5; ++reel)
					Build.Comp<UI2DSprite>("Image" + reel, r);
			}
			return go;
		}

		// ---- line colours ----

		static void LineColorsArea()
		{
			// Five ramps, each a pair of colours c1 and c2 built by Ramp.
			var colors = Build.Root("SlotGameLineColors").AddComponent<SlotGameLineColors>();
			colors.mLerps = new[] {
				Ramp(new Color(1f, 0.2f, 0.2f, 1f), new Color(1f, 0.5f, 0.2f, 1f)),
				Ramp(new Color(0.2f, 1f, 0.2f, 1f), new Color(0.6f, 1f, 0.3f, 1f)),
				Ramp(new Color(0.2f, 0.4f, 1f, 1f), new Color(0.4f, 0.8f, 1f, 1f)),
				Ramp(new Color(1f, 1f, 0.2f, 1f), new Color(1f, 0.8f, 0.4f, 1f)),
				Ramp(new Color(0.8f, 0.3f, 1f, 1f), new Color(1f, 0.4f, 0.8f, 1f)),
			};
		}

		static SlotGameLineColors.ColorRamp Ramp(Color c1, Color c2)
		{
			return new SlotGameLineColors.ColorRamp { c1 = c1, c2 = c2 };
		}

		// ---- input filter (last: it lists what the other areas made) ----

		static void InputFilterArea()
		{
			var filter = Build.Root("InputFilter").AddComponent<InputFilter>();
			// ToArray and the new List both copy the lists as they are now, so the filter does not
			// see later changes to msInputBlockers or msRaycasters.
			filter.mSlotGameInputBlockers = msInputBlockers.ToArray();
			filter.mBlockedGRs = new List<GraphicRaycaster>(msRaycasters);
		}
	}
}
