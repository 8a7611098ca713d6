/*
 * Persists which lobby rooms are unlocked and the level at which the next room opens, as
 * PlayerPrefs keys.
 */
using UnityEngine;

public static class PlayerPrefsRoomProgress
{
	const string mcTotalOpenNextRoomLevelId = "OpenNextRoomLvlId_KeyIntV_X1";
	const string mcOpenedRoomPrefix = "OpenedRoomPrefix_KeyIntV_X1";

	static string GetRoomOpenKey(int index)
	{
		// Each room has its own key, the prefix followed by the index; the loops below cover
		// indices 0 to 99.
		return mcOpenedRoomPrefix + index;	
	}

	public static void OpenRoom(int index)
	{
		PlayerPrefsUtility.SetBool (GetRoomOpenKey (index), true);
	}

	public static bool IsOpenedRoom(int index)
	{
		return PlayerPrefsUtility.GetBool (GetRoomOpenKey (index), false);
	}

	public static int GetMaxOpenedLevelId()
	{
		// Returns the index before the first locked room, so rooms 0, 1 and 2 open with room 3
		// locked gives 2.
		for (int i = 0; i < 100; i++) {
			if (!IsOpenedRoom (i))
				return (i - 1);
		}
		return 0;
	}

	public static void ResetCurrentRoomProgress()
	{
		PlayerPrefs.DeleteKey (mcTotalOpenNextRoomLevelId);
	}

	public static void ResetOpenedRooms()
	{
		for (int i = 0; i < 100; i++) {
			PlayerPrefs.DeleteKey (GetRoomOpenKey (i));
		}
	}

	public static bool IsShouldOpenNewRoomNow ()
	{
		var vOpenNextRoomLevel = GetInt_OpenNextRoomLevel ();
		// A stored level of 0 or below, such as the default -1, means no room is waiting to open.
		if (vOpenNextRoomLevel > 0 && PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE() >= vOpenNextRoomLevel )
			return true;
		return false;
	}

	public static bool Is_OpenNextRoomLevelNotPossible ()
	{
		return GetInt_OpenNextRoomLevel () <= 0;
	}

	public static void SetInt_OpenNextRoomLevelNotPossible ()
	{
		PlayerPrefs.SetInt (mcTotalOpenNextRoomLevelId, -1);
	}

	public static void SetInt_OpenNextRoomLevel (int  levelIndex)
	{
		PlayerPrefs.SetInt (mcTotalOpenNextRoomLevelId, levelIndex);
	}

	public static int GetInt_OpenNextRoomLevel ()
	{
		return PlayerPrefs.GetInt (mcTotalOpenNextRoomLevelId, -1);
	}
}
