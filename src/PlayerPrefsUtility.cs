/*
 * Each named accessor pairs one fixed key with a generic helper, so a key must always be read and
 * written through the same storage type. A long key written as a string is invisible to
 * PlayerPrefs.GetInt, and the other way round. The Add*, Inc* and AddFloat* methods read, change
 * and write back in one call. The KillKey*, Clear* and Reset* methods delete the key, so the next
 * read falls back to its default. No method here calls PlayerPrefs.Save, so when writes reach disk
 * is left to Unity or to callers.
 */
using UnityEngine;
using System;
using System.Globalization;

/// <summary>
/// The player's saved progress, each value under its own PlayerPrefs key. PlayerPrefs keeps only
/// int, float and string: a long and a double are kept as invariant strings, a bool as 0/1, and a
/// date as a round-trip ("o") string. Get* of a missing key gives the default.
/// </summary>
public static class PlayerPrefsUtility
{
	/// <summary>
	/// The key strings are what saved data is stored under: renaming one orphans the old value,
	/// which then reads as the default.
	/// </summary>
	const string mcGoldKey = "Gold_KeyLongV_X1";
	const string mcLevelPlayingKey = "LevelPlaying_KeyIntV_X1";
	const string mcLevelCounterKey = "LevelCounter_KeyLongV_X1";
	const string mcLastAchievementCompareKey = "LastAchievementCompare_KeyLongV_X1";
	const string mcNextAchievementCompareKey = "NextAchievementCompare_KeyLongV_X1";
	const string mcSlotSpinSessionCountKey = "SlotSpinSessionCount_KeyIntV_X1";
	const string mcSlotSpinWorldCountKey = "SlotSpinWorldCount_KeyIntV_X1";
	const string mcApplicationPlayedTotalTimeKey = "ApplicationPlayedTotalTime_KeyDoubleV_X1";
	const string mcDailyBonusRewardedDateKey = "DailyBonus_RewardedDate_KeyDateV_X1";
	const string mcHourlyBonusRewardedDateKey = "HourlyBonus_RewardedDate_KeyDateV_X1";
	const string mcCurrDailyBonusProgressIndexKey = "CurrDailyBonusProgressIndex_KeyIntV_X1";
	const string mcCurrHourlyBonusProgressIndexKey = "CurrHourlyBonusProgressIndex_KeyIntV_X1";
	const string mcAllowUserUseGPSKey = "AllowUserUseGPS_KeyBoolV_X1";
	const string mcUserBoughtIAPKey = "UserBoughtIAP_KeyBoolV_X1";
	const string mcUserAccepetedGPSConnectionKey = "UserAccepetedGPSConnection_KeyBoolV_X1";
	const string mcGameFirstTimeLaunched_StartAdsUsedKey = "GameFirstTimeLaunched_StartAdsUsed_KeyBoolV_X1";
	const string mcGameEverMergedSnapshotKey = "GameEverMergedSnapshot_GPS_KeyBoolV_X1";
	const string mcMergedSnapshotThisGameSessionKey = "MergedSnapshot_GPS_ThisGameSession_KeyBoolV_X1";

	/// <summary>
	/// A new player's purse, the gold SceneSlotGame.mOriginalGoldCount counts from.
	/// </summary>
	const long mcStartGold = 3000;

	// ____________________________________________________________________________
	// Generic

