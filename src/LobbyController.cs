/*
 * Runs the lobby: keeps an ordered array of rooms, tracks which room is next to unlock and at what
 * player level, and switches the UI between the lobby and a loaded slot game. Room unlock levels
 * are stored through PlayerPrefsRoomProgress and recomputed with OpenRoomLevelParams, stepping
 * from the current playing level. Travel works through shared state read in Update: a go-to-lobby
 * intent waits for any ad sequence to end, and a pending room index launches once the blocker
 * timer expires and no slot game is loading. Start must run before the room methods, since it
 * builds mRooms and sets the progressing index through CheckLobbyEntry.
 */
using UnityEngine;

public class LobbyController : MonoBehaviour
{
	static LobbyController msThis = null;

	public static LobbyController GetInstance()
	{
		// Returns the registered instance, or searches the scene and caches the result if none is
		// registered yet.
		return msThis ?? (msThis = GameObject.FindObjectOfType<LobbyController>());
	}

	public static LobbyController GetInstanceNULL()
	{
		// Returns only the registered instance, with no scene search, so it may be null.
		return msThis;
	}

	[System.Serializable]
	public class OpenRoomLevelParams
	{
		public FloatRange mLevelIndexes;
		public FloatRange mRoomOpenLevelOffset;

		public int GetNextOpenRoomLevelIndex()
		{
			return GetNextOpenRoomLevelIndex (PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE());
		}

		/// <summary>
		/// Adds an offset to the given level, taken from Utility.LerpClamp over the offset range by
		/// where the level lies in mLevelIndexes. The sum is capped at one below LevelSystem's
		/// mMaxAdditionalLevelIndex, then rounded up, so 12.3 becomes 13.
		/// </summary>
		public int GetNextOpenRoomLevelIndex(int fromSpecificLevel)
		{
			float nextOpenRoomLevelIndex = fromSpecificLevel + Utility.LerpClamp(mRoomOpenLevelOffset.mMin,
				mRoomOpenLevelOffset.mMax, mLevelIndexes.mMin, mLevelIndexes.mMax, fromSpecificLevel);
			nextOpenRoomLevelIndex = Mathf.Min (nextOpenRoomLevelIndex, LevelSystem.GetInstance ().mMaxAdditionalLevelIndex - 1);

			return Mathf.CeilToInt (nextOpenRoomLevelIndex);
		}
	};
	[Header("Define LERP room-open offset for different playing LevelIndex")]
	public OpenRoomLevelParams mRoomOpenStepping;

	[Header("Must stay in original order! do not exchange them, never!!!")]
	public GameObject 			mRoomsRoot;
	/// <summary>
	/// Indices into this array serve as room ids everywhere; CheckLobbyEntry and GetRoomOpenLevel
	/// skip index 0.
	/// </summary>
	Room[]						mRooms;

	public GameObject 			mBuyOpenAllRoomsBanner;
	public UnityEngine.UI.Button[] mOpenAllRoomsPurchaseButtons;

	public GameObject			mLoadingBlocker;

	public float 				mLoadSlotGameBaseDelay		= 0.5f;
	public AudioClip 			mLobbyMusic;

	public GameObject 			mLobbyUIRoot;
	public GameObject 			mSlotUIRoot;
	public GameObject 			mSlotNGUIRoot;
	public GameObject 			mLineWinsUIRoot;
	public UnityEngine.UI.Text 	mGoldBalanceText;

	public UnityEngine.UI.ScrollRect[]		mRoomsScrollRect;
	public GameObject 			mBackgroundUIRoot;
	ParallaxEffect[] 			mBackGroundParallaxes;
	BE.InertNumber 				mGoldInertNumber;

	/// <summary>
	/// Index of the first room not yet opened, the one the stored open level applies to; -1 until
	/// CheckLobbyEntry finds one, and again once every room is open.
	/// </summary>
	int 						mCurrentlyProgressingRoomIndex = -1;

