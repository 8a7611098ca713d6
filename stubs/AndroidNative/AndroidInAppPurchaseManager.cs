// Stand-in for Stan's Assets Android Native in-app billing: the store connects and lists its products, but every purchase comes back unpaid unless a test completes it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate
{
	public string SKU;
	public string title;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class AndroidInventory
{
	List<GoogleProductTemplate> mProducts = new List<GoogleProductTemplate>();
	List<GooglePurchaseTemplate> mPurchases = new List<GooglePurchaseTemplate>();

	public List<GoogleProductTemplate> products { get { return mProducts; } }

	public List<GooglePurchaseTemplate> purchases { get { return mPurchases; } }

	public bool IsProductPurchased(string SKU)
	{
		return GetPurchase(SKU) != null;
	}

	public GooglePurchaseTemplate GetPurchase(string SKU)
	{
		foreach(GooglePurchaseTemplate p in mPurchases)
			if(p.SKU == SKU)
				return p;
		return null;
	}
}

public class BillingResult
{
	public const int mcOK = 0;
	public const int mcFailed = 1;

	int mResponse;
	string mMessage;
	GooglePurchaseTemplate mPurchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
	{
		mResponse = response;
		mMessage = message;
		mPurchase = purchase;
	}

	public int response { get { return mResponse; } }
	public string message { get { return mMessage; } }
	public GooglePurchaseTemplate purchase { get { return mPurchase; } }
	public bool isSuccess { get { return mResponse == mcOK; } }
}

/// <summary>
/// Purchase always answers unpaid. TestCompletePurchase, called by a test's own
/// code, is the only way to a paid purchase.
/// </summary>
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	AndroidInventory mInventory = new AndroidInventory();
	bool mIsConnected;

	public AndroidInventory Inventory { get { return mInventory; } }

	public void AddProduct(string SKU)
	{
		mInventory.products.Add(new GoogleProductTemplate { SKU = SKU });
	}

	public void LoadStore()
	{
		bool online = ServiceTicker.IsOnline();
		Console.WriteLine("[store] connect" + (online ? "" : " failed: offline"));
		ServiceTicker.After(0f, () =>
		{
			mIsConnected = online;
			BillingResult result = online ? new BillingResult(BillingResult.mcOK, "Setup successful.")
			                              : new BillingResult(BillingResult.mcFailed, "Billing unavailable");
			foreach(var h in ServiceTicker.Live(ActionBillingSetupFinished))
				h(result);
		});
	}

	public void retrieveProducDetails()
	{
		Console.WriteLine("[store] list " + mInventory.products.Count + " products");
		ServiceTicker.After(0f, () =>
		{
			// Each title becomes its SKU here, where Google Play returns the title set for the
			// product in the Play Console.
			foreach(GoogleProductTemplate p in mInventory.products)
				p.title = p.SKU;
			BillingResult result = mIsConnected ? new BillingResult(BillingResult.mcOK, "OK")
			                                    : new BillingResult(BillingResult.mcFailed, "Billing unavailable");
			foreach(var h in ServiceTicker.Live(ActionRetrieveProducsFinished))
				h(result);
		});
	}

	public void Purchase(string SKU)
	{
		Console.WriteLine("[store] purchase " + SKU + " refused: unpaid");
		// The event fires within this call, before Purchase returns, while real billing answers
		// later, after the user leaves the Google Play purchase dialog.
		foreach(var h in ServiceTicker.Live(ActionProductPurchased))
			h(new BillingResult(BillingResult.mcFailed, "unpaid", new GooglePurchaseTemplate { SKU = SKU }));
	}

	/// <summary>
	/// For tests only: the purchase of SKU is paid; it enters the inventory and the purchased event
	/// reports success.
	/// </summary>
	public void TestCompletePurchase(string SKU)
	{
		GooglePurchaseTemplate purchase = new GooglePurchaseTemplate { SKU = SKU };
		mInventory.purchases.Add(purchase);
		Console.WriteLine("[store] purchase " + SKU + " paid (test)");
		foreach(var h in ServiceTicker.Live(ActionProductPurchased))
			h(new BillingResult(BillingResult.mcOK, "OK", purchase));
	}

	public void Consume(string SKU)
	{
		GooglePurchaseTemplate purchase = mInventory.GetPurchase(SKU);
		BillingResult result;
		if(purchase != null)
		{
			mInventory.purchases.Remove(purchase);
			Console.WriteLine("[store] consume " + SKU);
			result = new BillingResult(BillingResult.mcOK, "OK", purchase);
		}
		else
		{
			Console.WriteLine("[store] consume " + SKU + " failed: not owned");
			result = new BillingResult(BillingResult.mcFailed, "Item not owned", new GooglePurchaseTemplate { SKU = SKU });
		}
		foreach(var h in ServiceTicker.Live(ActionProductConsumed))
			h(result);
	}
}
