/*
 * Tests the loading scene's Google Play offer and the cloud save merge, driving the game through
 * the test host and through direct calls. Each test first sets Player.PrefsPath and writes prefs
 * with PlayerPrefsUtility, then starts the host on that file so the game reads those values. Sync
 * goes through the menu's sync flow and returns the host's output, which the tests search for
 * "[gps]" lines. Cloud decodes the stored save from the saved-games file, and Snapshot builds an
 * in-memory save so MergeWithSnapshot can be called with chosen gold, played time and opened room.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// J1 (the loading scene and its Google Play offer) and J23 (the cloud save and its merge). Each
/// test keeps its own folder: the saved games live beside the prefs file.
/// </summary>
public class LoadingAndCloudSaveTests
{
	static string NewFolder()
	{
		// The "N" format gives 32 hex digits without hyphens, so each call gets a fresh, empty
		// folder and no saved games from another test are found.
		string folder = Path.Combine(Path.GetTempPath(), "slot_cloud_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	static string Sync(GameHost host)
	{
		// Opens the menu, starts the sync, confirms it and gives it one second; the returned text
		// is everything the host printed, including the "[gps]" lines.
		return host.Do("tap MenuButton", "tap ButtonSyncGPS_MENU", "tap ButtonSynchGPS_OK", "wait 1");
	}

	[Fact]
	public void J1_NewPlayerGoesStraightThrough_PlayerWhoQualifiesIsOfferedGooglePlay()
	{
		// A new player with no prefs: the lobby is up 0.2 s after the start, so no offer banner
		// holds it.
		var host = TestHost.Start(Path.Combine(NewFolder(), "p.txt"));
		Assert.NotNull(host.Shown("LoadingScreen_Title"));
		host.Do("wait 0.2");
		Assert.True(host.ButtonShown("Room0"));
		host.EnterRoom();
		Assert.Null(host.Shown("LoadingScreen_Title"));

		// Rich enough to qualify: the banner comes after 2 s and the game waits for an answer.
		string prefs = Path.Combine(NewFolder(), "p.txt");
		// Set before SetLong_Gold, so the 2,000,000 gold is written into this test's prefs file,
		// which the next start then reads.
		Player.PrefsPath = prefs;
		PlayerPrefsUtility.SetLong_Gold(2000000);
		host = TestHost.Start(prefs);
		// The banner is still absent at 1.5 s and shown by 4.5 s, which brackets the 2 s delay.
		host.Do("wait 1.5");
		Assert.Null(host.Shown("GPSConnectBanner_Text"));
		host.Do("wait 3");
		Assert.NotNull(host.Shown("GPSConnectBanner_Text"));
		Assert.False(host.ButtonShown("Room0"));
		var manager = GooglePlayServicesManager.GetInstance();

		// The second tap reports the button as inactive, so the first tap disables it before the
		// connect and the upload run.
		string said = host.Do("tap GPSConnectBanner_ButtonOK", "tap GPSConnectBanner_ButtonOK", "wait 1");
		Assert.Contains("[gps] connect", said);
		Assert.Contains("tap GPSConnectBanner_ButtonOK: inactive", said);
		Assert.Contains("[gps] save ", said);
		Assert.True(host.ButtonShown("Room0"));
		Assert.Null(host.Shown("LoadingScreen_Title"));
		// The same manager object survives the move from loading to lobby, and it is the only one
		// in the scene.
		Assert.Same(manager, GooglePlayServicesManager.GetInstance());
		Assert.Single(UnityEngine.Object.FindObjectsOfType<GooglePlayServicesManager>());
	}

	[Fact]
	public void J1_Offline_NoOfferAndTheSyncMenuAsksToPlayOnline()
	{
		string prefs = Path.Combine(NewFolder(), "p.txt");
		Player.PrefsPath = prefs;
		PlayerPrefsUtility.SetBool_AllowUserUseGPS();
		// The player had already allowed Google Play, yet with the third argument true the lobby
		// is up at 0.2 s with no banner, and the sync menu offers no OK button.
		var host = TestHost.Start(prefs, 1, true);
		host.Do("wait 0.2");
		Assert.True(host.ButtonShown("Room0"));
		host.EnterRoom();
		host.Do("tap MenuButton", "tap ButtonSyncGPS_MENU", "wait 0.1");
		Assert.Equal("Restart the Game and play online to activate Google Play Services to save Game progress.", host.Shown("SynchStatus"));
		Assert.False(host.ButtonShown("ButtonSynchGPS_OK"));
	}

	/// <summary>
	/// Two players' prefs in one folder share the saved games: the second merges the first's
	/// progress into its own.
	/// </summary>
	[Fact]
	public void J23_SyncSavesAndAnotherDeviceMergesTheSave()
	{
		string folder = NewFolder();
		var host = TestHost.Start(Path.Combine(folder, "a.txt"));
		host.EnterRoom();
		host.Do("tap SpinButton", "wait 5");
		Assert.False(host.ButtonShown("GPSStatusIndicator"));
		// The first sync finds no saved games in the folder and uploads one.
		string said = Sync(host);
		Assert.Contains("[gps] list saved games: 0", said);
		Assert.Contains("[gps] save ", said);
		long goldA = PlayerPrefsUtility.GetLong_Gold();
		// The spin changed the gold from the 3000 start, so the merges below can be told apart
		// from a fresh player.
		Assert.NotEqual(3000, goldA);
		host.Do("tap GPSStatusIndicator", "wait 0.5");
		Assert.NotNull(host.Shown("HintGPS_Text"));
		host.Do("wait 3", "tap MenuButton", "tap ButtonSyncGPS_MENU", "wait 0.1");
		Assert.Equal("Game progress is Saved!", host.Shown("SynchStatus"));

		// The same device in a new session, signed in from the loading banner: its own upload is not added to it again.
		host = TestHost.Start(Path.Combine(folder, "a.txt"));
		// The same prefs file again: the load runs, but the gold stays goldA rather than having
		// the uploaded winnings added a second time.
		string again = host.Do("wait 3", "tap GPSConnectBanner_ButtonOK", "wait 3");
		Assert.Contains("[gps] load ", again);
		Assert.Equal(goldA, PlayerPrefsUtility.GetLong_Gold());

		// A second prefs file in the same folder starts as a new player at 3000 gold.
		host = TestHost.Start(Path.Combine(folder, "b.txt"));
		host.EnterRoom();
		Assert.Equal("3000", host.Shown("GoldBalanceText"));
		said = Sync(host);
		Assert.Contains("[gps] load ", said);
		// On b's first sync the merge adds b's own winnings to the cloud gold: goldA + (3000 −
		// 3000) = goldA.
		Assert.Equal(goldA, PlayerPrefsUtility.GetLong_Gold());
		host.Do("wait 2");
		// The on-screen balance counts up to the new gold, hence the two-second wait.
		Assert.Equal(goldA.ToString(), host.Shown("GoldBalanceText"));
		Assert.Contains("CurrentGold=\"" + goldA + "\"", Cloud(folder));
	}

	static string Cloud(string folder)
	{
		// Single also asserts the file holds exactly one saved game; its fifth tab-separated field
		// is the Base64 of the UTF-8 save XML.
		string line = File.ReadAllLines(Path.Combine(folder, GooglePlaySavedGamesManager.mcFileName)).Single();
		return Encoding.UTF8.GetString(Convert.FromBase64String(line.Split('\t')[4]));
	}

	static GP_Snapshot Snapshot(long gold, double playedTime, int maxOpenedRoom)
	{
		var doc = new SlotsGameSaveDocument();
		doc.mCurrentGold = gold;
		doc.mPlayedTime = playedTime;
		doc.mMaxOpenedLevelId = maxOpenedRoom;
		// Only gold, played time and the highest opened room are set; every other field keeps the
		// document's defaults.
		return new GP_Snapshot { bytes = Encoding.UTF8.GetBytes(doc.ToXMLString()) };
	}

	[Fact]
	public void Merge_AfterAnEarlierSync_TheNewerPlayedTimeWins_OpenedRoomsKept()
	{
		var host = TestHost.Start(Path.Combine(NewFolder(), "p.txt"));
		host.EnterRoom();
		// Marks this player as already merged once, so the merge compares played times instead of
		// adding winnings.
		PlayerPrefsUtility.OnGameEverMergedSnapshot_GooglePlayServices();
		PlayerPrefsUtility.SetFloat_ApplicationPlayedTotalTime(100.0);
		LobbyController.GetInstance().ForceOpenRooms(3);

		// The local 100 s is newer than the cloud's 50 s, so the local 3000 gold is kept.
		SlotsGameSave.MergeWithSnapshot(Snapshot(5, 50.0, 0));
		Assert.Equal(3000, PlayerPrefsUtility.GetLong_Gold());

		// A new session: the cloud copy is now the newer one.
		PlayerPrefsUtility.ResetMergedSnapshot_GooglePlayServices_ThisGameSession();
		SlotsGameSave.MergeWithSnapshot(Snapshot(77777, 1000.0, 1));
		Assert.Equal(77777, PlayerPrefsUtility.GetLong_Gold());
		Assert.Equal(1000.0, PlayerPrefsUtility.GetFloat_ApplicationPlayedTotalTime());
		// The cloud's room 1 does not close the locally opened rooms up to 3.
		Assert.Equal(3, PlayerPrefsRoomProgress.GetMaxOpenedLevelId());
	}

	[Fact]
	public void Merge_FirstSync_AddsTheGoldWonSince_NeverBelowZero_OpensTheCloudsRooms()
	{
		var host = TestHost.Start(Path.Combine(NewFolder(), "p.txt"));
		host.EnterRoom();
		PlayerPrefsUtility.SetLong_Gold(12000);
		SlotsGameSave.MergeWithSnapshot(Snapshot(30000, 10.0, 2));
		// 39000 is 30000 from the cloud plus the 9000 won above the 3000 a new player starts with.
		Assert.Equal(39000, PlayerPrefsUtility.GetLong_Gold());
		Assert.True(PlayerPrefsRoomProgress.IsOpenedRoom(2));

		host = TestHost.Start(Path.Combine(NewFolder(), "p.txt"));
		host.EnterRoom();
		PlayerPrefsUtility.SetLong_Gold(100);
		SlotsGameSave.MergeWithSnapshot(Snapshot(0, 10.0, 0));
		// 0 + (100 − 3000) is −2900, which is raised to 0.
		Assert.Equal(0, PlayerPrefsUtility.GetLong_Gold());

		// An unreadable cloud copy is not merged: the local gold stays.
		host = TestHost.Start(Path.Combine(NewFolder(), "p.txt"));
		host.EnterRoom();
		PlayerPrefsUtility.SetLong_Gold(12000);
		// The bytes do not form a save document, so the merge leaves the local prefs as they are.
		SlotsGameSave.MergeWithSnapshot(new GP_Snapshot { bytes = Encoding.UTF8.GetBytes("not a save") });
		Assert.Equal(12000, PlayerPrefsUtility.GetLong_Gold());
	}
}
