/*
 * Sells coin packages, two bonus-round purchases and an unlock-all-rooms item through an Android
 * billing plugin. Each PurchaseParams entry holds a price, a gold amount, an SKU suffix and a
 * PlayerPrefs status. The entry's position in the manager's table is its product id. Awake builds
 * the full SKUs, registers them, subscribes to billing events and loads the store; a successful
 * setup then requests product details, and only a successful retrieval marks the manager
 * initialized. A successful purchase is matched back to its table index by SKU, rewarded according
 * to its kind, and then consumed; the consume callback records the index as consumed.
 */
using UnityEngine;
using System;

// Step 2
// Listen for purchase events

[Serializable]
public class PurchaseParams
{
	/// <summary>
	/// mSKU holds only a placeholder until SetSKUPrefix runs, so the full SKU must be built before
	/// GetSKU is used. The two labels may stay null.
	/// </summary>
	public PurchaseParams(float dollars, int gold, string SKUSuffix, UILabel LDollars = null, UILabel LGold = null)
	{
		mGold    = gold;
		mDollars = dollars;
		mSKU     = "ERRATIVE not completed";

		mSKUSuffix    = SKUSuffix;
		mLabelDollars = LDollars;
		mLabelGold    = LGold;
	}

	public float  mDollars;
	public int    mGold;

	private string mSKU;
	public  string mSKUSuffix;

	public UILabel mLabelDollars;
	public UILabel mLabelGold;

	public string GetSKU()
	{
		// Requires the prefix to have added more than ten characters beyond the suffix, which only
		// a prior SetSKUPrefix call provides.
		Utility.Must(mSKU.Length > mSKUSuffix.Length + 10);
		return mSKU;
	}

	public void SetSKUPrefix(string SKUPrefix)
	{
		mSKU = SKUPrefix + mSKUSuffix;

		// The built SKU must begin with "com.", and the prefix must not end in a dot but must have
		// a dot four or five characters from its end; a prefix ending in ".v2_" has its dot at
		// Length - 4.
		Utility.Must(mSKU[0] == 'c' && mSKU[1] == 'o' && mSKU[2] == 'm' && mSKU[3] == '.');
		Utility.Must(SKUPrefix[(SKUPrefix.Length - 1)] != '.' && (SKUPrefix[(SKUPrefix.Length - 4)] == '.' || SKUPrefix[(SKUPrefix.Length - 5)] == '.'));
	}

	public void FillTextLabels_IfPresented()
	{
		if (mLabelDollars == null && mLabelGold == null)
			return;

		// Works in hundredths of cents to absorb float error, and despite their names, cents ends
		// up holding whole dollars and dollars the leftover cents: 1.99 gives 19900, then 199,
		// then cents = 1 and dollars = 99, shown as "$ 1.99".
		int tmp_0   = Mathf.RoundToInt(mDollars * 100.0f * 100.0f);
		int dollars = tmp_0 /= 100;   //  9999 / 100 -> 99.99
		int cents   = dollars / 100; // 99.99 / 100 -> 0.9999
		dollars    -= cents * 100;   // back to dollars

		if (mLabelDollars != null) 
			mLabelDollars.text = "$ " + cents + "." + dollars.ToString("00");

		if (mLabelGold != null)
			mLabelGold.text    = "" + mGold;
	}

	public override string ToString()
	{
		string str = string.Empty;
		str += "Dollars: " + mDollars;
		str += " Gold: " + mGold;
		str += " SKU: " + mSKUSuffix;

		return str;
	}

	public static string GetPlayerPrefsKey(int id)
	{
		// Keys are 1-based, so table index 0 maps to "android_package_1".
		return "android_package_" + (id + 1);
	}

	public static string GetPlayerPrefsValue(int id)
	{
		// A missing key reads as "null", so an index that was never bought is neither paid nor
		// consumed.
		return PlayerPrefs.GetString(GetPlayerPrefsKey(id), "null");
	}

	public static bool IsPlayerPrefs_Value_Equals_Paid(int id)
	{
		return GetPlayerPrefsValue(id) == "paid";
	}

	public static void SetPlayerPrefs_Paid(int id)
	{
		PlayerPrefs.SetString(GetPlayerPrefsKey(id), "paid");
	}

    public static void SetPlayerPrefs_Consumed(int id)
    {
        PlayerPrefs.SetString(GetPlayerPrefsKey(id), "consumed");
    }
}

public class AndroidPaymentManager : MonoBehaviour 
{
	private static AndroidPaymentManager msThis;
	
	/// <summary>
	/// Set only after billing setup and product retrieval both succeed; purchase requests are
	/// dropped until then.
	/// </summary>
	private bool	mIsInited;
	public  bool	mIsLogging;

