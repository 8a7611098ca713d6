// Stand-in for Stan's Assets Android Native Google Play Games: sign-in (GooglePlayConnection) and saved games (GooglePlaySavedGamesManager) kept in savedgames.txt beside the PlayerPrefs file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public enum GPConnectionState
{
	STATE_UNCONFIGURED,
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnectionResult
{
	public string code;

	public GooglePlayConnectionResult(bool success)
	{
		IsSuccess = success;
		code = success ? "connected" : "no network";
	}

	public bool IsSuccess { get; private set; }
}

public class GooglePlayResult
{
	bool mSucceeded;
	string mMessage;

	public GooglePlayResult(bool succeeded, string message)
	{
		mSucceeded = succeeded;
		mMessage = message;
	}

	public string Response { get { return mSucceeded ? "succeeded" : "failed"; } }
	public string message { get { return mMessage; } }
	public bool IsSucceeded { get { return mSucceeded; } }
	public bool IsFailed { get { return !IsSucceeded; } }
}

/// <summary>
/// Connect signs in a frame later when online and fails when offline. The sign-in goes with the
/// singleton's object (Player.Reset drops it).
/// </summary>
public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public static event Action ActionPlayerDisconnected;

	static GPConnectionState msState = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state
	{
		get { return IsInstanceAlive() ? msState : GPConnectionState.STATE_DISCONNECTED; }
	}

	public static bool CheckState()
	{
		return state == GPConnectionState.STATE_CONNECTED;
	}

	void Awake()
	{
		msState = GPConnectionState.STATE_DISCONNECTED;
	}

	public void Connect()
	{
		// Being online is all that success needs here, while real sign-in also depends on a Google
		// account and Google Play Games services on the device.
		bool online = ServiceTicker.IsOnline();
		Console.WriteLine("[gps] connect" + (online ? "" : " failed: offline"));
		if(msState != GPConnectionState.STATE_CONNECTED)
			msState = online ? GPConnectionState.STATE_CONNECTING : GPConnectionState.STATE_DISCONNECTED;
		ServiceTicker.After(0f, () =>
		{
			if(msState == GPConnectionState.STATE_CONNECTING)
				msState = GPConnectionState.STATE_CONNECTED;
			bool connected = msState == GPConnectionState.STATE_CONNECTED;
			GooglePlayConnectionResult result = new GooglePlayConnectionResult(
				connected);
			foreach(var h in ServiceTicker.Live(ActionConnectionResultReceived))
				h(result);
		});
	}

	/// <summary>
	/// Does nothing, and prints nothing, when not connected or connecting.
	/// </summary>
	public void Disconnect()
	{
		if(msState != GPConnectionState.STATE_CONNECTED && msState != GPConnectionState.STATE_CONNECTING)
			return;
		msState = GPConnectionState.STATE_DISCONNECTED;
		Console.WriteLine("[gps] disconnect");
		foreach(var h in ServiceTicker.Live(ActionPlayerDisconnected))
			h();
	}
}

public class GP_SnapshotMeta
{
	public string Title;
	public string Description;
	public long LastModifiedTimestamp;
	public long TotalPlayedTime;
}

public class GP_Snapshot
{
	public GP_SnapshotMeta meta = new GP_SnapshotMeta();
	public byte[] bytes = new byte[0];

	public string stringData { get { return Encoding.UTF8.GetString(bytes); } }
}

public class GP_SpanshotLoadResult : GooglePlayResult
{
	GP_Snapshot mSnapshot;

	public GP_SpanshotLoadResult(bool succeeded, string message, GP_Snapshot snapshot = null) : base(succeeded, message)
	{
		mSnapshot = snapshot;
	}

	public GP_Snapshot Snapshot { get { return mSnapshot; } }
}

/// <summary>
/// Never made here (one device, one file); kept for the game's handler.
/// </summary>
public class GP_SnapshotConflict
{
	GP_Snapshot mSnapshot;
	GP_Snapshot mConflictingSnapshot;

	public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
	{
		mSnapshot = snapshot;
		mConflictingSnapshot = conflictingSnapshot;
	}

	public GP_Snapshot Snapshot { get { return mSnapshot; } }
	public GP_Snapshot ConflictingSnapshot { get { return mConflictingSnapshot; } }

	public void Resolve(GP_Snapshot snapshot)
	{
		// Only prints, and the choice is stored nowhere, while the real resolve commits the chosen
		// snapshot as the saved game.
		Console.WriteLine("[gps] conflict resolved: " + snapshot.meta.Title);
	}
}

/// <summary>
/// Saved games live in savedgames.txt, in the folder of Player.PrefsPath, one a line:
/// title, description, played time (ms), last modified (ms), base64 data; tab separated.
/// Every call answers a frame later; while not connected it fails.
/// </summary>
public class GooglePlaySavedGamesManager : SA_Singleton<GooglePlaySavedGamesManager>
{
	public const string mcFileName = "savedgames.txt";

	public static event Action<GooglePlayResult> ActionAvailableGameSavesLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action<GP_SnapshotConflict> ActionConflict;

