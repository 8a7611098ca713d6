// Stand-in for Stan's Assets Google Analytics: records each hit in a static list and prints it.
using System;
using System.Collections.Generic;

public static class GoogleAnalytics
{
	static GoogleAnalyticsClient msClient = new GoogleAnalyticsClient();

	/// <summary>
	/// Every hit sent, one line each.
	/// </summary>
	public static List<string> Sent = new List<string>();

	public static GoogleAnalyticsClient Client { get { return msClient; } }

	public static void StartTracking()
	{
		Record("start tracking");
	}

	internal static void Record(string hit)
	{
		Sent.Add(hit);
		Console.WriteLine("[analytics] " + hit);
	}
}

public class GoogleAnalyticsClient
{
	public void SendEventHit(string category, string action, string label, int value, bool interactionHit)
	{
		GoogleAnalytics.Record("event " + category + " / " + action + " / " + label + " / " + value);
	}
}
