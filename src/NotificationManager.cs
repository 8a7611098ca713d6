/*
 * Schedules Android local notifications for the hourly bonus, the daily bonus, the daily task and
 * a list of return reminders. Each NotificationInfo holds one notification's text and delays, and
 * Awake fills in its icon and sound from shared inspector arrays. Start calls
 * ProcessNotifications, which calls CancelAllLocalNotifications and then rebuilds the
 * notifications from saved reward dates and task state. A debug flag replaces the real delays with
 * a few seconds.
 */
using UnityEngine;

using System;

[System.Serializable]
public class NotificationInfo
{
	/// <summary>
	/// Runtime-only values with private setters, assigned by AcceptCommonParams rather than in the
	/// inspector.
	/// </summary>
	public Texture2D mLargeIcon  { get; private set; }
	public Texture2D mSmallIcon  { get; private set; }
	public Texture2D mBigPicture { get; private set; }
	
	public AudioClip mNotifySound { get; private set; }

	[Space(5)]
	public string mTitle;
	public string mDesc;
	
	// used only for returning notifications 
	[Header("Used only for returning notifications")]
	public int mDelaySeconds;
	/// <summary>
	/// The three delays are summed in BuildReturnNotifications; for example, 2 hours and 30 minutes
	/// give 9000 seconds.
	/// </summary>
	public int mDelayMinutes;
	public int mDelayHours;

	// Common params
	public void AcceptCommonParams(Texture2D[] commonImages, AudioClip[] commonSounds)
	{
		// Clears the big picture, uses the first non-null texture for both icons and the last
		// non-null clip as the sound. If an array has no non-null entries, the earlier values
		// stay.
		mBigPicture = null;
		foreach (Texture2D texture in commonImages)
		{	
			if (texture == null)
				continue;
			mLargeIcon = texture;
			mSmallIcon = texture;
			break;
		}
		foreach (AudioClip clip in commonSounds)
			if (clip != null)
				mNotifySound = clip;
	}
}

