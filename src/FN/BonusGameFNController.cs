using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BE;

namespace FN
{
	/// <summary>
	/// Fruit Ninja bonus game. A round throws a fruit at once and then every mThrowInterval; a
	/// fruit is a button named Fruit0, Fruit1, ... (counted per round) that a tap slices, and one
	/// left alone falls away after mFruitFallTime. A slice scores mScoresPerFruit; a slice within
	/// mComboTime of the previous one is a combo and scores mScoresPerFruit * mScoresPerComboMultiplier.
	/// When the round ends the score goes to GameVariables.msGameScores and the extra-round pop-up
	/// is offered (ad or purchase) if an ad can show, else the game exits to the end banner.
	/// </summary>
	public class BonusGameFNController : MonoBehaviour
	{
		public enum RestartGameMode
		{
			Purchase1,
			Purchase2,
			Ads
		}

		private class Fruit
		{
			public GameObject mGO;
			public float mFallDownTimer;
		}

		private static BonusGameFNController msThis = null;

		// Raised by BonusGames_SelectorUpgrader with the player level.
		public int mScoresPerFruit = 4;
		public float mScoresPerComboMultiplier = 1.5f;

		public float mRoundTime = 20.0f;
		public float mThrowInterval = 0.8f;
		public float mFruitFallTime = 2.0f;
		public float mComboTime = 0.5f;

		public Text mScoresText;
		/// <summary>
		/// Extra-round offer: its buttons call ShowAds_BonusGames_or_MiniGames.Yes_Press,
		/// AndroidPaymentManager.BuyFN_1 / BuyFN_2 and ExitBonusGame.
		/// </summary>
		public GameObject mShowAdsPopUp;
		/// <summary>
		/// The end banner's label: the score that SlotSplashSystem is about to credit.
		/// </summary>
		public UILabel mEndBannerScoreText;

		/// <summary>
		/// True from the first round until the exit, the offer included, so that an ad closing
		/// meanwhile still restarts the game.
		/// </summary>
		private bool mIsGameActive = false;
		private bool mIsRoundRunning = false;
		private float mRoundTimer;
		private float mThrowDownTimer;
		private float mLastSliceTime;
		private int mThrownCount;
		private int mScores;
		private List<Fruit> mFruits = new List<Fruit>();

		public static BonusGameFNController GetInstance()
		{
			return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<BonusGameFNController>());
		}

		public static bool IsBonusGameActive()
		{
			return msThis != null && msThis.mIsGameActive;
		}

		void Awake()
		{
			Utility.OnAwakeSingleton(this, ref msThis);
		}

		void OnDestroy()
		{
			Utility.OnDestroySingleton(this, ref msThis);
		}

		public void StartGame_1stRound()
		{
			gameObject.SetActive(true);
			mIsGameActive = true;
			mScores = 0;
			GameVariables.msGameScores = 0;
			StartRound();
		}

		/// <summary>
		/// One more round after an ad or a purchase; its gold joins the score.
		/// </summary>
		public void RestartGame(RestartGameMode mode, int goldAmount)
		{
			gameObject.SetActive(true);
			mIsGameActive = true;
			mScores += goldAmount;
			TasksController.GetInstance().OnExtraRoundBonusGame(0, 0, 1);
			StartRound();
		}

		/// <summary>
		/// Leaves the game the way the I2 games do: the splash system comes back, hides the
		/// bonus-game splash and moves on to the end banner, which credits the score.
		/// </summary>
		public void ExitBonusGame()
		{
			mShowAdsPopUp.SetActive(false);
			mIsGameActive = false;
			mIsRoundRunning = false;
			ClearFruits();
			GameVariables.msGameScores = mScores;
			mEndBannerScoreText.text = mScores.ToString();

			SlotSplashSystem.msIsMiniGameStartedExitSequence = true;
			SlotSplashSystem.msIsMiniGameActive = false;
			SlotSplashSystem.GetInstance().gameObject.SetActive(true);
			gameObject.SetActive(false);
		}

		void StartRound()
		{
			mShowAdsPopUp.SetActive(false);
			ClearFruits();
			mIsRoundRunning = true;
			mRoundTimer = 0.0f;
			mThrowDownTimer = mThrowInterval;
			mLastSliceTime = -mComboTime - 1.0f;
			mThrownCount = 0;
			UpdateScoresText();
			ThrowFruit();
		}

		void EndRound()
		{
			mIsRoundRunning = false;
			ClearFruits();
			GameVariables.msGameScores = mScores;

			var showAds = ShowAds_BonusGames_or_MiniGames.GetInstance();
			if (showAds.CanShowBonusGamesAds(showAds.mMaximumAdsShow_Per1GameRun_FruitNinja))
				mShowAdsPopUp.SetActive(true);
			else
				ExitBonusGame();
		}

		void Update()
		{
			if (!mIsRoundRunning)
				return;

			mRoundTimer += Time.deltaTime;
			if (mRoundTimer >= mRoundTime)
			{
				EndRound();
				return;
			}

			for (int i = mFruits.Count - 1; i >= 0; i--)
			{
				mFruits[i].mFallDownTimer -= Time.deltaTime;
				if (mFruits[i].mFallDownTimer <= 0.0f)
					RemoveFruit(mFruits[i]);
			}

			mThrowDownTimer -= Time.deltaTime;
			if (mThrowDownTimer <= 0.0f)
			{
				mThrowDownTimer += mThrowInterval;
				ThrowFruit();
			}
		}

		void ThrowFruit()
		{
			var fruit = new Fruit();
			fruit.mGO = new GameObject("Fruit" + mThrownCount);
			fruit.mGO.transform.SetParent(transform);
			fruit.mFallDownTimer = mFruitFallTime;
			fruit.mGO.AddComponent<Button>().onClick.AddListener(() => OnFruitSliced(fruit));
			mFruits.Add(fruit);
			mThrownCount++;
		}

		void OnFruitSliced(Fruit fruit)
		{
			if (!mIsRoundRunning || !mFruits.Contains(fruit))
				return;

			bool isCombo = mRoundTimer - mLastSliceTime <= mComboTime;
			mScores += isCombo ? (int)(mScoresPerFruit * mScoresPerComboMultiplier) : mScoresPerFruit;
			mLastSliceTime = mRoundTimer;
			RemoveFruit(fruit);
			UpdateScoresText();
		}

		/// <summary>
		/// Deactivated first, so a fruit that is gone can no longer be tapped this frame.
		/// </summary>
		void RemoveFruit(Fruit fruit)
		{
			mFruits.Remove(fruit);
			fruit.mGO.SetActive(false);
			Destroy(fruit.mGO);
		}

		void ClearFruits()
		{
			while (mFruits.Count > 0)
				RemoveFruit(mFruits[0]);
		}

		void UpdateScoresText()
		{
			mScoresText.text = mScores.ToString();
		}
	}
}