	bool 						mIntentGoToLobby;
	AdMobManager 				mAdMob;
	InputFilter					mInputFilter;
	SoundKit 					mLobbySoundKit;
	BE.SceneSlotGame 			mSceneSlotGame;
	/// <summary>
	/// Room to launch once the lobby transition finishes; -1 means none pending.
	/// </summary>
	int 						mGoToSlotGameIndex 			= -1;
	SoundSystem 				mSoundSystem;
	GameUIType 					mSelectedGameUIType;
	public float 				mBlockingBannerDelay		= 1f;
	/// <summary>
	/// Seconds left before a pending action may proceed; set by ActivateUI and counted down in
	/// Update.
	/// </summary>
	float 						mBlockingBannerDowntimer;
	RewardSystem 				mRewardSystem;

	AfterSplashBannersController mAfterSplashBannerCtrl;

    enum GameUIType
    {
        Lobby,
        SlotGame
    }

    void OnDestroy()
	{
		Utility.OnDestroySingleton (this, ref msThis);
	}

	void Awake()
	{
		Utility.Must (mLobbyMusic != null, "No Info");

		Utility.OnAwakeSingleton (this, ref msThis);

		mGoToSlotGameIndex 		= -1;

		mBuyOpenAllRoomsBanner.SetActive (false);
	}

	void Start()
	{
		mBackGroundParallaxes	= mBackgroundUIRoot.GetComponentsInChildren<ParallaxEffect>(true);

		mCurrentlyProgressingRoomIndex = -1;
		mInputFilter 			= InputFilter.GetInstance();
		mAdMob 					= AdMobManager.GetInstance();
		mRewardSystem 			= RewardSystem.GetInstance();
		mSoundSystem 			= SoundSystem.GetInstance();
		mLobbySoundKit 			= GetComponent<SoundKit>();
		mSceneSlotGame 			= BE.SceneSlotGame.GetInstance();
		mAfterSplashBannerCtrl 	= AfterSplashBannersController.GetInstance ();

		foreach (var scrollRect in mRoomsScrollRect)
		{
			if (scrollRect != null)
				scrollRect.normalizedPosition = new Vector2 (0, 0);
		}

		Utility.Must (mLobbySoundKit != null, "Lobby must have sound kit!");
		mSoundSystem.SetSoundKit(mLobbySoundKit);
		ActivateUI(GameUIType.Lobby, false);

		mGoldInertNumber 		= new BE.InertNumber (0, "#", 0, 1.005001005e+11);

		mGoldInertNumber.AddUIText(mGoldBalanceText);
		mRooms = Room.GetSortedRoomsFromRoot(mRoomsRoot);

		for (int i = 0; i < mRooms.Length; i++)
			mRooms[i].StartBy_LobbyController ();

		// Needs mRooms and each room's started state, so it runs last.
		CheckLobbyEntry ();
	}

	public void ForceOpenAllRooms()
	{
		foreach (var room in mRooms)
			room.ForceOpenRoom ();

		PlayerPrefsRoomProgress.ResetCurrentRoomProgress ();
		mAfterSplashBannerCtrl.UnRegisterRoomOpened ();
		mBuyOpenAllRoomsBanner.SetActive (false);
	}

	/// <summary>
	/// Opens rooms 0 through openedRoomMaxId inclusive, so 2 opens rooms 0, 1 and 2; nothing
	/// happens if that room is already open.
	/// </summary>
	public void ForceOpenRooms(int openedRoomMaxId)
	{
		if (PlayerPrefsRoomProgress.IsOpenedRoom(openedRoomMaxId))
			return;

		int index = 0;
		foreach (var room in mRooms)
		{
			if (index > openedRoomMaxId)
				break;
			
			room.ForceOpenRoom ();
			++index;
		}

		PlayerPrefsRoomProgress.ResetCurrentRoomProgress ();
		mAfterSplashBannerCtrl.UnRegisterRoomOpened ();
	}

