// Stand-in for Stan's Assets Android Native local notifications (AndroidNotificationManager, AndroidNotificationBuilder): prints what is scheduled or cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationBuilder
{
	public int Id;
	public string Title;
	public string Message;
	/// <summary>
	/// Seconds from now.
	/// </summary>
	public int Time;
	public string IconName;
	public string LargeIcon;
	public string SoundName;
	public Texture2D BigPicture;
	public bool IsShownIfAppIsForeground;

	public AndroidNotificationBuilder(int id, string title, string message, int time)
	{
		Id = id;
		Title = title;
		Message = message;
		Time = time;
	}

	public void SetIconName(string icon) { IconName = icon; }

	public void SetLargeIcon(string icon) { LargeIcon = icon; }

	public void SetSoundName(string sound) { SoundName = sound; }

	public void SetBigPicture(Texture2D picture) { BigPicture = picture; }

	public void ShowIfAppIsForeground(bool value) { IsShownIfAppIsForeground = value; }
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	/// <summary>
	/// What is scheduled now.
	/// </summary>
	public List<AndroidNotificationBuilder> Scheduled = new List<AndroidNotificationBuilder>();

	public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
	{
		// The builder is only kept and printed, and no notification ever appears, unlike the real
		// manager, which posts a system notification after Time seconds.
		Scheduled.Add(builder);
		Console.WriteLine("[notify] in " + builder.Time + " s: " + builder.Title + ": " + builder.Message);
		return builder.Id;
	}

	public void CancelAllLocalNotifications()
	{
		Scheduled.Clear();
		Console.WriteLine("[notify] cancel all");
	}
}