	/// <summary>
	/// These ids are zero-based positions in mPurchaseParams, so the table must keep the two
	/// bonus-round entries at 9 and 10 and the rooms entry at 11.
	/// </summary>
	private const int mcFNPurchase_1_Id       = 9;
	private const int mcFNPurchase_2_Id       = 10;
	private const int mcOpenAllRoomsPurchase_Id = 11;
	public 	int mGoldAdd_FNNextRoundAds = 500; // add gold this count to the purchased/watched ADS
	[Header(" Should be: \"com.galdador.luckydolphin.v2_\"")]
	public 	string mSKUPrefixWithVersion = "com.galdador.luckydolphin.v2_";

	/// <summary>
	/// BuyCoinPackage_N buys position N - 1, and PlayerPrefs keys use position + 1.
	/// </summary>
	public PurchaseParams[] mPurchaseParams = new PurchaseParams[]
	{
        // dollars, gold, suffix_SKU
        new PurchaseParams(1.99f, 10000, "coin_package_1"),        
		new PurchaseParams(2.99f, 15000, "coin_package_2"),
		new PurchaseParams(5.99f, 30000, "coin_package_3"),
		new PurchaseParams(9.99f, 50000, "coin_package_4"),
		new PurchaseParams(19.99f, 100000, "coin_package_5"),
		new PurchaseParams(39.99f, 200000, "coin_package_6"),
		new PurchaseParams(2.99f, 30000, "coin_package_offer1"),
		new PurchaseParams(5.99f, 70000, "coin_package_offer2"),
		new PurchaseParams(19.99f, 250000, "coin_package_offer3"),
		new PurchaseParams(0.5f, 15000, "coin_package_fn1"), // mcFNPurchase_1_Id
		new PurchaseParams(0.99f, 30000, "coin_package_fn2"),  // mcFNPurchase_2_Id
		new PurchaseParams(9.99f, 0, "coin_package_rooms1"),  // mcOpenAllRoomsPurchase_Id
    };

	#region Code Blocks with Action
	public static AndroidPaymentManager GetInstance()
	{
		if (msThis == null)
			msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<AndroidPaymentManager>();
		return msThis;
	}
	
	public bool CanTryPurchase()
	{
		return mIsInited && Application.internetReachability != NetworkReachability.NotReachable;
	}

	private bool IsFNPurchase(int id)
	{
		return (id == mcFNPurchase_1_Id || id == mcFNPurchase_2_Id);
	}

	private bool IsFNPurchase(string SKUOther)
	{
		Utility.Must(mPurchaseParams.Length >= mcOpenAllRoomsPurchase_Id);
		// Compares the SKU, ignoring case, against the entries at the two bonus-round ids.
		return  IsSKUsEquals(mcFNPurchase_1_Id, SKUOther) || 
				IsSKUsEquals(mcFNPurchase_2_Id, SKUOther);
	}

	private bool IsOpenAllRoomsPurchase(int id)
	{
		return id == mcOpenAllRoomsPurchase_Id;
	}
	
	#endregion Code Blocks with Action // Utility Methods

	#region MonoBehaviour
	void OnDestroy()
	{
		Utility.OnDestroySingleton<AndroidPaymentManager>(this, ref msThis);
	}

	void Awake()
	{
		Utility.OnAwakeSingleton<AndroidPaymentManager>(this, ref msThis);
		
		Initialize();
	}
	#endregion MonoBehaviour
	
	private void Initialize()
	{
		// SetSKUPrefix must come before FillTextLabels_IfPresented and GetSKU, because GetSKU
		// checks for the prefix. Every product is registered with the plugin before LoadStore
		// runs.
		foreach (var curParams in mPurchaseParams)
		{
			curParams.SetSKUPrefix(mSKUPrefixWithVersion);
			curParams.FillTextLabels_IfPresented();
			SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(curParams.GetSKU());
		}

		if (Utility.IsEditorPlatform())
		{
			for (int k = 0; k < mPurchaseParams.Length; k++)
				Utility.DebugLog("purchase: " + k.ToString("00") + " SKU: " + mPurchaseParams[k].GetSKU());
		}

		// listen for purchasing events
		AndroidInAppPurchaseManager.ActionProductPurchased      += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed       += OnProductConsumed;

		// This handler is subscribed before LoadStore starts setup, so the setup result reaches
		// OnBillingSetupFinished, which begins the retrieval chain.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished   += OnBillingSetupFinished;
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.LoadStore();
	}

	private void Consume(int id)
	{
		if (id < 0 || id >= mPurchaseParams.Length)
			return;
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.Consume(mPurchaseParams[id].GetSKU());
	}