	/// <summary>
	/// Gives the level at which a room opens. Room 0, out-of-range indices and the
	/// no-progressing-room state give 0. The progressing room and any before it give the stored
	/// level, and later rooms step it once per room beyond. With progressing room 2 and stored
	/// level 10, room 4 steps twice: from 10, then from that result.
	/// </summary>
	public int GetRoomOpenLevel(int roomIndex)
	{
		if (roomIndex >= mRooms.Length || roomIndex <= 0 || mCurrentlyProgressingRoomIndex <= 0)
			return 0;

		int roomOpenOffset = roomIndex - mCurrentlyProgressingRoomIndex;
		if (roomOpenOffset <= 0)
			return PlayerPrefsRoomProgress.GetInt_OpenNextRoomLevel ();

		int roomOpenLevel = PlayerPrefsRoomProgress.GetInt_OpenNextRoomLevel ();
		while (roomOpenOffset > 0)
		{
			--roomOpenOffset;
			roomOpenLevel = mRoomOpenStepping.GetNextOpenRoomLevelIndex (roomOpenLevel);
		}

		return roomOpenLevel;
	}

	public void RemoveRoomsProgressAndOpens()
	{
		PlayerPrefsRoomProgress.ResetCurrentRoomProgress ();
		PlayerPrefsRoomProgress.ResetOpenedRooms ();
		// Room 1 becomes the next to open after the reset, with its level stepped from the current
		// playing level.
		mCurrentlyProgressingRoomIndex = 1;

		PlayerPrefsRoomProgress.SetInt_OpenNextRoomLevel (mRoomOpenStepping.GetNextOpenRoomLevelIndex());

		for (int i = 0; i < mRooms.Length ; i++)
			mRooms [i].OnRoomOpenedReseted ();

		mAfterSplashBannerCtrl.UnRegisterRoomOpened();
	}

	/// <summary>
	/// Walks rooms from index 1. The first unopened room becomes the progressing room, and a stored
	/// open level the player has already reached is pushed forward. An opened room after an
	/// unopened one breaks the in-order rule and is logged. If no room is unopened, further opens
	/// are marked impossible; otherwise a level still marked impossible, or already reached, is
	/// recomputed.
	/// </summary>
	void CheckLobbyEntry()
	{
		bool noMoreNotOpenedRooms = false;
		for (int i = 1; i < mRooms.Length; ++i)
		{
			var room = mRooms [i];

			if (room.mIsOpenedRoom == false)
			{
				noMoreNotOpenedRooms = true;

				if (i != 0 && mCurrentlyProgressingRoomIndex < 0)
					mCurrentlyProgressingRoomIndex = i;

				if (PlayerPrefsRoomProgress.GetInt_OpenNextRoomLevel () <= PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE())
					PlayerPrefsRoomProgress.SetInt_OpenNextRoomLevel (mRoomOpenStepping.GetNextOpenRoomLevelIndex());
			}
			else if (noMoreNotOpenedRooms && room.mIsOpenedRoom == true)
			{
				Utility.DebugError ("LobbyController::CheckFirstLobbyEntry #1");
			}
		}

		if (noMoreNotOpenedRooms == false)
			PlayerPrefsRoomProgress.SetInt_OpenNextRoomLevelNotPossible ();
		else if (PlayerPrefsRoomProgress.Is_OpenNextRoomLevelNotPossible() || PlayerPrefsRoomProgress.GetInt_OpenNextRoomLevel() <= PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE())
			PlayerPrefsRoomProgress.SetInt_OpenNextRoomLevel (mRoomOpenStepping.GetNextOpenRoomLevelIndex());
	}

	/// <summary>
	/// Also true while the go-to-lobby intent is set, so Update keeps the blocker up during that
	/// phase.
	/// </summary>
	public bool IsInLoadingProgress()
	{
		return mSceneSlotGame.IsLoadingSlotGame ()
			|| mBlockingBannerDowntimer > 0 
			|| mGoToSlotGameIndex >= 0 
			|| mIntentGoToLobby;
	}

