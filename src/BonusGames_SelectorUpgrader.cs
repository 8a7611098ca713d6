/*
 * Chooses which of three mini games runs next, starts it, and scales mini game rewards by the
 * player's saved level. PreselectNextBonusGame must run before StartPreselectedBonusGame, which
 * indexes the selection array and would fail while the selection is still -1. Prize wheel and
 * treasure hunt rewards go through I2MG_RewardUpgrader tiers, each game with its own rounding
 * step. The fruit game's scoring values are raised by FN_RewardUpgrader tiers when it starts.
 * Inspector debug flags pin the choice to one game.
 */
using UnityEngine;
using System;
using BE;
using I2.MiniGames;

public class BonusGames_SelectorUpgrader : MonoBehaviour 
{
	private static BonusGames_SelectorUpgrader msThis = null;

	// ____________________________________________________________________________
	// Editor

    public bool mTreasureHunt_IsDebugged;
    /// <summary>
    /// When a debug flag is set, PreselectNextBonusGame always picks that game; treasure hunt takes
    /// precedence, then prize wheel, then the fruit game.
    /// </summary>
    public bool mPrizeWheel_IsDebugged;
    public bool mFruitNinja_IsDebugged;

    [Header("RW: This values multiply the origin reward-values")]
    [Space(10)]
	public I2MG_RewardUpgrader[] mPrizeWheelUpgradeStack;
    /// <summary>
    /// Rounding step for upgraded prize wheel rewards; upgraded values are multiples of it.
    /// </summary>
    public int mPrizeWheel_UpgradeStep = 25;

    [Header("TH: This values multiply the origin reward-values")]
    [Space(10)]
    public I2MG_RewardUpgrader[] mTreasureHuntUpgradeStack;
    /// <summary>
    /// Rounding step for upgraded treasure hunt rewards.
    /// </summary>
    public int mTreasureHunt_UpgradeStep = 50;

    [Space(10)]
    [Header("FN: This values replace the origin ones in BonusGameFruitNinjaController")]
    public FN_RewardUpgrader[] mFruitNinjaUpgradeStack;

    // _________________________________________________________________________
    // Optimization

    private FN.BonusGameFNController mBonusGameFruitNinjaController;

    // ___________________________________________________________________________
    // Sets

    private enum MiniGameType
    {
        TreasureHunt = 0,
        PrizeWheel = 1,
        FruitNinja = 2
    };

    private MiniGameType[] mSelectorsArray = { MiniGameType.TreasureHunt, MiniGameType.PrizeWheel, MiniGameType.FruitNinja };
    /// <summary>
    /// -1 means nothing has been selected yet; the IsSelectedBonusGame checks return false in that
    /// state.
    /// </summary>
    private int mSelectorIndex = -1;

	// ____________________________________________________________________________
	// Events

    void Awake()
    {
        Utility.OnAwakeSingleton(this, ref msThis);
    }

    void OnDestroy()
    {
        Utility.OnDestroySingleton(this, ref msThis);
    }

    void Start()
    {
        mBonusGameFruitNinjaController = FN.BonusGameFNController.GetInstance();
    }

    // ____________________________________________________________________________
	// Functions

	public static BonusGames_SelectorUpgrader GetInstance()
	{
		return msThis ?? (msThis = FindObjectOfType<BonusGames_SelectorUpgrader>());
	}

    public int GetI2_PrizeWheel_RewardPerLevel(MiniGame_Reward reward)
	{
        // Returns the reward upgraded by the best unlocked prize wheel tier, never less than its
        // origin value.
        return I2MG_RewardUpgrader.UpgradeReward(reward, mPrizeWheelUpgradeStack, mPrizeWheel_UpgradeStep);
	}

    public int GetI2_TreasureHunt_RewardPerLevel(MiniGame_Reward reward)
    {
        return I2MG_RewardUpgrader.UpgradeReward(reward, mTreasureHuntUpgradeStack, mTreasureHunt_UpgradeStep);
    }

    // ___________________________________________________________________________
    // Functions

    public bool IsSelectedBonusGame_PrizeWheel() { return mSelectorIndex >= 0 && mSelectorsArray[mSelectorIndex] == MiniGameType.PrizeWheel; }
    public bool IsSelectedBonusGame_TreasureHunt() { return mSelectorIndex >= 0 && mSelectorsArray[mSelectorIndex] == MiniGameType.TreasureHunt; }
    public bool IsSelectedBonusGame_FruitNinja() { return mSelectorIndex >= 0 && mSelectorsArray[mSelectorIndex] == MiniGameType.FruitNinja; }

    /// <summary>
    /// The first call starts from a random index, and every call then advances one step, so the
    /// games cycle from a random point. For example, index 2 becomes (2 + 1) % 3 = 0, treasure
    /// hunt. Debug flags override the result.
    /// </summary>
    public void PreselectNextBonusGame()
    {
        if (mSelectorIndex < 0)
            mSelectorIndex = UnityEngine.Random.Range(0, mSelectorsArray.Length);

        mSelectorIndex = (mSelectorIndex + 1) % mSelectorsArray.Length;
        if (mTreasureHunt_IsDebugged)
            mSelectorIndex = 0;
        else if (mPrizeWheel_IsDebugged)
            mSelectorIndex = 1;
        else if (mFruitNinja_IsDebugged)
            mSelectorIndex = 2;
    }

