// Helper of the service stand-ins (ads, store, Google Play): a hidden GameObject that runs delayed callbacks in game time, and knows when a full-screen ad covers the game.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServiceTicker : MonoBehaviour
{
	class Job
	{
		public int mFrame;
		public float mTimeLeft;
		public Action mCall;
	}

	static ServiceTicker msThis;

	List<Job> mJobs = new List<Job>();
	int mAdsShowing;

	/// <summary>
	/// True while a full-screen ad or video shows: it covers the game, and no tap reaches it.
	/// </summary>
	public static bool IsAdShowing { get { return msThis != null && msThis.mAdsShowing > 0; } }

	/// <summary>
	/// Runs call after at least one frame and the given seconds of unscaled game time. The ticker is
	/// made again when it was dropped (Player.Reset), and pending calls go with the old one.
	/// </summary>
	public static void After(float seconds, Action call)
	{
		if(msThis == null)
		{
			GameObject go = new GameObject("ServiceTicker");
			DontDestroyOnLoad(go);
			msThis = go.AddComponent<ServiceTicker>();
		}
		msThis.mJobs.Add(new Job { mFrame = Time.frameCount, mTimeLeft = seconds, mCall = call });
	}

	/// <summary>
	/// Shows a full-screen ad: opened runs on the next frame, closed the given seconds later, and the
	/// ad covers the game until then.
	/// </summary>
	public static void ShowAd(float seconds, Action opened, Action closed)
	{
		After(0f, opened);
		ServiceTicker ticker = msThis;
		++ticker.mAdsShowing;
		After(seconds, () =>
		{
			--ticker.mAdsShowing;
			closed();
		});
	}

	/// <summary>
	/// The handlers of an event, less those whose object was destroyed: Player.Reset sends no
	/// OnDestroy, so handlers of a dropped scene would otherwise still be called, as if the app had
	/// not restarted.
	/// </summary>
	public static List<T> Live<T>(T handlers) where T : Delegate
	{
		List<T> live = new List<T>();
		if(handlers == null)
			return live;
		foreach(Delegate d in handlers.GetInvocationList())
		{
			UnityEngine.Object target = d.Target as UnityEngine.Object;
			if((object)target == null || target != null)
				live.Add((T)d);
		}
		return live;
	}

	public static bool IsOnline()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	void Update()
	{
		foreach(Job job in mJobs.ToArray())
		{
			if(job.mFrame == Time.frameCount)
				continue;
			job.mTimeLeft -= Time.unscaledDeltaTime;
			if(job.mTimeLeft > 0f)
				continue;
			mJobs.Remove(job);
			job.mCall();
		}
	}
}