	public void OnButton_ShowBanner_BuyOpenAllRooms()
	{
		SoundSystem.GetInstance().OnButtonClickSound ();

		mBuyOpenAllRoomsBanner.SetActive (true);
	}

	public void OnButton_Purchase_BuyOpenAllRooms()
	{
		SoundSystem.GetInstance().OnButtonClickSound ();
		AndroidPaymentManager.GetInstance().BuyOpenAllRooms ();
	}

	void Update()
	{
		foreach (var scrollRect in mRoomsScrollRect)
		{
			if (scrollRect == null)
				continue;

			// Feeds the scroll position plus 0.5 to each parallax, so 0 gives 0.5; with several
			// scroll rects each applies in turn and the last non-null one's value remains.
			foreach (var parallax in mBackGroundParallaxes)
				parallax.Apply (scrollRect.normalizedPosition.x + 0.5f);
		}

		// The open-all purchase buttons stay visible only while the last room is still locked.
		bool eActiveOpenAllRoomsButton = !mRooms [mRooms.Length - 1].mIsOpenedRoom;
		for (int i = 0; i < mOpenAllRoomsPurchaseButtons.Length; i++)
			mOpenAllRoomsPurchaseButtons[i].gameObject.SetActive (eActiveOpenAllRoomsButton);

		// While returning to the lobby nothing else in Update runs. The switch and slot unload
		// wait until the ad sequence has ended, and the lobby UI comes up with the blocker timer
		// running.
		if (mIntentGoToLobby == true)
		{
			mLoadingBlocker.SetActive (true);
			if (mAdMob.mIsInShowAdsSequence == false)
			{
				mIntentGoToLobby = false;

				ActivateUI(GameUIType.Lobby, true);
				mSceneSlotGame.UnloadSlotGame ();

			}

			return;
		}

		// Each frame removes at most 0.1 seconds, so one long frame of 0.5 s cannot skip most of
		// the blocker delay.
		mBlockingBannerDowntimer -= Mathf.Clamp (Time.deltaTime, 0.0f, 0.1f);
		if (IsInLoadingProgress ())
		{
			mLoadingBlocker.SetActive (true);

			// Inside this branch, with the timer expired and no load running, the remaining reason
			// is a pending room index; it is taken and cleared before launching.
			if(mBlockingBannerDowntimer <= 0 && mSceneSlotGame.IsLoadingSlotGame() == false)
			{
				int selectedRoom = mGoToSlotGameIndex;
				mGoToSlotGameIndex = -1;
				OnButton_ToSlot(selectedRoom);
			}
			return;
		}

		// Reached only when idle: input is restored and, in the lobby, music and the animated gold
		// count refresh.
		mLoadingBlocker.SetActive (false);
		mInputFilter.Lobby_InputEnable (true);
		if(mSelectedGameUIType == GameUIType.Lobby)
		{
			mSoundSystem.SetMusic (mLobbyMusic);

			mGoldInertNumber.ChangeTo (PlayerPrefsUtility.GetLong_Gold ());
			mGoldInertNumber.Update ();
		}

		for (int i = 0; i < mRooms.Length ; i++)
			mRooms [i].UpdateBy_LobbyController (mCurrentlyProgressingRoomIndex);
	}

	/// <summary>
	/// Shows one UI set and, when asked, starts the blocker countdown; without the blocker the
	/// timer is zeroed so IsInLoadingProgress sees no stale value.
	/// </summary>
	void ActivateUI(GameUIType gameUIType, bool activateBlocker)
	{
		bool isLobby 			= (gameUIType == GameUIType.Lobby);
		mSelectedGameUIType 	= gameUIType;
		if (activateBlocker == true)
		{
			mBlockingBannerDowntimer = mBlockingBannerDelay;
			mLoadingBlocker.SetActive (true);
		}
		else
		{
			mLoadingBlocker.SetActive (false);
			mBlockingBannerDowntimer = 0;
		}

		mSlotNGUIRoot.SetActive (true);
		mSoundSystem.DecayCurrentMusic();

		mLobbyUIRoot.SetActive (isLobby);
		mLineWinsUIRoot.SetActive (isLobby == false);
		mSlotUIRoot	.SetActive (isLobby == false);
	}


