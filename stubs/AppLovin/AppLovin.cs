// Stand-in for the legacy AppLovin plug-in: a rewarded interstitial loads when online; its events reach the listener GameObject's onAppLovinEventReceived(string).
using System;
using System.Reflection;
using UnityEngine;

public class AppLovin
{
	public const float mcShowSeconds = 3f;

	static string msListenerName;
	static bool msIsRewardedReady;

	public static void SetUnityAdListener(string gameObjectToNotify)
	{
		msListenerName = gameObjectToNotify;
	}

	/// <summary>
	/// The key is ignored here, while the real plug-in needs it before any ad can load.
	/// </summary>
	public static void SetSdkKey(string sdkKey)
	{
	}

	public static void InitializeSdk()
	{
		Console.WriteLine("[ads] applovin init");
	}

	/// <summary>
	/// Does nothing here, where the real plug-in starts loading a plain interstitial.
	/// </summary>
	public static void PreloadInterstitial()
	{
	}

	public static void LoadRewardedInterstitial()
	{
		if(!ServiceTicker.IsOnline())
		{
			Console.WriteLine("[ads] applovin rewarded load: offline");
			return;
		}
		Console.WriteLine("[ads] applovin rewarded load");
		ServiceTicker.After(0f, () =>
		{
			msIsRewardedReady = true;
			Send("LOADEDREWARDED");
		});
	}

	public static bool IsIncentInterstitialReady()
	{
		return msIsRewardedReady && ServiceTicker.IsOnline();
	}

	public static void ShowRewardedInterstitial()
	{
		if(!IsIncentInterstitialReady())
		{
			Console.WriteLine("[ads] applovin rewarded not ready");
			return;
		}
		msIsRewardedReady = false;
		Console.WriteLine("[ads] applovin rewarded shown");
		ServiceTicker.ShowAd(mcShowSeconds, () => Send("DISPLAYEDREWARDED"), () =>
		{
			Console.WriteLine("[ads] applovin rewarded watched");
			Send("REWARDAPPROVEDINFO");
			Send("HIDDENREWARDED");
		});
	}

	/// <summary>
	/// As UnitySendMessage does: calls onAppLovinEventReceived(string) on each component of the
	/// active GameObject named as the listener.
	/// </summary>
	static void Send(string ev)
	{
		if(msListenerName == null)
			return;
		foreach(GameObject go in Player.AllGameObjects())
		{
			if(go == null || go.name != msListenerName || !go.activeInHierarchy)
				continue;
			foreach(Component c in go.mComponents.ToArray())
			{
				for(Type type = c.GetType(); type != null; type = type.BaseType)
				{
					MethodInfo method = type.GetMethod("onAppLovinEventReceived", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, new Type[] { typeof(string) }, null);
					if(method != null)
					{
						method.Invoke(c, new object[] { ev });
						break;
					}
				}
			}
			return;
		}
	}
}