	private bool IsSKUsEquals(int id, string SKUOther)
	{
		if (id < 0 || id >= mPurchaseParams.Length)
			return false;
		// An out-of-range id yields false rather than throwing, so callers can scan by index.
		return SKUOther.Equals(mPurchaseParams[id].GetSKU(), StringComparison.OrdinalIgnoreCase);
	}

	private void CheckOpenAllRoomsPurchase(int index)
	{
		// Only the rooms id unlocks the rooms and plays the gold sound; any other index just logs
		// an error.
		if (index != mcOpenAllRoomsPurchase_Id)
		{
			Utility.DebugError("AndroidPaymentManager::CheckOpenAllRoomsPurchase #1");
			return;
		}

		LobbyController.GetInstance().ForceOpenAllRooms();
		SoundSystem.GetInstance().SoundPlay_GoldAchieved();
	}

	private void CheckSpecialFNPurchase(int index)
	{
		if (index == mcFNPurchase_1_Id)
		{
			// Passes the entry's gold, 15000 for id 9 and 30000 for id 10 in the default table,
			// together with the matching restart mode.
			ShowAds_BonusGames_or_MiniGames.GetInstance().OnBoughtFNPurchase(FN.BonusGameFNController.RestartGameMode.Purchase1, mPurchaseParams[index].mGold);
			return;
		}

		if (index == mcFNPurchase_2_Id)
		{
			ShowAds_BonusGames_or_MiniGames.GetInstance().OnBoughtFNPurchase(FN.BonusGameFNController.RestartGameMode.Purchase2, mPurchaseParams[index].mGold);
			return;
		}

		Utility.DebugError("AndroidPaymentManager::CheckSpecialFNPurchase #1");
	}

	private void MsgBillingResult(string prefix, BillingResult BR)
	{
		// A success is only logged. A failure logs a warning with just the prefix, and shows the
		// full response in a native message only when mIsLogging is set.
		string message = prefix + BR.response.ToString() + " " + BR.message;
		if (BR.isSuccess)
		{
			Utility.DebugLog(message);
		}
		else
		{
			Utility.DebugWarningNoBreak(prefix);
            if (mIsLogging)
			    AndroidMessage.Create(prefix, message);
		}
	}

	private void OnProductPurchased(BillingResult billingResult) 
	{			
		if (billingResult.isSuccess) 
		{
			// Acts on the first entry whose SKU matches, rewards it by kind and then consumes it;
			// only coin packages are marked paid, through PackageJustPurchased.
			for (int k = 0; k < mPurchaseParams.Length; k++)
				if (IsSKUsEquals(k, billingResult.purchase.SKU))
				{
					if (IsFNPurchase(k))
						CheckSpecialFNPurchase(k);
					else if (IsOpenAllRoomsPurchase(k))
						CheckOpenAllRoomsPurchase(k);
					else
						PackageJustPurchased(k);

					Utility.DebugLog("Android_Payment_Manager::OnProductPurchased Consumed: " + mPurchaseParams[k].ToString());
					Consume(k);
					return;
				}

			// A successful purchase whose SKU matches no entry is neither rewarded nor consumed.
			Utility.DebugWarningNoBreak("Android_Payment_Manager::OnProductPurchased  FAILED to find product");
			return;
		} 
		
		MsgBillingResult("Android_Payment_Manager::OnProductPurchased: Purchased FAILED: ", billingResult);
	}
	
	private void OnProductConsumed(BillingResult billingResult) 
	{	
		if (billingResult.isSuccess)
		{
            // Set on every successful consume, even when the SKU matches no entry; the "consumed"
            // status then replaces any "paid" status for the first matching index.
            PlayerPrefsUtility.SetBool_UserBoughtIAP();
			for (int k = 0; k < mPurchaseParams.Length; k++)
			{
				if (!IsSKUsEquals(k, billingResult.purchase.SKU))
					continue;

                PurchaseParams.SetPlayerPrefs_Consumed(k); // android_package_"k" = consumed
				break;
			}

			MsgBillingResult("Android_Payment_Manager::OnProductConsumed: Consume OK: ", billingResult);
		} 
		else
		{
			MsgBillingResult("Android_Payment_Manager::OnProductConsumed: Consume FAILED: ", billingResult);
		}
	}

	private void OnBillingSetupFinished (BillingResult billingResult)
	{
		// This handler runs once: it detaches itself before acting, and only a successful setup
		// requests product details.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingSetupFinished;
		if (billingResult.isSuccess)
		{
			MsgBillingResult("Android_Payment_Manager::OnBillingSetupFinished: Android-Store is loaded OK: ", billingResult);
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
			SA_Singleton<AndroidInAppPurchaseManager>.Instance.retrieveProducDetails();
		} 
		else
		{
			MsgBillingResult("Android_Payment_Manager::OnBillingSetupFinished: Android-Store is loaded FAILED: ", billingResult);
		}
	}

