/*
 * Drives one lobby room tile: LobbyController calls StartBy_LobbyController to read its unlocked
 * state and wire its button, then UpdateBy_LobbyController each frame to open the room when the
 * stored level allows and to stop the lock shake. Tapping a locked room plays an info text and
 * lock shake; opening persists the flag through PlayerPrefsRoomProgress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

[Serializable]
public class Room : MonoBehaviour
{
	const string mcLockInfoTextSuffix = " Level";

	public GameObject mLockTextRootGO;
	public Text mLockText;
	public GameObject mLockGORoot;
	public Image mRoomMainImage;
	public int mRoomIndex;

	LobbyController mLobbyCtrl;
	Button mThisButton;
	UnityUI_Tweener[] mLockInfoTweeners;
	UnityUI_Tweener[] mLockVibrationTweeners;
	float mLockVibrationDownTimer;

	public bool mIsOpenedRoom {get; private set;}
	public Sprite mRoomMainSprite {get; private set;}

	class IndexSorter : IComparer<Room>
	{
		public int  Compare(Room r1, Room r2)
		{
			return r1.mRoomIndex - r2.mRoomIndex;
		}
	}

	public static Room[] GetSortedRoomsFromRoot (GameObject root)
	{
		// Only active child rooms are returned, sorted so array position follows mRoomIndex.
		var vRes = root.GetComponentsInChildren<Room> (false);
		Array.Sort (vRes, new IndexSorter());
		return vRes;
	}

	public void OnRoomOpenedReseted()
	{
		StartBy_LobbyController ();
	}

	void ResetLockVibrateTweeners()
	{
		foreach (var vTweener in mLockVibrationTweeners) {
			vTweener.ResetToOriginStateAndStop ();
		}
		mLockGORoot.transform.localRotation = Quaternion.identity;
		mLockVibrationDownTimer = 0;
	}

	void ResetInfoTweeners()
	{
		foreach (var vTweener in mLockInfoTweeners) {
			vTweener.StartPlayForward ();
			// Starting and then resetting leaves each tweener at its origin, stopped, and set to
			// play once.
			vTweener.ResetToOriginStateAndStop ();
			vTweener.mTimingType = UnityUI_Tweener.TimingType.Once;
		}
	}

	public void OnButton_GoToThisRoom() 
	{
		LobbyController.GetInstance ().OnButton_ToSlot (mRoomIndex);
	}

	public void StartBy_LobbyController()
	{		
		mLobbyCtrl = LobbyController.GetInstance ();

		mRoomMainSprite = mRoomMainImage.sprite;
		mLockInfoTweeners = mLockTextRootGO.GetComponentsInChildren<UnityUI_Tweener> ();
		mLockVibrationTweeners = mLockGORoot.GetComponentsInChildren<UnityUI_Tweener> ();

		var rButtons = GetComponentsInChildren<Button> ();
		// The room must hold exactly one Button; clearing its listeners first keeps repeated
		// starts from adding duplicates.
		Utility.Must (rButtons.Length == 1, "No Info");
		mThisButton = rButtons [0];
		mThisButton.onClick.RemoveAllListeners ();
		mThisButton.onClick.AddListener (OnButton_GoToThisRoom);

		ResetInfoTweenersAndLockVibration ();

		// Room 0 is always unlocked, and its flag is written so GetMaxOpenedLevelId sees at least
		// room 0.
		if (mRoomIndex == 0) {
			mIsOpenedRoom = true;
			PlayerPrefsRoomProgress.OpenRoom (0);
		}
		else {
			mIsOpenedRoom = PlayerPrefsRoomProgress.IsOpenedRoom(mRoomIndex);
		}
		mLockGORoot.SetActive (!mIsOpenedRoom);
	}

	//*** Info text tweening
	public void LaunchLockInfo()
	{
		if (mIsOpenedRoom)
			return;
		
		foreach (var vTweener in mLockInfoTweeners) {
			if (vTweener.IsPlaying ())
				return;
		}

		mLockText.text = (mLobbyCtrl.GetRoomOpenLevel (mRoomIndex) + mcLockInfoTextSuffix);

		foreach (var vTweener in mLockInfoTweeners) {
			vTweener.StartPlayForward ();
		}

		ResetLockVibrateTweeners ();
		foreach (var vTweener in mLockVibrationTweeners) {
			vTweener.StartPlayForward ();
		}

		// The shake lasts the time set on RewardSystem; UpdateBy_LobbyController resets it when
		// this timer runs out.
		mLockVibrationDownTimer = RewardSystem.GetInstance ().mRoomLockVibrationTime;
	}

	public void ResetInfoTweenersAndLockVibration()
	{
		ResetInfoTweeners();
		ResetLockVibrateTweeners ();
	}

	public void ForceOpenRoom()
	{
		mIsOpenedRoom = true;
		PlayerPrefsRoomProgress.OpenRoom (mRoomIndex);
		// Clearing the next-room level stops IsShouldOpenNewRoomNow from opening another room
		// until a new level is set.
		PlayerPrefsRoomProgress.ResetCurrentRoomProgress ();
		mLockGORoot.SetActive (false);
		mLobbyCtrl.OnOpenedRoom (mRoomIndex);
		ResetInfoTweenersAndLockVibration ();
	}

	public void UpdateBy_LobbyController(int selectedProgressRoom)
	{
		// Only the selected locked room can open, and only once the stored level reaches the
		// next-room level.
		if (selectedProgressRoom == mRoomIndex && !mIsOpenedRoom) {
			if (PlayerPrefsRoomProgress.IsShouldOpenNewRoomNow ()) {
				ForceOpenRoom ();
				return;
			}
		}

		// The reset fires only on the frame the timer crosses from positive to negative, not on
		// every later frame.
		var vDown = mLockVibrationDownTimer;
		mLockVibrationDownTimer -= Time.deltaTime;
		// checking if time is out
		if (vDown > 0 && mLockVibrationDownTimer < 0) {
			ResetLockVibrateTweeners();
		}
	}
}
