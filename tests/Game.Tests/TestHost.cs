using System;
using System.IO;
using System.Text;
using Host;
using Xunit;

// The game's state lives in the engine stand-in's statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does (its scene building and command runner) and runs its commands.
/// </summary>
public static class TestHost
{
	public static string NewPrefsPath()
	{
		return Path.Combine(Path.GetTempPath(), "slot_test_" + Guid.NewGuid().ToString("N") + ".txt");
	}

	public static GameHost Start(string prefsPath = null, int seed = 1, bool offline = false)
	{
		GameHost host = new GameHost(prefsPath ?? NewPrefsPath(), seed, offline);
		host.Start();
		return host;
	}

	/// <summary>
	/// Runs the commands in order and returns all they printed.
	/// </summary>
	public static string Do(this GameHost host, params string[] commands)
	{
		StringBuilder output = new StringBuilder();
		foreach (string command in commands)
			output.Append(host.Run(command));
		return output.ToString();
	}

	/// <summary>
	/// Past the first launch's start ad, into the first room, with the machine loaded.
	/// </summary>
	public static string EnterRoom(this GameHost host, int room = 0)
	{
		return host.Do("wait 6", "tap Room" + room, "wait 3");
	}

	/// <summary>
	/// The value of one `Name: text` line of the screen, or null when it isn't shown.
	/// </summary>
	public static string Shown(this GameHost host, string name)
	{
		foreach (string line in host.Run("screen").Split('\n'))
			if (line.StartsWith(name + ": "))
				return line.Substring(name.Length + 2).TrimEnd();
		return null;
	}

	public static bool ButtonShown(this GameHost host, string name)
	{
		return host.Run("screen").Contains("[" + name + "]");
	}
}