    /// <summary>
    /// Notifies the device and ad controllers, reports entry to TasksController with a one-hot
    /// argument for the chosen game, and activates it. The fruit game has its reward upgrades
    /// applied just before its first round.
    /// </summary>
    public void StartPreselectedBonusGame()
    {
        DeviceController.GetInstance().OnBonusGameStarted();
        ShowAds_BonusGames_or_MiniGames.GetInstance().OnNextGamePrepearingToStart();
        switch (mSelectorsArray[mSelectorIndex])
        {
            case MiniGameType.PrizeWheel:
                TasksController.GetInstance().OnBonusGameEntered(1, 0, 0, 0);
                SceneSlotGame.GetInstance().mBonusGame_NGUI_PrizeWheel.SetActive(true);
                break;
            case MiniGameType.TreasureHunt:
                TasksController.GetInstance().OnBonusGameEntered(0, 1, 0, 0);
                SceneSlotGame.GetInstance().mBonusGame_UI_TreasureHunt.SetActive(true);
                break;
            case MiniGameType.FruitNinja:
                TasksController.GetInstance().OnBonusGameEntered(0, 0, 1, 0);
                FN_RewardUpgrader.UpgradeRewards(mFruitNinjaUpgradeStack, this);
                mBonusGameFruitNinjaController.StartGame_1stRound();
                break;
            default:
                Utility.DebugError("MiniGames_RuntimeSelector::StartPreselectedMiniGame#1");
                break;
        }
    }

    /// <summary>
    /// True while any of the three games is active.
    /// </summary>
    public bool IsAnyBonusGameActive()
    {
        return SceneSlotGame.GetInstance().mBonusGame_NGUI_PrizeWheel.activeSelf ||
               SceneSlotGame.GetInstance().mBonusGame_UI_TreasureHunt.activeSelf ||
               FN.BonusGameFNController.IsBonusGameActive();
    }

	// ____________________________________________________________________________
	// Serializable classes

    [Serializable]
	public class FN_RewardUpgrader
    {
        /// <summary>
        /// Minimum player level at which this tier applies.
        /// </summary>
        [Range(2, 111)]
        public int mLevel;

        [Range(1, 100)]
        public int mScoresPerFruit = 4;

        [Range(1.5f, 10f)]
        public float mScoresPerComboMultiplier = 1.5f;

        /// <summary>
        /// Raises the fruit controller's scoring values to the largest among the tiers unlocked at
        /// the current level. Because it uses Mathf.Max, values never drop and tier order does not
        /// matter; e.g. a controller at 4 points per fruit with an unlocked tier of 6 ends at 6.
        /// </summary>
        public static void UpgradeRewards(FN_RewardUpgrader[] upd, BonusGames_SelectorUpgrader BGSU)
        {
            int playerLevel = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
            foreach (FN_RewardUpgrader elem in upd)
            {
                if (playerLevel < elem.mLevel)
                    continue;
                BGSU.mBonusGameFruitNinjaController.mScoresPerFruit = Mathf.Max(BGSU.mBonusGameFruitNinjaController.mScoresPerFruit, elem.mScoresPerFruit);
                BGSU.mBonusGameFruitNinjaController.mScoresPerComboMultiplier = Mathf.Max(BGSU.mBonusGameFruitNinjaController.mScoresPerComboMultiplier, elem.mScoresPerComboMultiplier);
            }
        }
	}

    [Serializable]
    public class I2MG_RewardUpgrader
    {
        [Range(2, 111)]
        public int mLevel;

        [Range(1f, 15f)]
        public float mRatio;

        /// <summary>
        /// Scales the origin by mRatio, truncates, rounds down to a multiple of step, and adds one
        /// step if the result is not above the origin. For example, with origin 100 and step 25,
        /// ratio 1.3 gives 130 → 125, and ratio 1.1 gives 110 → 100 → 125. step must be non-zero
        /// because it divides.
        /// </summary>
        private int UpgradeReward(MiniGame_Reward reward, int step)
        {
            if (reward.mOriginRewardValue <= 0) return 0;

            int calculated = (int) (reward.mOriginRewardValue*mRatio);
            calculated = (calculated / step) * step;

            if (calculated <= reward.mOriginRewardValue)
                calculated += step;

            return calculated;
        }

        /// <summary>
        /// Starts from the origin and keeps the largest value among tiers unlocked at the player's
        /// level, so with no unlocked tier the origin comes back unchanged.
        /// </summary>
        public static int UpgradeReward(MiniGame_Reward reward, I2MG_RewardUpgrader[] upd, int step)
        {
            if (reward.mOriginRewardValue == 0) return 0;

            int playerLevel = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
            int retrieveHigh = reward.mOriginRewardValue;
            foreach (I2MG_RewardUpgrader elem in upd)
                if (playerLevel >= elem.mLevel)
                    retrieveHigh = Mathf.Max(retrieveHigh, elem.UpgradeReward(reward, step));
            return retrieveHigh;
        }
    }
}