	private void OnRetrieveProductsFinised(BillingResult result) 
	{ 
		// Also runs once; the initialized flag is set only after UpdateStoreData has processed the
		// products the store still owns.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		if (result.isSuccess)
		{
			UpdateStoreData();
			mIsInited = true;
			
			MsgBillingResult("Android_Payment_Manager::OnRetrieveProductsFinised: Retrieving products OK: ", result);
		} 
		else 
		{
			MsgBillingResult("Android_Payment_Manager::OnRetrieveProductsFinised: Retrieving products FAILED: ", result);
		}
	}

	private void UpdateStoreData() 
	{
		foreach(GoogleProductTemplate tpl in SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.products) 
			Utility.DebugLog("Android_Payment_Manager::UpdateStoreData: Loaded product: " + tpl.title);

		for (int k = 0; k < mPurchaseParams.Length; k++)
		{
			// Any status other than "paid" (missing or "consumed") counts as not yet granted. Such
			// a coin package gets its gold and becomes "paid", and each such product is consumed.
			// An owned product already marked "paid" is neither granted again nor consumed here.
			if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.IsProductPurchased(mPurchaseParams[k].GetSKU()) && !PurchaseParams.IsPlayerPrefs_Value_Equals_Paid(k))
			{
				if (!IsFNPurchase(k) && !IsOpenAllRoomsPurchase(k)) 
				{
					PackageJustPurchased(k);
				}
				Consume(k);
			}
		}
	}

	private void PackageJustPurchased(int packageId)
	{
		// Grants the entry's gold (10000 for index 0) and then records that index as paid.
		BE.SceneSlotGame.GetInstance().AcceptGoldAndPlaySound(mPurchaseParams[packageId].mGold);
		PurchaseParams.SetPlayerPrefs_Paid(packageId);
	}

	private void BuyCoinPackageInner(int virtualIndex)
	{
		SoundSystem.GetInstance().OnButtonClickSound();

		// When not initialized the request is dropped, with a warning only if mIsLogging is set.
		// virtualIndex is 1-based, so 1 selects entry 0.
		if (mIsInited)
		{
			Utility.Must(virtualIndex >= 1 && virtualIndex <= mPurchaseParams.Length);

			SA_Singleton<AndroidInAppPurchaseManager>.Instance.Purchase(mPurchaseParams[virtualIndex - 1].GetSKU());
        }
		else if (mIsLogging)
			Utility.DebugWarningNoBreak("Android_Payment_Manager::NoConnectionReport: no connection right now, or not inited!");
	}

	/// <summary>
	/// Buttons 1 to 9 buy table entries 0 to 8, the six regular packages and the three offers.
	/// </summary>
	public void BuyCoinPackage_1() {BuyCoinPackageInner(1);}
	public void BuyCoinPackage_2() {BuyCoinPackageInner(2);}
	public void BuyCoinPackage_3() {BuyCoinPackageInner(3);}
	public void BuyCoinPackage_4() {BuyCoinPackageInner(4);}
	public void BuyCoinPackage_5() {BuyCoinPackageInner(5);}
	public void BuyCoinPackage_6() {BuyCoinPackageInner(6);}
	public void BuyCoinPackage_7() {BuyCoinPackageInner(7);}
	public void BuyCoinPackage_8() {BuyCoinPackageInner(8);}
	public void BuyCoinPackage_9() {BuyCoinPackageInner(9);}
	public void BuyOpenAllRooms()  {
		// In the editor, or when the developer menu fakes this purchase, the unlock is applied
		// without the store. Otherwise id + 1 converts back to the 1-based index that
		// BuyCoinPackageInner expects, selecting entry 11.
		if (Utility.IsEditorPlatform() || DeveloperMenu.GetInstance().mIsOpenAllRoomsPurchaseFaked)
			CheckOpenAllRoomsPurchase(mcOpenAllRoomsPurchase_Id);
		else
			BuyCoinPackageInner(mcOpenAllRoomsPurchase_Id + 1);
	}

	public void BuyFN_1()  {
		// Follows the same pattern for bonus round 1: a faked purchase calls the reward directly,
		// and a real one buys entry 9; BuyFN_2 does the same with entry 10.
		if (Utility.IsEditorPlatform() || DeveloperMenu.GetInstance().mIsFNPurchaseFaked)
			CheckSpecialFNPurchase(mcFNPurchase_1_Id);
		else
			BuyCoinPackageInner(mcFNPurchase_1_Id + 1);
	}

	public void BuyFN_2()
	{ 
		if (Utility.IsEditorPlatform() || DeveloperMenu.GetInstance().mIsFNPurchaseFaked)
			CheckSpecialFNPurchase(mcFNPurchase_2_Id);
		else
			BuyCoinPackageInner(mcFNPurchase_2_Id + 1);
	}
}
