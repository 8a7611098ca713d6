// Stand-in for the Tapjoy SDK (TapjoyUnity.Tapjoy, TJPlacement): connects and fills placements when online; a watched placement adds currency to a balance kept here.
using System;
using System.Collections.Generic;

namespace TapjoyUnity
{
	public sealed class Tapjoy
	{
		public delegate void OnConnectSuccessHandler();
		public delegate void OnConnectFailureHandler();
		public delegate void OnGetCurrencyBalanceResponseHandler(string currencyName, int balance);
		public delegate void OnGetCurrencyBalanceResponseFailureHandler(string error);
		public delegate void OnSpendCurrencyResponseHandler(string currencyName, int balance);
		public delegate void OnSpendCurrencyResponseFailureHandler(string error);

		public const string mcCurrencyName = "coins";

		/// <summary>
		/// The player's currency on the (simulated) Tapjoy server.
		/// </summary>
		public static int msBalance = 0;

		public static event OnConnectSuccessHandler OnConnectSuccess;
		public static event OnConnectFailureHandler OnConnectFailure;
		public static event OnGetCurrencyBalanceResponseHandler OnGetCurrencyBalanceResponse;
		public static event OnGetCurrencyBalanceResponseFailureHandler OnGetCurrencyBalanceResponseFailure;
		public static event OnSpendCurrencyResponseHandler OnSpendCurrencyResponse;
		public static event OnSpendCurrencyResponseFailureHandler OnSpendCurrencyResponseFailure;

		public static void Connect()
		{
			bool online = ServiceTicker.IsOnline();
			Console.WriteLine("[ads] tapjoy connect" + (online ? "" : ": offline"));
			ServiceTicker.After(0f, () =>
			{
				if(online)
				{
					foreach(var h in ServiceTicker.Live(OnConnectSuccess))
						h();
				}
				else foreach(var h in ServiceTicker.Live(OnConnectFailure))
					h();
			});
		}

		public static void GetCurrencyBalance()
		{
			bool online = ServiceTicker.IsOnline();
			Console.WriteLine("[ads] tapjoy balance " + (online ? msBalance.ToString() : "failed: offline"));
			ServiceTicker.After(0f, () =>
			{
				if(online)
				{
					foreach(var h in ServiceTicker.Live(OnGetCurrencyBalanceResponse))
						h(mcCurrencyName, msBalance);
				}
				else foreach(var h in ServiceTicker.Live(OnGetCurrencyBalanceResponseFailure))
					h("offline");
			});
		}

		public static void SpendCurrency(int amount)
		{
			string error = null;
			if(!ServiceTicker.IsOnline())
				error = "offline";
			else if(amount > msBalance)
				error = "balance too low";
			else
				msBalance -= amount;
			Console.WriteLine("[ads] tapjoy spend " + amount + (error == null ? ", balance " + msBalance : " failed: " + error));

			int balance = msBalance;
			ServiceTicker.After(0f, () =>
			{
				if(error == null)
				{
					foreach(var h in ServiceTicker.Live(OnSpendCurrencyResponse))
						h(mcCurrencyName, balance);
				}
				else foreach(var h in ServiceTicker.Live(OnSpendCurrencyResponseFailure))
					h(error);
			});
		}
	}

	/// <summary>
	/// A placement (video or offer wall): RequestContent fills it when online, ShowContent shows it
	/// and dismisses it mcShowSeconds later, adding mcRewardPerContent to the balance.
	/// </summary>
	public class TJPlacement
	{
		public delegate void OnContentShowHandler(TJPlacement placement);
		public delegate void OnContentDismissHandler(TJPlacement placement);

		public const float mcShowSeconds = 3f;
		public const int mcRewardPerContent = 10;

		public static event OnContentShowHandler OnContentShow;
		public static event OnContentDismissHandler OnContentDismiss;

		string mName;
		bool mIsReady;

		TJPlacement(string placementName)
		{
			mName = placementName;
		}

		public static TJPlacement CreatePlacement(string placementName)
		{
			return new TJPlacement(placementName);
		}

		public string GetName() { return mName; }

		/// <summary>
		/// Here available and ready are the same test, whereas the SDK can report content available
		/// while it is still being cached and not yet ready to show.
		/// </summary>
		public bool IsContentAvailable() { return mIsReady && ServiceTicker.IsOnline(); }

		public bool IsContentReady() { return IsContentAvailable(); }

		/// <summary>
		/// Neither the offline nor the online case raises an event here, whereas the SDK reports
		/// the outcome through TJPlacement.OnRequestSuccess, OnRequestFailure and OnContentReady.
		/// </summary>
		public void RequestContent()
		{
			if(!ServiceTicker.IsOnline())
			{
				Console.WriteLine("[ads] tapjoy request " + mName + ": offline");
				return;
			}
			if(mIsReady)
				return;
			Console.WriteLine("[ads] tapjoy request " + mName);
			ServiceTicker.After(0f, () => mIsReady = true);
		}

		public void ShowContent()
		{
			if(!IsContentAvailable())
			{
				Console.WriteLine("[ads] tapjoy " + mName + " not ready");
				return;
			}
			mIsReady = false;
			Console.WriteLine("[ads] tapjoy " + mName + " shown");
			ServiceTicker.ShowAd(mcShowSeconds, () =>
			{
				foreach(var h in ServiceTicker.Live(OnContentShow))
					h(this);
			}, () =>
			{
				// Here every dismissal credits the reward to the local balance, whereas with the
				// SDK the currency is credited by the Tapjoy server.
				Tapjoy.msBalance += mcRewardPerContent;
				Console.WriteLine("[ads] tapjoy " + mName + " watched, +" + mcRewardPerContent);
				foreach(var h in ServiceTicker.Live(OnContentDismiss))
					h(this);
			});
		}
	}
}
