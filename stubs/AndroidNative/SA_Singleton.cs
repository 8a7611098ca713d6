// Stand-in for Stan's Assets Android Native common parts: SA_Singleton<T>, SA_IdFactory, AndroidMessage, AndroidNativeUtility, IOSNativeUtility (rate page).
using System;
using UnityEngine;

/// <summary>
/// Instance makes a GameObject with T on first use, and again after it was destroyed.
/// </summary>
public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T msInstance;

	public static T Instance
	{
		get
		{
			if(msInstance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				msInstance = go.AddComponent<T>();
			}
			return msInstance;
		}
	}

	protected static bool IsInstanceAlive()
	{
		return msInstance != null;
	}
}

public static class SA_IdFactory
{
	static int msLastId = 0;

	public static int NextId
	{
		get { return ++msLastId; }
	}
}

/// <summary>
/// A native message box: printed on one line, newlines folded, long texts cut.
/// </summary>
public class AndroidMessage
{
	public const int mcMaxLength = 160;

	public string title;
	public string message;

	public static AndroidMessage Create(string title, string message)
	{
		AndroidMessage msg = new AndroidMessage { title = title, message = message };
		string line = (title + ": " + message).Replace("\r", "").Replace("\n", " | ");
		if(line.Length > mcMaxLength)
			line = line.Substring(0, mcMaxLength) + "...";
		Console.WriteLine("[message] " + line);
		return msg;
	}
}

public class AndroidNativeUtility
{
	public static void OpenAppRatingPage(string appLink)
	{
		Console.WriteLine("[rate] open " + appLink);
	}
}

public class IOSNativeUtility
{
	public static void RedirectToAppStoreRatingPage()
	{
		Console.WriteLine("[rate] open the App Store rating page");
	}
}