public class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// When time limits are checked, delays under 2 seconds are dropped, including negative delays
    /// for rewards that are already available.
    /// </summary>
    private const int mcMinialDelayDonotShowNotification = 2;

    private static NotificationManager msThis;

	// if "checked" - user would be notified not in 1 or 24 hours, but in
	// 10 and 15 seconds accordingly 
	[Header("If \"checked\" - user would be notified not in 1 or 24 hours, but in 10 and 15 secs")]
	public bool mDebug_AllNotifications;
	
	[Header("Textures must be in simple format RGBA32, RGB24, \"Read\\Write\" enabled")]
	public Texture2D[] mCommonNotificationIcons;
	public AudioClip[] mCommonNotificationSounds;

	[Space(10)]
	public NotificationInfo mHourlyBonus_NotificationInfo;
	
	[Space(10)]
	public NotificationInfo mDailyBonus_NotificationInfo;

	[Space(10)]
	public NotificationInfo mDailyTask_NotificationInfo;

	// return notifications
	[Space(20)]
	public NotificationInfo[] mReturnNotifications;

	#region MonoBehaviour (OnDestroy, Awake)
	public static NotificationManager GetInstance()
	{
		if (msThis == null)
			msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<NotificationManager>();

		return msThis;
	}

	void OnDestroy()
	{
		Utility.OnDestroySingleton<NotificationManager>(this, ref msThis);
	}

	void Awake()
	{
		Utility.OnAwakeSingleton<NotificationManager>(this, ref msThis);

		// Fill in internal monobehaviour's params
		mHourlyBonus_NotificationInfo.AcceptCommonParams(mCommonNotificationIcons, mCommonNotificationSounds);
		mDailyBonus_NotificationInfo.AcceptCommonParams(mCommonNotificationIcons, mCommonNotificationSounds);
		mDailyTask_NotificationInfo.AcceptCommonParams(mCommonNotificationIcons, mCommonNotificationSounds);
		foreach (NotificationInfo notification in mReturnNotifications)
			notification.AcceptCommonParams(mCommonNotificationIcons, mCommonNotificationSounds);
	}
	
    void Start()
    {
        ProcessNotifications();
    }
	#endregion MonoBehaviour
	
	public void ProcessNotifications()
	{
		SA_Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();

        BuildBonusNotifications();
		BuildReturnNotifications();
		BuildDailyTaskNotifications();
	}

	private void BuildDailyTaskNotifications()
	{
		TasksController tasksController = TasksController.GetInstance();
		// Schedules a notification only when a daily task is ready and still incomplete.
		if (! tasksController.IsDailyTaskReady())
			return;

		if (! tasksController.HasIncompletedTask())
			return;

		DateTime rewardedDate = PlayerPrefsTasks.GetDailyTaks_EndDate();

		// Seconds from now until the saved task end date, plus the 0, 0, 1 offset.
		long notifyTime = Utility.GetTotalSeconds_FromCurrentDate_ToDateAndOffset(rewardedDate, 0, 0, 1);

		BuildAndPushNotification(mDailyTask_NotificationInfo, notifyTime, true);
	}
	
	// time OffsetSeconds is seconds to notification
	private void BuildAndPushNotification(NotificationInfo info, long timeOffsetSeconds, bool checkTimeLimits, string replaceDescription = null)
    {
		// Debug mode skips this limit, and return reminders pass false, so even a zero delay is
		// scheduled.
		if (checkTimeLimits && timeOffsetSeconds < mcMinialDelayDonotShowNotification 
            && !mDebug_AllNotifications)
            return;
			
		// Each notification gets a new id. The delay is narrowed to int seconds, and
		// replaceDescription, when given, takes the place of mDesc.
		AndroidNotificationBuilder builder = new AndroidNotificationBuilder(
			SA_IdFactory.NextId, 
			info.mTitle,
			replaceDescription == null ? info.mDesc : replaceDescription,
			(int) timeOffsetSeconds
		);

		if (info.mLargeIcon != null)
			builder.SetLargeIcon(info.mLargeIcon.name.ToLower());
		if (info.mSmallIcon != null)
			builder.SetIconName(info.mSmallIcon.name.ToLower());

		if (info.mNotifySound != null)
			builder.SetSoundName(info.mNotifySound.name.ToLower());

		// IMPORTANT-> NOTIFICATIONS::HERE is set like ALWAYS SHOW notifications != two params in one
		builder.ShowIfAppIsForeground(true);

        if (info.mBigPicture != null)
            builder.SetBigPicture(info.mBigPicture);

		SA_Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(builder);
    }
	
	private void BuildBonusNotifications()
	{
		string rewardedDate   = PlayerPrefsUtility.GetHourlyBonus_RewardedDate();
		// Seconds until the saved hourly reward date plus one hour, or 5 in debug. The description
		// is formatted with the hourly gold bonus, so mDesc may contain {0}.
		long   totalTimeLeft1 = mDebug_AllNotifications ? 5 : Utility.GetTotalSeconds_FromCurrentDate_ToDateAndOffset(rewardedDate, 1, 0, 0);
		BuildAndPushNotification(
            mHourlyBonus_NotificationInfo, 
            totalTimeLeft1, 
            true,
            String.Format(mHourlyBonus_NotificationInfo.mDesc, LevelSystem.GetInstance().GetGoldBonusPer_HourlyBonus())
        );

		rewardedDate      = PlayerPrefsUtility.GetDailyBonus_RewardedDate();
		// Same for the daily bonus with a 24-hour offset, or 10 seconds in debug.
		long totalTimeLeft2 = mDebug_AllNotifications ? 10 : Utility.GetTotalSeconds_FromCurrentDate_ToDateAndOffset(rewardedDate, 24, 0, 0);
		BuildAndPushNotification(
            mDailyBonus_NotificationInfo, 
            totalTimeLeft2, 
            true,
            String.Format(mDailyBonus_NotificationInfo.mDesc, LevelSystem.GetInstance().GetGoldBonusPer_DailyBonus())
        );
	}

	private void BuildReturnNotifications()
	{
		int num = 0;
		foreach (NotificationInfo info in mReturnNotifications)
		{
			int secs = info.mDelayHours * 3600 + info.mDelayMinutes * 60 + info.mDelaySeconds;
			if (mDebug_AllNotifications)
				secs = 15 + num * 5;
			BuildAndPushNotification(
                info, 
                secs, 
                false
            );
			num++;
		}
	}
}
