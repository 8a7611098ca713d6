// Stand-in for the legacy AdColony plug-in: zones get a video when online; a shown video starts, then finishes 3 s later as watched.
using System;
using System.Collections.Generic;

public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool ad_was_shown);

	public const float mcShowSeconds = 3f;

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;

	static HashSet<string> msReadyZones = new HashSet<string>();

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
		Console.WriteLine("[ads] adcolony configure " + zone_ids.Length + " zone(s)");
		foreach(string zone in zone_ids)
			LoadZone(zone);
	}

	static void LoadZone(string zone_id)
	{
		if(ServiceTicker.IsOnline())
			ServiceTicker.After(0f, () => msReadyZones.Add(zone_id));
	}

	public static bool IsVideoAvailable(string zone_id)
	{
		return ServiceTicker.IsOnline() && msReadyZones.Contains(zone_id);
	}

	public static bool ShowVideoAd(string zone_id)
	{
		if(!IsVideoAvailable(zone_id))
		{
			Console.WriteLine("[ads] adcolony video not ready");
			return false;
		}
		msReadyZones.Remove(zone_id);
		Console.WriteLine("[ads] adcolony video shown");
		// In this stub every shown video reports ad_was_shown as true after mcShowSeconds and then
		// reloads its zone. The real plug-in plays a served ad and can pass false, as its
		// delegate's bool allows.
		ServiceTicker.ShowAd(mcShowSeconds, () =>
		{
			foreach(var h in ServiceTicker.Live(OnVideoStarted))
				h();
		}, () =>
		{
			Console.WriteLine("[ads] adcolony video watched");
			foreach(var h in ServiceTicker.Live(OnVideoFinished))
				h(true);
			LoadZone(zone_id);
		});
		return true;
	}
}