	public static bool GetBool(string key, bool defaultValue)
	{
		// Any nonzero int reads as true, and a missing key gives the default mapped to 1 or 0, so
		// the default comes back unchanged.
		return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static long GetLong(string key, long defaultValue)
	{
		// HasKey is checked first so a missing key gives defaultValue. A stored text that is not
		// an invariant integer (for example "1,234", or a key holding an int, which GetString
		// reads as empty) also gives the default instead of throwing.
		long value;
		if (!PlayerPrefs.HasKey(key) ||
		    !long.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			return defaultValue;
		return value;
	}

	public static void SetLong(string key, long value)
	{
		// Invariant culture keeps group separators and local minus signs out of the text, so
		// GetLong parses it back on any device.
		PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}

	static double GetDouble(string key, double defaultValue)
	{
		double value;
		// Same fallback as GetLong: a missing key or text that is not an invariant float gives
		// defaultValue.
		if (!PlayerPrefs.HasKey(key) ||
		    !double.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			return defaultValue;
		return value;
	}

	static void SetDouble(string key, double value)
	{
		// "R" writes enough digits to parse back to the same double, e.g. 0.1 + 0.2 is stored as
		// 0.30000000000000004, not 0.3.
		PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
	}

	static void SetDate(string key, DateTime date)
	{
		// The "o" form keeps full tick precision and the DateTime kind, so Utility.TryParseDate,
		// parsing with RoundtripKind, gets back the same instant.
		PlayerPrefs.SetString(key, date.ToString("o", CultureInfo.InvariantCulture));
	}

	// ____________________________________________________________________________
	// Gold and levels

	public static long GetLong_Gold() { return GetLong(mcGoldKey, mcStartGold); }
	/// <summary>
	/// Once written, any value is kept, zero included; only a missing or unreadable key reads as
	/// mcStartGold.
	/// </summary>
	public static void SetLong_Gold(long gold) { SetLong(mcGoldKey, gold); }

	/// <summary>
	/// Raw read; LevelSystem keeps the value in range.
	/// </summary>
	public static int GetInt_LevelPlaying_UNSAFE() { return PlayerPrefs.GetInt(mcLevelPlayingKey, 1); }

	/// <summary>
	/// For use before LevelSystem exists: anything below level 1 reads as 1.
	/// </summary>
	public static int GetInt_LevelPlaying_SAFE() { return Math.Max(1, GetInt_LevelPlaying_UNSAFE()); }
	public static void SetInt_LevelPlaying(int level) { PlayerPrefs.SetInt(mcLevelPlayingKey, level); }
	/// <summary>
	/// After the delete both level readers give 1 again.
	/// </summary>
	public static void KillKey_LevelPlaying() { PlayerPrefs.DeleteKey(mcLevelPlayingKey); }

	public static long GetLong_LevelCounter() { return GetLong(mcLevelCounterKey, 0); }
	public static void SetLong_LevelCounter(long counter) { SetLong(mcLevelCounterKey, counter); }
	/// <summary>
	/// Read, add, write on the stored string; an add to a missing key starts from 0, e.g. Add(5)
	/// then Add(3) leaves 8.
	/// </summary>
	public static void AddLong_LevelCounter(long add) { SetLong_LevelCounter(GetLong_LevelCounter() + add); }
	public static void KillKey_LevelCounter() { PlayerPrefs.DeleteKey(mcLevelCounterKey); }

	/// <summary>
	/// Both compares take their default from the caller, so a missing key reads as whatever the
	/// caller passes in.
	/// </summary>
	public static long GetLong_LastAchievementCompare(long defaultValue) { return GetLong(mcLastAchievementCompareKey, defaultValue); }
	public static void SetLong_LastAchievementCompare(long value) { SetLong(mcLastAchievementCompareKey, value); }
	public static void KillKey_LastAchievementCompare() { PlayerPrefs.DeleteKey(mcLastAchievementCompareKey); }

	public static long GetLong_NextAchievementCompare(long defaultValue) { return GetLong(mcNextAchievementCompareKey, defaultValue); }
	public static void SetLong_NextAchievementCompare(long value) { SetLong(mcNextAchievementCompareKey, value); }
	public static void KillKey_NextAchievementCompare() { PlayerPrefs.DeleteKey(mcNextAchievementCompareKey); }

	// ____________________________________________________________________________
	// Spin counters and play time

	public static int GetInt_SlotSpinSessionCount() { return PlayerPrefs.GetInt(mcSlotSpinSessionCountKey, 0); }
	/// <summary>
	/// Read, add, write on an int key; a missing key counts from 0, and a sum past int.MaxValue
	/// wraps around, as unchecked C# int addition does.
	/// </summary>
	public static void AddInt_SlotSpinSessionCount(int add) { PlayerPrefs.SetInt(mcSlotSpinSessionCountKey, GetInt_SlotSpinSessionCount() + add); }
	public static void Clear_SlotSpinSessionCount() { PlayerPrefs.DeleteKey(mcSlotSpinSessionCountKey); }

	public static int GetInt_SlotSpinWorldCount() { return PlayerPrefs.GetInt(mcSlotSpinWorldCountKey, 0); }
	public static void AddInt_SlotSpinWorldCount(int add) { PlayerPrefs.SetInt(mcSlotSpinWorldCountKey, GetInt_SlotSpinWorldCount() + add); }
	public static void KillKey_SlotSpinWorldCount() { PlayerPrefs.DeleteKey(mcSlotSpinWorldCountKey); }

	/// <summary>
	/// Seconds played in total, kept as a double so per-frame additions are not lost.
	/// </summary>
	public static double GetFloat_ApplicationPlayedTotalTime() { return GetDouble(mcApplicationPlayedTotalTimeKey, 0.0); }
	public static void SetFloat_ApplicationPlayedTotalTime(double seconds) { SetDouble(mcApplicationPlayedTotalTimeKey, seconds); }
	/// <summary>
	/// Each call parses the stored string, widens the float delta to double, adds and formats it
	/// again, so one parse and one write happen per call.
	/// </summary>
	public static void AddFloat_ApplicationPlayedTotalTime(float deltaSeconds) { SetFloat_ApplicationPlayedTotalTime(GetFloat_ApplicationPlayedTotalTime() + deltaSeconds); }

	// ____________________________________________________________________________
	// Daily and hourly bonus

	/// <summary>
	/// Empty when the bonus was never collected or its key was killed.
	/// </summary>
	public static string GetDailyBonus_RewardedDate() { return PlayerPrefs.GetString(mcDailyBonusRewardedDateKey, string.Empty); }
	/// <summary>
	/// GetDailyBonus_RewardedDate hands this text back as is. Utility.IsDateOverflowedWithOffset
	/// parses it and treats the empty string left by a killed key as long past, which gives null.
	/// </summary>
	public static void SetDailyBonus_RewardedDate(DateTime date) { SetDate(mcDailyBonusRewardedDateKey, date); }
	public static void KillDailyBonus_RewardedDate() { PlayerPrefs.DeleteKey(mcDailyBonusRewardedDateKey); }

	public static string GetHourlyBonus_RewardedDate() { return PlayerPrefs.GetString(mcHourlyBonusRewardedDateKey, string.Empty); }
	public static void SetHourlyBonus_RewardedDate(DateTime date) { SetDate(mcHourlyBonusRewardedDateKey, date); }
	public static void KillHourlyBonus_RewardedDate() { PlayerPrefs.DeleteKey(mcHourlyBonusRewardedDateKey); }

	/// <summary>
	/// Get and Inc each take a default from the caller, and Inc wraps to the default it is given.
	/// Both calls need the same default, or a wrapped index starts where reads do not.
	/// </summary>
	public static int GetInt_CurrDailyBonusProgressIndex(int defaultValue) { return PlayerPrefs.GetInt(mcCurrDailyBonusProgressIndexKey, defaultValue); }
	public static void IncInt_CurrDailyBonusProgressIndex(int limit, int defaultValue) { IncIntWrapped(mcCurrDailyBonusProgressIndexKey, limit, defaultValue); }

	public static int GetInt_CurrHourlyBonusProgressIndex(int defaultValue) { return PlayerPrefs.GetInt(mcCurrHourlyBonusProgressIndexKey, defaultValue); }
	public static void IncInt_CurrHourlyBonusProgressIndex(int limit, int defaultValue) { IncIntWrapped(mcCurrHourlyBonusProgressIndexKey, limit, defaultValue); }

	/// <summary>
	/// Steps up to the limit; one step past it starts again from the default.
	/// </summary>
	static void IncIntWrapped(string key, int limit, int defaultValue)
	{
		// With limit 6 and default 0: a missing key reads 0 and is stored as 1, 5 becomes 6, and 6
		// wraps to 0. A stored value already above the limit also wraps to the default.
		int value = PlayerPrefs.GetInt(key, defaultValue);
		PlayerPrefs.SetInt(key, value >= limit ? defaultValue : value + 1);
	}

	// ____________________________________________________________________________
	// GPS, IAP, ads and snapshot flags

	public static bool GetBool_AllowUserUseGPS() { return GetBool(mcAllowUserUseGPSKey, false); }
	/// <summary>
	/// These flags are only ever set to true. The KillKey and Reset methods delete the key, which
	/// then reads back as false.
	/// </summary>
	public static void SetBool_AllowUserUseGPS() { SetBool(mcAllowUserUseGPSKey, true); }
	public static void KillKey_AllowUserUseGPS() { PlayerPrefs.DeleteKey(mcAllowUserUseGPSKey); }

	public static bool GetBool_UserBoughtIAP() { return GetBool(mcUserBoughtIAPKey, false); }
	public static void SetBool_UserBoughtIAP() { SetBool(mcUserBoughtIAPKey, true); }
	public static void KillKey_UserBoughtIAP() { PlayerPrefs.DeleteKey(mcUserBoughtIAPKey); }

	public static bool IsUserAccepetedGPSConnection() { return GetBool(mcUserAccepetedGPSConnectionKey, false); }
	public static void OnUserAccepetedGPSConnection() { SetBool(mcUserAccepetedGPSConnectionKey, true); }
	public static void ResetUserAccepetedGPSConnection() { PlayerPrefs.DeleteKey(mcUserAccepetedGPSConnectionKey); }

	public static bool IsGameFirstTimeLaunched_StartAdsUsed() { return GetBool(mcGameFirstTimeLaunched_StartAdsUsedKey, false); }
	/// <summary>
	/// Nothing here deletes this key, so once set it stays true for as long as this PlayerPrefs
	/// store is kept.
	/// </summary>
	public static void OnGameFirstTimeLaunched_StartAdsUsed() { SetBool(mcGameFirstTimeLaunched_StartAdsUsedKey, true); }

	public static bool IsGameEverMergedSnapshot_GooglePlayServices() { return GetBool(mcGameEverMergedSnapshotKey, false); }
	/// <summary>
	/// Like the start-ads flag, this has no reset here and stays true once set.
	/// </summary>
	public static void OnGameEverMergedSnapshot_GooglePlayServices() { SetBool(mcGameEverMergedSnapshotKey, true); }

	/// <summary>
	/// Cleared by GooglePlayServicesManager on every launch, so it only speaks for this run.
	/// </summary>
	public static bool IsMergedSnapshot_GooglePlayServices_ThisGameSession() { return GetBool(mcMergedSnapshotThisGameSessionKey, false); }
	public static void OnMergedSnapshot_GooglePlayServices_ThisGameSession() { SetBool(mcMergedSnapshotThisGameSessionKey, true); }
	/// <summary>
	/// Deleting the key makes the flag read false again until
	/// OnMergedSnapshot_GooglePlayServices_ThisGameSession sets it.
	/// </summary>
	public static void ResetMergedSnapshot_GooglePlayServices_ThisGameSession() { PlayerPrefs.DeleteKey(mcMergedSnapshotThisGameSessionKey); }
}