	List<GP_SnapshotMeta> mAvailableGameSaves = new List<GP_SnapshotMeta>();

	public List<GP_SnapshotMeta> AvailableGameSaves { get { return mAvailableGameSaves; } }

	public static string GetFilePath()
	{
		// Saved games stay in a local file and never leave the device, unlike Google Play saved
		// games, which are kept in the player's cloud account.
		string folder = Path.GetDirectoryName(Path.GetFullPath(Player.PrefsPath));
		return Path.Combine(folder, mcFileName);
	}

	public void LoadAvailableSavedGames()
	{
		bool connected = GooglePlayConnection.CheckState();
		List<GP_Snapshot> all = connected ? ReadAll() : null;
		Console.WriteLine("[gps] list saved games: " + (connected ? all.Count.ToString() : "failed, not connected"));
		ServiceTicker.After(0f, () =>
		{
			GooglePlayResult result;
			if(connected)
			{
				mAvailableGameSaves.Clear();
				foreach(GP_Snapshot s in all)
					mAvailableGameSaves.Add(s.meta);
				result = new GooglePlayResult(true, "OK");
			}
			else
				result = new GooglePlayResult(false, "not connected");
			foreach(var h in ServiceTicker.Live(ActionAvailableGameSavesLoaded))
				h(result);
		});
	}

	public void LoadSpanshotByName(string name)
	{
		GP_SpanshotLoadResult result;
		if(!GooglePlayConnection.CheckState())
			result = new GP_SpanshotLoadResult(false, "not connected");
		else
		{
			GP_Snapshot found = Find(ReadAll(), name);
			result = found != null ? new GP_SpanshotLoadResult(true, "OK", found)
			                       : new GP_SpanshotLoadResult(false, "not found");
		}
		Console.WriteLine("[gps] load " + name + (result.IsSucceeded ? "" : " failed: " + result.message));
		ServiceTicker.After(0f, () =>
		{
			foreach(var h in ServiceTicker.Live(ActionGameSaveLoaded))
				h(result);
		});
	}

	/// <summary>
	/// Creates the saved game, or replaces the one with this name.
	/// </summary>
	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long PlayedTime)
	{
		GP_SpanshotLoadResult result;
		if(!GooglePlayConnection.CheckState())
			result = new GP_SpanshotLoadResult(false, "not connected");
		else
		{
			List<GP_Snapshot> all = ReadAll();
			GP_Snapshot snapshot = Find(all, name);
			if(snapshot == null)
			{
				snapshot = new GP_Snapshot();
				all.Add(snapshot);
			}
			// coverImage is ignored and no image is stored, though Google Play saved games keep a
			// cover image with each save.
			snapshot.meta.Title = name;
			snapshot.meta.Description = description ?? "";
			snapshot.meta.TotalPlayedTime = PlayedTime;
			snapshot.meta.LastModifiedTimestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			snapshot.bytes = Encoding.UTF8.GetBytes(spanshotData ?? "");
			WriteAll(all);
			result = new GP_SpanshotLoadResult(true, "OK", snapshot);
		}
		Console.WriteLine("[gps] save " + name + (result.IsSucceeded ? "" : " failed: " + result.message));
		ServiceTicker.After(0f, () =>
		{
			foreach(var h in ServiceTicker.Live(ActionGameSaveResult))
				h(result);
		});
	}

	static GP_Snapshot Find(List<GP_Snapshot> all, string name)
	{
		foreach(GP_Snapshot s in all)
			if(s.meta.Title == name)
				return s;
		return null;
	}

	static List<GP_Snapshot> ReadAll()
	{
		List<GP_Snapshot> all = new List<GP_Snapshot>();
		string path = GetFilePath();
		if(!File.Exists(path))
			return all;
		foreach(string line in File.ReadAllLines(path))
		{
			string[] parts = line.Split('\t');
			if(parts.Length < 5)
				continue;
			GP_Snapshot s = new GP_Snapshot();
			s.meta.Title = parts[0];
			s.meta.Description = parts[1];
			long.TryParse(parts[2], out s.meta.TotalPlayedTime);
			long.TryParse(parts[3], out s.meta.LastModifiedTimestamp);
			try { s.bytes = Convert.FromBase64String(parts[4]); }
			catch(FormatException) { continue; }
			all.Add(s);
		}
		return all;
	}

	static void WriteAll(List<GP_Snapshot> all)
	{
		List<string> lines = new List<string>();
		foreach(GP_Snapshot s in all)
			lines.Add(Clean(s.meta.Title) + "\t" + Clean(s.meta.Description) + "\t" + s.meta.TotalPlayedTime + "\t"
			          + s.meta.LastModifiedTimestamp + "\t" + Convert.ToBase64String(s.bytes));
		File.WriteAllLines(GetFilePath(), lines);
	}

	static string Clean(string text)
	{
		return text.Replace('\t', ' ').Replace('\n', ' ').Replace('\r', ' ');
	}
}
