/*
 * Runs TapJoy offer-wall and video placements as a singleton that survives scene loads, and drives
 * in-game banners around each ad. Awake hooks SDK events and connects; on success the three
 * placements are created and content is requested. A show runs OnTryShowAds, then ActivateShowAds,
 * then a coroutine that shows the start banner and opens the placement; the SDK's show and dismiss
 * events move the banners on. After a regular placement closes, the currency balance is fetched,
 * the end banner shows what it is worth in gold, and the collect button credits that gold and
 * spends the balance on the server. Update renders a status log from the status and message that
 * every callback writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BE;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.UI;

public class TapJoyManager : MonoBehaviour
{
	//m t
	public enum AdTypeTapJoy
	{
		/// <summary>
		/// Each of the first three values maps to one placement in GetPlacement; NONE maps to none
		/// and is rejected by CanShowAdsNow and OnTryShowAds.
		/// </summary>
		Video_Regular,
		OfferWall,
		Video_LowCost,

		NONE
	}



	//m e
	private enum TapJoyBannersSwitch
	{
		/// <summary>
		/// OnReset and OnSilentExit both hide every banner.
		/// </summary>
		OnReset,

		OnStartPlacement,
		OnPreEndPlacement,
		OnEndPlacement,

		OnButtonCollect,

		OnSilentExit
	}

	private enum WorkStatus
	{
		/// <summary>
		/// The two failures other than the spend failure make Update reset the banners every frame
		/// for as long as they last.
		/// </summary>
		OK,
		Failed_GetCurrencyBalanceResponseFailure,
		Failed_ConnectFailure,
		Failed_SpendCurrencyResponseFailure
	}

	public enum BackGroundBannersShowMode
	{
		/// <summary>
		/// SwitchToExitApplicationMode sets DoNotShowBanners; nothing here sets ShowBanners again.
		/// </summary>
		ShowBanners,
		DoNotShowBanners
	}

	//m f
	public bool mIsInShowAdsSequenceUntilEndPlacement
	{
		// True from the start of ActivateShowAds until the SDK reports the placement dismissed in
		// OnEndPlacement.
		get;
		private set;
	}

	public void SwitchToExitApplicationMode()
	{
		// From now on every banner request is turned into OnSilentExit, so all banners stay
		// hidden.
		mBackGroundBannersShowMode = BackGroundBannersShowMode.DoNotShowBanners;
	}

	private void SetTapJoyBannersState(TapJoyBannersSwitch state)
	{
		// Banners-off mode overrides whatever step was asked for.
		if (mBackGroundBannersShowMode == BackGroundBannersShowMode.DoNotShowBanners)
		{
			state = TapJoyBannersSwitch.OnSilentExit;
		}

		switch (state)
		{
		case TapJoyBannersSwitch.OnReset:
		case TapJoyBannersSwitch.OnSilentExit:
			mStartPlacementBanner.SetActive(false);
			mPreEndPlacementBanner.SetActive(false);
			mEnd_Awarded_PlacementBanner.SetActive(false);
			mEnd_NOAward_PlacementBanner.SetActive(false);
			mBackGroundPlacementBanner.SetActive(false);
			break;

		case TapJoyBannersSwitch.OnStartPlacement:
			mStartPlacementBanner.SetActive(true);
			mPreEndPlacementBanner.SetActive(false);
			mEnd_Awarded_PlacementBanner.SetActive(false);
			mEnd_NOAward_PlacementBanner.SetActive(false);
			mBackGroundPlacementBanner.SetActive(true);
			break;

		case TapJoyBannersSwitch.OnPreEndPlacement:
			mStartPlacementBanner.SetActive(false);
			mPreEndPlacementBanner.SetActive(true);
			mEnd_Awarded_PlacementBanner.SetActive(false);
			mEnd_NOAward_PlacementBanner.SetActive(false);
			mBackGroundPlacementBanner.SetActive(true);
			break;

		case TapJoyBannersSwitch.OnEndPlacement:
			mStartPlacementBanner.SetActive(false);
			mPreEndPlacementBanner.SetActive(false);

			// A positive balance shows the awarded banner with the gold that collecting it gives,
			// after the exchange rate is applied.
			if (mSpendingBalanceAmount > 0)
			{
				mEnd_Awarded_PlacementBanner.SetActive(true);
				mEnd_NOAward_PlacementBanner.SetActive(false);
				
				// Example: a balance of 5 at rate 10 puts "50" on the label.
				mEndPlacementBanner_GoldAmountText.text = (mSpendingBalanceAmount * mLocalCurrencyExcnhageRate).ToString();
			}
			else
			{
				mEnd_Awarded_PlacementBanner.SetActive(false);
				mEnd_NOAward_PlacementBanner.SetActive(true);

				mEndPlacementBanner_GoldAmountText.text = "0";
			}

			mBackGroundPlacementBanner.SetActive(true);
			break;

		case TapJoyBannersSwitch.OnButtonCollect:
			mStartPlacementBanner.SetActive(false);
			mPreEndPlacementBanner.SetActive(false);
			mEnd_Awarded_PlacementBanner.SetActive(false);
			mEnd_NOAward_PlacementBanner.SetActive(false);
			mBackGroundPlacementBanner.SetActive(false);

			// Zeroing here means a second collect press converts nothing, because the transform
			// step skips amounts of 0 or less.
			mSpendingBalanceAmount = 0;
			break;

		default:
			break;
		}
	}

	public void OnPressedCollectGold()
	{
		// Order matters: the balance is converted before the collect step zeroes it.
		TransformCurrencyToGold_and_RemoreAmountFromTapjoyServer(mSpendingBalanceAmount);
		SetTapJoyBannersState(TapJoyBannersSwitch.OnButtonCollect);
	}

	public static TapJoyManager GetInstance()
	{
		return (msThis != null) ? (msThis) : (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<TapJoyManager>());
	}

	private void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}

	private void Awake()
	{
		mIsInShowAdsSequenceUntilEndPlacement = false;

		Utility.OnAwakeSingleton(this, ref msThis);

		DontDestroyOnLoad(gameObject);
		
		// Handlers are added before Connect is called, so they are in place for its result
		// callbacks.
		Tapjoy.OnConnectSuccess += OnConnectSuccess;
		Tapjoy.OnConnectFailure += OnConnectFailure;

		TJPlacement.OnContentShow += OnStartPlacement;
		TJPlacement.OnContentDismiss += OnEndPlacement;

		Tapjoy.OnSpendCurrencyResponse += OnSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += OnSpendCurrencyResponseFailure;
		
		Tapjoy.OnGetCurrencyBalanceResponse += OnGotCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += OnGetCurrencyBalanceResponseFailure;

		Tapjoy.Connect();

		SetTapJoyBannersState(TapJoyBannersSwitch.OnReset);
	}



	// STATUS
	private void Update()
	{
		// The canvas follows mIsLogging every frame, so changing it at runtime takes effect at
		// once.
		if (mIsLogging)
		{
			mLogCanvas.enabled = true;
		}
		else
		{
			mLogCanvas.enabled = false;
		}

		switch (mWorkStatus)
		{
		case WorkStatus.OK:
				mLogText.color = Color.white;
				mLogText.text = "OK, working. MSG: " + mLogMsg;
			break;
		// A spend failure is shown only as a warning and leaves the banners alone.
		case WorkStatus.Failed_SpendCurrencyResponseFailure:
				mLogText.color = Color.yellow;
				mLogText.text = "OK, (spend currency conflict). MSG: " + mLogMsg;
			break;
		// Connect and balance failures land here; the reset repeats every frame until a callback
		// sets the status back to OK.
		default:
				mLogText.color = Color.red;
				mLogText.text = "FAILED,Status: " + mWorkStatus + ". MSG: " + mLogMsg;
				SetTapJoyBannersState(TapJoyBannersSwitch.OnReset);
			break;
		}
	}

	public void OnSpendCurrencyResponseFailure(string error)
	{
		mWorkStatus = WorkStatus.Failed_SpendCurrencyResponseFailure;
		mLogMsg += "\nFAIL_SpdCurrRns, err: " + error + ".";
	}

	public void OnSpendCurrencyResponse(string currencyName, int amount)
	{
		mWorkStatus = WorkStatus.OK;
		mLogMsg += "\nSpdCurrRns " + amount + ".";
	}

	private void TransformCurrencyToGold_and_RemoreAmountFromTapjoyServer(int deltaBalance)
	{
		// A balance of zero or less credits nothing and sends nothing to the server.
		if (deltaBalance <= 0)
		{
			mLogMsg += " TCG&RAFTS: 0 of gold, skipping.";
			return;
		}

		// Example: deltaBalance 5 at the default rate 1 gives 5 gold, and 5 units are spent on the
		// TapJoy server.
		int exchanged = deltaBalance * mLocalCurrencyExcnhageRate;
		
		mLogMsg += " TCG&RAFTS added: " + exchanged + " -rm amnt: " + deltaBalance + ".";

		// Gold is credited locally before the spend is sent; the spend callbacks only update the
		// status and log.
		SceneSlotGame.GetInstance().AcceptGoldAndPlaySound(exchanged);

		Tapjoy.SpendCurrency(deltaBalance);
	}

	private void OnGotCurrencyBalanceResponse(string currencyName, int balance)
	{
		mWorkStatus = WorkStatus.OK;
		mLogMsg += " GotBlnRns " + balance + ".";

		// Every reply stores the balance, but the end banner opens only while a show started by
		// DelayedShowAdOnPlacement is waiting for it.
		mSpendingBalanceAmount = balance;

		if (mAwaitingBalanceTrigger)
		{
			mAwaitingBalanceTrigger = false;
			SetTapJoyBannersState(TapJoyBannersSwitch.OnEndPlacement);
		}
	}

	private void OnGetCurrencyBalanceResponseFailure(string error)
	{
		mWorkStatus = WorkStatus.Failed_GetCurrencyBalanceResponseFailure;
		mLogMsg += "\nFAIL_CurrBlnRns, err: " + error + ".";

		// A failed balance fetch hides the banners, so no collect button is offered.
		SetTapJoyBannersState(TapJoyBannersSwitch.OnReset);
	}

	public void OnTryShowAds(AdTypeTapJoy adType)
	{
		if (adType != AdTypeTapJoy.OfferWall && adType != AdTypeTapJoy.Video_Regular && adType != AdTypeTapJoy.Video_LowCost) return;
		ActivateShowAds(adType);
	}

	public bool CanShowAdsNow(AdTypeTapJoy adType)
	{
		if (adType != AdTypeTapJoy.OfferWall && adType != AdTypeTapJoy.Video_Regular && adType != AdTypeTapJoy.Video_LowCost) return false;
		if (!mEnabledAds || Application.internetReachability == NetworkReachability.NotReachable
		    || Utility.IsEditorPlatform()) return false;

		TJPlacement placement = GetPlacement(adType);

		// Content must be both available and ready; the placements stay null until
		// OnConnectSuccess has run.
		return mIsConnected && placement != null
							&& placement.IsContentAvailable()
							&& placement.IsContentReady();
	}

	private TJPlacement GetPlacement(AdTypeTapJoy adType)
	{
		if (adType == AdTypeTapJoy.OfferWall) return mOfferWallPlacement;
		if (adType == AdTypeTapJoy.Video_Regular) return mVideoPlacement;
		if (adType == AdTypeTapJoy.Video_LowCost) return mVideoSpecialLowCostPlacement;

		return null;
	}

	/// <summary>
	/// The start banner is shown first, then two frames pass so it can render before the ad opens.
	/// Availability is checked again after the wait; if the ad is gone, the banners are reset.
	/// </summary>
	private IEnumerator DelayedShowAdOnPlacement(AdTypeTapJoy adType)
	{
		// Raised before the show, so the balance reply after dismissal opens the end banner.
		mAwaitingBalanceTrigger = true;

		SetTapJoyBannersState(TapJoyBannersSwitch.OnStartPlacement);

		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		if (CanShowAdsNow(adType)) GetPlacement(adType).ShowContent();
		else
		{
			mAwaitingBalanceTrigger = false;
			SetTapJoyBannersState(TapJoyBannersSwitch.OnReset);
		}
	}

	private bool ActivateShowAds(AdTypeTapJoy adType)
	{
		mIsInShowAdsSequenceUntilEndPlacement = true;

		mLogMsg += " StartedShowAds: ";

		// Only one placement may be on screen; the SDK's show event sets mIsShowingPlacement and
		// its dismiss event clears it.
		if (mIsShowingPlacement)
		{
			mLogMsg += "Alrdy showing!";
			return false;
		}

		if (CanShowAdsNow(adType))
		{
			// Returns true once the coroutine starts; the show itself comes two frames later and
			// may still be dropped.
			StartCoroutine(DelayedShowAdOnPlacement(adType));
			mLogMsg += "OK " + adType + ".";
			
			return true;
		}

		// When content is not ready, it is requested again so a later press can succeed; this call
		// still returns false.
		TJPlacement placement = GetPlacement(adType);
		if (placement != null) placement.RequestContent();
		mLogMsg += "re-rq Content " + adType + ".";

		if (!mIsConnected)
		{
			mLogMsg += "Not conn!";
		}
		
		return false;
	}

	private void OnStartPlacement(TJPlacement placement)
	{
		mIsShowingPlacement = true;
		mWorkStatus = WorkStatus.OK;
		mLogMsg += " StartedPlmnt:";

		// Low-cost placements run with every banner hidden; regular ones switch from the start
		// banner to the pre-end banner as the ad opens.
		if (IsSpecialLowCostPlacement(placement))
		{
			mLogMsg += "Special.";
			SetTapJoyBannersState(TapJoyBannersSwitch.OnSilentExit);

		}
		else
		{
			mLogMsg += "Regular.";

			SetTapJoyBannersState(TapJoyBannersSwitch.OnPreEndPlacement);
		}
	}

	private bool IsSpecialLowCostPlacement(TJPlacement placement)
	{
		// Matches by reference or, failing that, by placement name ignoring case, so another
		// TJPlacement object with the same name also counts.
		return placement == mVideoSpecialLowCostPlacement
		       || (placement.GetName().Equals(mVideoSpecialLowCostPlacement.GetName(), StringComparison.OrdinalIgnoreCase));
	}

	private void OnEndPlacement(TJPlacement placement)
	{
		mIsInShowAdsSequenceUntilEndPlacement = false;

		mIsShowingPlacement = false;
		mWorkStatus = WorkStatus.OK;
		mLogMsg += " EndedPlmnt:";

		// All three placements ask for fresh content after any dismissal, so the next show has
		// something ready.
		mOfferWallPlacement.RequestContent();
		mVideoPlacement.RequestContent();
		mVideoSpecialLowCostPlacement.RequestContent();

		if (IsSpecialLowCostPlacement(placement))
		{
			mLogMsg += "TYPE:LowCost!";
		
			SetTapJoyBannersState(TapJoyBannersSwitch.OnSilentExit);
			// A low-cost show ends here with no balance step and tells the shared ad-close handler
			// that the TapJoy ad is over.
			ShowAds_BonusGames_or_MiniGames.GetInstance().OnClosedExternalAds(AdvertisingProviderType.Enum.TapJoy);
		}
		else
		{
			mLogMsg += "TYPE:Regular!";
			
			// The end banner waits for the balance reply; until then the pre-end banner stays up.
			Tapjoy.GetCurrencyBalance();
			SetTapJoyBannersState(TapJoyBannersSwitch.OnPreEndPlacement);
		}
	}



	// CONNECT
	private void OnConnectSuccess()
	{
		mWorkStatus = WorkStatus.OK;
		mIsConnected = true;
		mLogMsg += "Connected!";

		// Placements exist only after a successful connect; before that GetPlacement returns null
		// and CanShowAdsNow is false.
		mOfferWallPlacement = TJPlacement.CreatePlacement(mOfferWallPlacement_Name);
		mOfferWallPlacement.RequestContent();

		mVideoPlacement = TJPlacement.CreatePlacement(mVideoPlacement_Name);
		mVideoPlacement.RequestContent();

		mVideoSpecialLowCostPlacement = TJPlacement.CreatePlacement(mVideoSpecialLowCostPlacement_Name);
		mVideoSpecialLowCostPlacement.RequestContent();

		SetTapJoyBannersState(TapJoyBannersSwitch.OnReset);
	}
	
	private void OnConnectFailure()
	{
		mLogMsg += "\nConnection Failed!";

		// With mIsConnected false, CanShowAdsNow rejects every type and ActivateShowAds notes it
		// in the log.
		mIsConnected = false;

		mWorkStatus = WorkStatus.Failed_ConnectFailure;
		SetTapJoyBannersState(TapJoyBannersSwitch.OnReset);
	}



	// M
	private static TapJoyManager msThis = null;
	/// <summary>
	/// Dismissed placements are compared against this name, ignoring case, to choose the low-cost
	/// path.
	/// </summary>
	[Header("Special placement for non-gold bonuses (used for BonusGames)")]
	public string mVideoSpecialLowCostPlacement_Name = "VideoPlacementLowCost=10";
	public string mOfferWallPlacement_Name = "OfferWallPlacement";
	public string mVideoPlacement_Name = "VideoPlacement";

	/// <summary>
	/// Gold granted per unit of TapJoy currency, used both for the end-banner label and for the
	/// gold actually credited.
	/// </summary>
	public int mLocalCurrencyExcnhageRate = 1;

	/// <summary>
	/// SetTapJoyBannersState toggles these banners on every state change, including the reset in
	/// Awake.
	/// </summary>
	[Header("Use")]
	public GameObject mStartPlacementBanner;
	public GameObject mPreEndPlacementBanner;
	public GameObject mEnd_NOAward_PlacementBanner;
	public GameObject mEnd_Awarded_PlacementBanner;
	public GameObject mBackGroundPlacementBanner;
	public UILabel mEndPlacementBanner_GoldAmountText;

	/// <summary>
	/// Update writes to both of these every frame, whatever mIsLogging says.
	/// </summary>
	[Header("All debug GO's must be set, uncheck \"mLogOnDevice\" if don't need log on Device")]
	[Space(10)]
	public bool mIsLogging;
	public Canvas mLogCanvas;
	public Text mLogText;

	private bool mIsConnected;

	private TJPlacement mOfferWallPlacement;
	private TJPlacement mVideoPlacement;
	private TJPlacement mVideoSpecialLowCostPlacement;

	/// <summary>
	/// Set when a show begins and cleared when the end banner opens or the show is dropped.
	/// </summary>
	private bool mAwaitingBalanceTrigger;
	/// <summary>
	/// Latest balance from the server; shown and collected, then zeroed by the collect step.
	/// </summary>
	private int mSpendingBalanceAmount;
	private bool mIsShowingPlacement;

	public bool mEnabledAds = true;

	private WorkStatus mWorkStatus;
	/// <summary>
	/// Each callback appends to this message, and Update shows it in full.
	/// </summary>
	private string mLogMsg = string.Empty;

	/// <summary>
	/// Starts as ShowBanners, the enum's first value.
	/// </summary>
	private BackGroundBannersShowMode mBackGroundBannersShowMode;
}