	/// <summary>
	/// Ignored when no room is progressing. Otherwise it advances to the next room; past the last
	/// room it marks further opens impossible, else it stores a new open level stepped from the
	/// current playing level.
	/// </summary>
	public void OnOpenedRoom(int roomIndex)
	{
		if (mCurrentlyProgressingRoomIndex >= 0)
		{
            mAfterSplashBannerCtrl.RegisterRoomOpened (mRooms [roomIndex].mRoomMainSprite, roomIndex);

			++mCurrentlyProgressingRoomIndex;
			if (mCurrentlyProgressingRoomIndex >= mRooms.Length)
			{
				mCurrentlyProgressingRoomIndex = -1;
				PlayerPrefsRoomProgress.SetInt_OpenNextRoomLevelNotPossible ();
			}
			else
				PlayerPrefsRoomProgress.SetInt_OpenNextRoomLevel (mRoomOpenStepping.GetNextOpenRoomLevelIndex());
		}
	}

	/// <summary>
	/// Called from the slot game. It asserts nothing is pending, then queues the room just opened:
	/// the one before the progressing index, or the last room when every room is open. It returns
	/// to the lobby, and Update launches that room once the blocker delay ends.
	/// </summary>
	public void OnPlayJustOpenedRoom()
	{
		Utility.Must(mGoToSlotGameIndex < 0 && 
			mBlockingBannerDowntimer <= 0 && 
			mSceneSlotGame.IsLoadingSlotGame() == false &&
			mSelectedGameUIType == GameUIType.SlotGame, "No Info");


		if (mCurrentlyProgressingRoomIndex <= 0)
			mGoToSlotGameIndex = mRooms.Length - 1;
		else
			mGoToSlotGameIndex = mCurrentlyProgressingRoomIndex - 1;

		OnButton_ToLobby (false);
	}

	/// <summary>
	/// Sets the intent read by Update; when an interstitial can show, music stops first. Lobby
	/// input stays off until Update reaches its idle path.
	/// </summary>
	public void OnButton_ToLobby(bool playSound)
	{
		if(playSound)
			mSoundSystem.OnButtonClickSound ();

		mIntentGoToLobby = true;
		if (mAdMob.CanShowAds(false))
		{
			mSoundSystem.MusicStop();
			mAdMob.ShowInterstitial (false);
		}
		mInputFilter.Lobby_InputEnable (false);
		mAfterSplashBannerCtrl.UnRegisterRoomOpened ();
	}

	/// <summary>
	/// Input is disabled before validating, so an invalid index leaves it off until Update's idle
	/// path enables it again. An opened room loads with the slot UI and blocker; a locked room only
	/// shows its lock info.
	/// </summary>
	public void OnButton_ToSlot(int roomIndex)
	{
		mInputFilter.Lobby_InputEnable (false);
		if(roomIndex < 0 || roomIndex >= mRooms.Length)
		{
			Utility.DebugWarning ("LobbyController::OnButton_ToSlot skipping goto level: " + roomIndex);
			return;
		}

		if(mRooms[roomIndex].mIsOpenedRoom == true)
		{
			mRewardSystem.OnGoingToSlotGame ();

			foreach (var room in mRooms)
				room.ResetInfoTweenersAndLockVibration ();

			mSoundSystem.OnButtonClickSound ();
			ActivateUI(GameUIType.SlotGame, true);
			mSceneSlotGame.LoadSlotGame (roomIndex);
		}
		else
			mRooms [roomIndex].LaunchLockInfo ();
	}
}
