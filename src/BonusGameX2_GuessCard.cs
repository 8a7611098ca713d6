/*
 * Runs a double-or-nothing card guessing game on a gold amount. RunGame sets the stake and
 * predraws a shuffled sequence of hidden cards, leaving out the five recently shown cards kept in
 * PlayerPrefs. A colour or suit button starts the card animation. ChangeGuessCardSprite must then
 * be called twice per round: the first call reveals the card and the second resolves the guess,
 * multiplying the amount by 2 or 4 on a win or zeroing it on a loss. Results reach
 * SceneSlotGame.OnDoubleGameEnd as a change against the stake, from a cash-out, a loss, or an ad
 * finished after a loss.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BE;
using I2.MiniGames;

public class BonusGameX2_GuessCard : MonoBehaviour
{
    /// <summary>
    /// Cached singleton reference, filled by Awake through Utility.OnAwakeSingleton or lazily by
    /// GetInstance.
    /// </summary>
    private static BonusGameX2_GuessCard msThis = null;

    public GameObject mNGUIRoot;
    public GameObject mGuessCardGO;
    /// <summary>
    /// The five visible history slots. slot_1 holds the most recently revealed card, and older
    /// cards move toward slot_5.
    /// </summary>
    public UISprite slot_1;
    public UISprite slot_2;
    public UISprite slot_3;
    public UISprite slot_4;
    public UISprite slot_5;
    public UILabel mCurrentGoldAmount_Text;
    public UILabel mPotential_X2_GoldAmount_Text;
    public UILabel mPotential_X4_GoldAmount_Text;
    /// <summary>
    /// Alternative game-over panels. GameLost activates either the no-ads panel or the ad offer,
    /// and OnShowedExternalAds swaps the offer for the shown-ads panel.
    /// </summary>
    public GameObject mNoAds_GameOverGO;
    public GameObject mCanShowAds_GameOverGO;
    public GameObject mShownAds_GameOverGO;
    public GameObject mAfterGameSplash;
    public UILabel lb_Watch_Ad_Coins;
    public UILabel lb_Success_Ad_Coins;

    // Editor
    public float mDebugEditor_NoAdsChance = 0.5f;

    // Optimization
    private UISprite mGuessCard_Sprite;
    private UITweener mGuessCard_TweenRotation;
    private UITweener mGuessCard_TweenPosition;
    private UITweener mGuessCard_TweenScale;

    /// <summary>
    /// False while waiting for the reveal call of ChangeGuessCardSprite, true while waiting for the
    /// resolving call.
    /// </summary>
    private bool mChangeGuessCard_EventRecieved;
    /// <summary>
    /// Round counter, also the index of this round's hidden card in mShuffledToGuessCards.
    /// </summary>
    private int mTouchButtonIndex;
    /// <summary>
    /// Running amount after multipliers; mOriginGoldAmount is the stake passed to RunGame and the
    /// baseline for every reported change.
    /// </summary>
    private long mCurrentGoldAmount;
    private long mOriginGoldAmount;
    /// <summary>
    /// Set while a guess is in progress, so further button presses are ignored until the round
    /// resolves.
    /// </summary>
    private bool mIsCardChoosen;

    private enum PressedButtonType
    {
        Red,
        Black,
        Red_Heart,
        Red_Diamond,
        Black_Spades,
        Black_Club
    };

    /// <summary>
    /// Guess recorded by the last accepted button press, read when the round resolves.
    /// </summary>
    private PressedButtonType mPressedButtonType;
    /// <summary>
    /// Hidden cards in draw order, one per round, filled by RandomizeCardStack_CountExistingSlots.
    /// </summary>
    private string[] mShuffledToGuessCards;
    /// <summary>
    /// Set when the player asks for an ad, so only an ad requested from this game switches the
    /// game-over panel.
    /// </summary>
    private bool mRequestedShowAds;

    private const string mcEmptySpriteName = "empty";
    private const int mcX2 = 2;
    private const int mcX4 = 4;
    /// <summary>
    /// Cards left after excluding the five visible ones: 4 × 13 − 5 = 47.
    /// </summary>
    private int mMaxLimitTouchTries;
    /// <summary>
    /// From this round index on, a chance roll can force a loss.
    /// </summary>
    private const int mcTouchTries_CutoutLimit = 10;
    private const float mcTouchTries_CutoutChance = 0.6f;

    /// <summary>
    /// PlayerPrefs keys holding each visible slot's sprite name, in slot order.
    /// </summary>
    private readonly string[] mcPP_SlotCards_Names =
    {
        "BGX2_Slot_1_CardName",
        "BGX2_Slot_2_CardName",
        "BGX2_Slot_3_CardName",
        "BGX2_Slot_4_CardName",
        "BGX2_Slot_5_CardName"
    };

    private readonly string[] mcRedDiamondNames =
    {
      "d_2", "d_3", "d_4", "d_5", "d_6", "d_7", "d_8", "d_9", "d_10", "d_J", "d_Q", "d_K", "d_A"
    };

    private readonly string[] mcRedHeartNames =
    {
       "h_2", "h_3", "h_4", "h_5", "h_6", "h_7", "h_8", "h_9", "h_10", "h_J", "h_Q", "h_K", "h_A"
    };

    private readonly string[] mcBlackSpadeNames =
    {
        "s_2", "s_3", "s_4", "s_5", "s_6", "s_7", "s_8", "s_9", "s_10", "s_J","s_Q", "s_K", "s_A"
    };

    private readonly string[] mcBlackClubNames =
    {
        "c_2", "c_3", "c_4", "c_5", "c_6", "c_7", "c_8", "c_9", "c_10", "c_J", "c_Q", "c_K", "c_A"
    };

    /// <summary>
    /// Lazily finds the instance, including one on a disabled object, if Awake has not registered
    /// it yet.
    /// </summary>
    public static BonusGameX2_GuessCard GetInstance()
    {
        return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<BonusGameX2_GuessCard>());
    }

	// ____________________________________________________________________________
	// Functions

    public bool IsBonusGameActiveNow()
    {
        // The game counts as active while its root UI object is active.
        return mNGUIRoot.activeSelf;
    }

	// ____________________________________________________________________________
	// Events

    void OnDestroy()
    {
	    Utility.OnDestroySingleton(this, ref msThis);
    }

	/// <summary>
	/// Registers the singleton, checks the required references, computes the deck size and caches
	/// the sprite and tween components before any round can run.
	/// </summary>
	void Awake() 
	{
        // Debugging singleton
        Utility.OnAwakeSingleton(this, ref msThis);

        // Debugging
        Utility.Must(mNGUIRoot != null && mGuessCardGO != null &&
            slot_1 != null && slot_2 != null && slot_3 != null && slot_4 != null && slot_5 != null &&
            mCurrentGoldAmount_Text != null && mPotential_X2_GoldAmount_Text != null && 
            mPotential_X4_GoldAmount_Text != null && mNoAds_GameOverGO != null && mCanShowAds_GameOverGO != null && 
            mShownAds_GameOverGO != null && lb_Watch_Ad_Coins != null && lb_Success_Ad_Coins != null, "Bonus_Game_2.cs::Awake");

        // Initialization
        mMaxLimitTouchTries = mcBlackSpadeNames.Length + mcBlackClubNames.Length + mcRedHeartNames.Length + mcRedDiamondNames.Length - 5;
        mTouchButtonIndex = 0;
        mRequestedShowAds = false;
        mIsCardChoosen = false;

        // Optimization
        mGuessCard_Sprite = mGuessCardGO.GetComponent<UISprite>();
        mGuessCard_TweenPosition = mGuessCardGO.GetComponent<TweenPosition>();
        mGuessCard_TweenRotation = mGuessCardGO.GetComponent<TweenRotation>();
        mGuessCard_TweenScale = mGuessCardGO.GetComponent<TweenScale>();

        // Randomize which cards will be overlooked (on start)
        RandomizeCardStack_CountExistingSlots();
	}

    private TasksController mTaskCtrl;
    private ShowAds_BonusGames_or_MiniGames mShowAds_BonusGames_or_MiniGames;

    /// <summary>
    /// The controller singletons used by GameLost and the round checks are fetched here, so rounds
    /// must not resolve before Start has run.
    /// </summary>
    void Start()
    {
        mTaskCtrl = TasksController.GetInstance();
        mShowAds_BonusGames_or_MiniGames = ShowAds_BonusGames_or_MiniGames.GetInstance();
    }

    // Called from Event System
    public void OnShowedExternalAds(AdvertisingProviderType.Enum adType)
    {
        // Ignores ads not requested from this game and ads that finish after the game UI was
        // closed.
        if(mRequestedShowAds && mNGUIRoot.activeSelf)
        {
            mCanShowAds_GameOverGO.SetActive(false);
            mShownAds_GameOverGO.SetActive(true);
            mRequestedShowAds = false;
            Utility.DebugLog("Bonus_game_2::OnShowedExternalAds " + adType.ToString());
        }
    }

    public void OnButton_CashOut()
    {
        // Reports the net gain over the stake, e.g. a stake of 100 after two X2 wins gives 400 −
        // 100 = 300.
        SceneSlotGame.GetInstance().OnDoubleGameEnd(mCurrentGoldAmount - mOriginGoldAmount);
        OnStartShowingAfterAllBanner();
        mNGUIRoot.SetActive(false);
    }

    /// <summary>
    /// Accepts only the first press of a round and records the guess. The round then waits for the
    /// two ChangeGuessCardSprite calls.
    /// </summary>
    private void RunGuessCardAnimation(PressedButtonType type)
    {
        if (mIsCardChoosen)
            return;
        mIsCardChoosen = true;
        mGuessCardGO.SetActive(true);
        mGuessCard_TweenPosition.PlayForward();
        mGuessCard_TweenScale.PlayForward();
        mPressedButtonType = type;
    }

    /// <summary>
    /// The six button handlers map to guesses: red or black pays X2, and a single suit pays X4.
    /// </summary>
    public void RedButton()
    {
        RunGuessCardAnimation(PressedButtonType.Red);
    }
    
    public void BlackButton()
    {
        RunGuessCardAnimation(PressedButtonType.Black);
    }

    public void RedDiamondButton()
    {
        RunGuessCardAnimation(PressedButtonType.Red_Diamond);
    }

    public void RedHeartButton()
    {
        RunGuessCardAnimation(PressedButtonType.Red_Heart);
    }

    public void BlackSpadeButton()
    {
        RunGuessCardAnimation(PressedButtonType.Black_Spades);
    }

    public void BlackClubButton()
    {
        RunGuessCardAnimation(PressedButtonType.Black_Club);
    }

    /// <summary>
    /// Zeroes the amount and reports the whole stake as lost, then shows either the no-ads panel or
    /// the ad offer. In the editor, a debug chance can force the no-ads panel.
    /// </summary>
    private void GameLost()
    {
        mCurrentGoldAmount = 0;
        RewriteWinningLabels();

        SceneSlotGame.GetInstance().OnDoubleGameEnd(-mOriginGoldAmount);
        if (Utility.IsEditorPlatform() && Utility.Chance(mDebugEditor_NoAdsChance)) // For Debug
            mNoAds_GameOverGO.SetActive(true);
        else
        {
            // Both ad labels show the stake, which is the amount OnButton_AdsFinished reports
            // back.
            lb_Watch_Ad_Coins.text = (int)mOriginGoldAmount + " coins";
            lb_Success_Ad_Coins.text = (int)mOriginGoldAmount + " coins";

            if (mShowAds_BonusGames_or_MiniGames.CanShowBonusGamesAds(1))
                mCanShowAds_GameOverGO.SetActive(true);
            else
                mNoAds_GameOverGO.SetActive(true);
        }
    }

    public void OnButton_ShowAds()
    {
        SoundSystem.GetInstance().OnButtonClickSound();
        // Marks the ad as requested before asking for it, so OnShowedExternalAds accepts the
        // resulting event.
        mRequestedShowAds = true;
        mShowAds_BonusGames_or_MiniGames.Yes_Press();
    }

    public void OnStartShowingAfterAllBanner()
    {
        mAfterGameSplash.SetActive(true);
    }

    public void OnButton_AdsFinished()
    {
        mRequestedShowAds = false;
        // Reports the stake as a positive change, the opposite of what GameLost reported.
        SceneSlotGame.GetInstance().OnDoubleGameEnd(mOriginGoldAmount);
    }

    private static string WinAmountToString(long value)
    {
        // Non-positive amounts display as "0".
        return value > 0 ? value.ToString() : "0";
    }

    private void RewriteWinningLabels()
    {
        mCurrentGoldAmount_Text.text = WinAmountToString(mCurrentGoldAmount);
        // These labels show what the next X2 or X4 win would give, e.g. 150 shows 300 and 600.
        mPotential_X2_GoldAmount_Text.text = WinAmountToString(mCurrentGoldAmount * mcX2);
        mPotential_X4_GoldAmount_Text.text = WinAmountToString(mCurrentGoldAmount * mcX4);
    }

    /// <summary>
    /// Hides and rewinds the guess card for the next round, then applies the win multiplier. It
    /// clears the guess sprite, so ShiftVisibleCards must run before it.
    /// </summary>
    private void MultiplyCurrentGoldAmount_ResetRound(int mul)
    {
        mGuessCard_Sprite.spriteName = mcEmptySpriteName;
        mGuessCard_TweenPosition.ResetToBeginning(); // Reset animation
        mGuessCard_TweenScale.ResetToBeginning(); // Reset animation
        mGuessCardGO.SetActive(false);

        mCurrentGoldAmount *= mul;
        RewriteWinningLabels();
    }

    /// <summary>
    /// Restores the five visible cards from PlayerPrefs, defaulting to the first five diamonds, and
    /// builds a 52-card deck without them. It then draws mMaxLimitTouchTries cards at random
    /// without replacement into mShuffledToGuessCards. A saved name that is not in the deck removes
    /// nothing, which leaves more cards to draw from.
    /// </summary>
    private void RandomizeCardStack_CountExistingSlots()
    {
        slot_1.spriteName = PlayerPrefs.GetString(mcPP_SlotCards_Names[0], mcRedDiamondNames[0]);
        slot_2.spriteName = PlayerPrefs.GetString(mcPP_SlotCards_Names[1], mcRedDiamondNames[1]);
        slot_3.spriteName = PlayerPrefs.GetString(mcPP_SlotCards_Names[2], mcRedDiamondNames[2]);
        slot_4.spriteName = PlayerPrefs.GetString(mcPP_SlotCards_Names[3], mcRedDiamondNames[3]);
        slot_5.spriteName = PlayerPrefs.GetString(mcPP_SlotCards_Names[4], mcRedDiamondNames[4]);

        List<string> cardsExist = new List<string>();
        for (int i = 0; i < mcRedDiamondNames.Length; ++i)
            cardsExist.Add(mcRedDiamondNames[i]);

        for (int i = 0; i < mcRedHeartNames.Length; ++i)
            cardsExist.Add(mcRedHeartNames[i]);

        for (int i = 0; i < mcBlackSpadeNames.Length; ++i)
            cardsExist.Add(mcBlackSpadeNames[i]);

        for (int i = 0; i < mcBlackClubNames.Length; ++i)
            cardsExist.Add(mcBlackClubNames[i]);

        // Repeats each removal until no copy of that visible card remains.
        while (cardsExist.Remove(slot_1.spriteName)) { }
        while (cardsExist.Remove(slot_2.spriteName)) { }
        while (cardsExist.Remove(slot_3.spriteName)) { }
        while (cardsExist.Remove(slot_4.spriteName)) { }
        while (cardsExist.Remove(slot_5.spriteName)) { }

        int removeStamp;
        mShuffledToGuessCards = new string[mMaxLimitTouchTries];
        for (int i = 0; i < mMaxLimitTouchTries; ++i)
        {
            // Utility.RandElement reports the picked index, and removing that entry keeps any card
            // from being drawn twice.
            mShuffledToGuessCards[i] = Utility.RandElement(cardsExist, out removeStamp);
            cardsExist.RemoveAt(removeStamp);
        }
    }

    /// <summary>
    /// Pushes the revealed card into slot_1, moves older cards one slot down and drops the oldest,
    /// then saves all five so the history survives into the next game. It requires a revealed card
    /// rather than the empty sprite.
    /// </summary>
    private void ShiftVisibleCards()
    {
        Utility.Must(!mGuessCard_Sprite.spriteName.
            Equals(mcEmptySpriteName, StringComparison.OrdinalIgnoreCase), "No Info");

        slot_5.spriteName = slot_4.spriteName;
        slot_4.spriteName = slot_3.spriteName;
        slot_3.spriteName = slot_2.spriteName;
        slot_2.spriteName = slot_1.spriteName;
        slot_1.spriteName = mGuessCard_Sprite.spriteName;

        PlayerPrefs.SetString(mcPP_SlotCards_Names[0], slot_1.spriteName);
        PlayerPrefs.SetString(mcPP_SlotCards_Names[1], slot_2.spriteName);
        PlayerPrefs.SetString(mcPP_SlotCards_Names[2], slot_3.spriteName);
        PlayerPrefs.SetString(mcPP_SlotCards_Names[3], slot_4.spriteName);
        PlayerPrefs.SetString(mcPP_SlotCards_Names[4], slot_5.spriteName);
    }

    /// <summary>
    /// Decides whether this round's hidden card is in cardWinNames. Three cases lose regardless of
    /// the card: a round index of 43 (47 − 4) or higher, an amount at or above the fixed ceiling,
    /// and, from round index 10, a passing chance roll.
    /// </summary>
    private bool CheckCardMatch(string[] cardWinNames)
    {
        if (mTouchButtonIndex >= mMaxLimitTouchTries - 4)
        {
            return false;
        }
        if (mCurrentGoldAmount >= 288230376151611243L)
        {
            return false;
        }
        if (mTouchButtonIndex >= mcTouchTries_CutoutLimit && Utility.Chance(mcTouchTries_CutoutChance))
            return false;

        for(int i = 0; i < cardWinNames.Length; ++i)
        {
            // Card names compare case-insensitively.
            if (mShuffledToGuessCards[mTouchButtonIndex].Equals(cardWinNames[i], StringComparison.OrdinalIgnoreCase))
                return true;
        }
        return false;
    }

    /// <summary>
    /// For a colour guess, CheckCardMatch runs once per suit list, so after the cutout limit the
    /// chance is rolled in each call. On a loss, GameLost runs before ShiftVisibleCards because it
    /// leaves the guess sprite in place, which the shift needs.
    /// </summary>
    void CheckCardMatch_X2(string[] cardWinNames_1, string[] cardWinNames_2)
    {
        if(CheckCardMatch(cardWinNames_1) || CheckCardMatch(cardWinNames_2))
        {
            mTaskCtrl.OnCardGameX2X4RoundPerformed(true, false);
            ShiftVisibleCards();
            MultiplyCurrentGoldAmount_ResetRound(mcX2);
        }
        else
        {
            mTaskCtrl.OnCardGameX2X4RoundPerformed(false, false);
            GameLost();
            ShiftVisibleCards();
        }
    }

    /// <summary>
    /// Single-suit guess paying X4 on a match, with the same step order as CheckCardMatch_X2.
    /// </summary>
    void CheckCardMatch_X4(string[] cardWinNames)
    {
        if (CheckCardMatch(cardWinNames))
        {
            mTaskCtrl.OnCardGameX2X4RoundPerformed(false, true);
            ShiftVisibleCards();
            MultiplyCurrentGoldAmount_ResetRound(mcX4);
        }
        else
        {
            mTaskCtrl.OnCardGameX2X4RoundPerformed(false, false);
            GameLost();
            ShiftVisibleCards();
        }
    }

    // Called after animation finished
    public void ChangeGuessCardSprite()
    {
        if (!mChangeGuessCard_EventRecieved)
        {
            // First call of a round: shows the hidden card and plays the rotation tween in
            // reverse.
            mGuessCard_Sprite.spriteName = mShuffledToGuessCards[mTouchButtonIndex];
            mGuessCard_TweenRotation.PlayReverse();
            mChangeGuessCard_EventRecieved = true;
        }
        else
        {
            // Second call: resolves the recorded guess, then opens the next round by clearing the
            // press lock and advancing the card index.
            switch (mPressedButtonType)
            {
                case PressedButtonType.Red:
                    CheckCardMatch_X2(mcRedDiamondNames, mcRedHeartNames);
                    break;
                case PressedButtonType.Black:
                    CheckCardMatch_X2(mcBlackClubNames, mcBlackSpadeNames);
                    break;
                case PressedButtonType.Red_Diamond:
                    CheckCardMatch_X4(mcRedDiamondNames);
                    break;
                case PressedButtonType.Red_Heart:
                    CheckCardMatch_X4(mcRedHeartNames);
                    break;
                case PressedButtonType.Black_Spades:
                    CheckCardMatch_X4(mcBlackSpadeNames);
                    break;
                case PressedButtonType.Black_Club:
                    CheckCardMatch_X4(mcBlackClubNames);
                    break;
            }

            mIsCardChoosen = false;
            mTouchButtonIndex++;
            mChangeGuessCard_EventRecieved = false;
        }
    }

    // this is the main call for the bonus game
    public void RunGame(long goldAmount)
    {
        mIsCardChoosen = false;
        mGuessCard_Sprite.spriteName = mcEmptySpriteName;
        mGuessCard_TweenPosition.ResetToBeginning(); // Reset animation
        mGuessCard_TweenScale.ResetToBeginning(); // Reset animation
        mGuessCardGO.SetActive(false);

        mOriginGoldAmount = goldAmount;
        mCurrentGoldAmount = goldAmount;
        mTouchButtonIndex = 0;
        mRequestedShowAds = false;

        RandomizeCardStack_CountExistingSlots();
        RewriteWinningLabels();

        ShowAds_BonusGames_or_MiniGames.GetInstance().OnNextGamePrepearingToStart();
    }
}
