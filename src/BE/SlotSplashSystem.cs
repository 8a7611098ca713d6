/*
 * Shows one full-screen splash at a time and ends it on a timer. Show maps the splash stack index
 * to a SplashType, enables the matching banners and fills their labels. Update counts the timer
 * down and, at zero, calls StartBonusGame when a bonus-game start splash has set the static
 * msIsMiniGameActive flag, or Hide otherwise. Hide pays out any finished bonus game, turns the
 * banners off and reports the same stack index back through SceneSlotGame.OnSplashHided. Start and
 * both exit paths deactivate the object, so Update runs only while a splash is shown.
 */
namespace BE {

    using System;
    using UnityEngine;

    public class SlotSplashSystem : MonoBehaviour {
        /// <summary>
        /// Singleton reference, filled lazily by GetInstance and kept in step by Awake and
        /// OnDestroy through the Utility helpers.
        /// </summary>
        private static SlotSplashSystem msThis = null;

        public GameObject mBigWin_NGUIRoot;
        public GameObject mMegaWin_NGUIRoot;
        public GameObject mJackpot_NGUIRoot;
        public GameObject mMegaJackpot_NGUIRoot;
        public GameObject mFreeSpin_NGUIRoot;
        public GameObject mFreeSpinEnd_NGUIRoot;
        public GameObject mFreeSpinNum3;
        public GameObject mFreeSpinNum4;
        public GameObject mFreeSpinNum5;
        public GameObject m5InRow_NGUIRoot;

        [Header("BonusGame Start\\End Banners")]
        public GameObject mMiniGame_FruitNinja_StartBanner;
        public GameObject mMiniGame_FruitNinja_EndBanner;
        public GameObject mMiniGame_PrizeWheel_StartBanner;
        public GameObject mMiniGame_PrizeWheel_EndBanner;
        public GameObject mMiniGame_TreasureHunt_StartBanner;
        public GameObject mMiniGame_TreasureHunt_EndBanner;


        public UILabel FreeSpinEndLableWon;

        public UILabel FreeSpinEndLableSpin;


        /// <summary>
        /// Forcing flags for the big-win splash: when any is set it overrides the game's popup
        /// type, checked in the order BW, MW, JP, MJP.
        /// </summary>
        public bool mIsBW_Debugged = false;
        public bool mIsMW_Debugged = false;
        public bool mIsJP_Debugged = false;
        public bool mIsMJP_Debugged = false;

        private SceneSlotGame mSceneSlotGame;

        /// <summary>
        /// Index handed to Show, cast to SplashType there, and passed back unchanged to
        /// OnSplashHided.
        /// </summary>
        private int mSplashStackIndex = -1;
        /// <summary>
        /// Seconds left before Update ends the splash; Show sets it high and
        /// OnAnySplashSendHideEvent drops it to zero.
        /// </summary>
        private float mSplashLifeDownTimer = 0.0f;


        /// <summary>
        /// Static, so other code can read the bonus-game state; the BonusGame splash sets it,
        /// BonusGameEnd clears it, and Update reads it to choose between starting the bonus game
        /// and hiding.
        /// </summary>
        public static bool msIsMiniGameActive = false;
        public static bool msIsMiniGameStartedExitSequence = false;
        private BonusGames_SelectorUpgrader mBonusGames_SelectorUpgrader;
        private DeviceController mDeviceController;


        private OffersTimerButtonController mOffersTimerButtonController;

        public static SlotSplashSystem GetInstance() {
            return SlotSplashSystem.msThis ?? (SlotSplashSystem.msThis = UnityEngine.Object.FindObjectOfType<SlotSplashSystem>());
        }

        /// <summary>
        /// Zeroing the timer makes the next Update end the splash through Hide or StartBonusGame.
        /// </summary>
        public void OnAnySplashSendHideEvent() {
            mSplashLifeDownTimer = 0;
        }

        void OnDestroy() {
            Utility.OnDestroySingleton(this, ref SlotSplashSystem.msThis);
        }

        void Awake() {
            Utility.OnAwakeSingleton(this, ref SlotSplashSystem.msThis);
        }

        void Start() {
            mBonusGames_SelectorUpgrader = BonusGames_SelectorUpgrader.GetInstance();
            mSceneSlotGame = SceneSlotGame.GetInstance();
            mDeviceController = DeviceController.GetInstance();
            mOffersTimerButtonController = OffersTimerButtonController.GetInstance();

            // Hidden until Show; while active with the zero starting timer, Update would call Hide
            // at once.
            gameObject.SetActive(false);
        }

        void Update() {
            mSplashLifeDownTimer -= Time.deltaTime;

            // Both branches deactivate this object, so this runs once per splash.
            if (mSplashLifeDownTimer <= 0) {
                if (!msIsMiniGameActive) {
                    Hide();
                } else {
                    StartBonusGame();
                }
            }
        }

        /// <summary>
        /// Closes the bonus start splash and hands control to the selector, which starts the game
        /// that PreselectNextBonusGame picked in Show.
        /// </summary>
        public void StartBonusGame() {
            gameObject.SetActive(false);

            mMiniGame_PrizeWheel_StartBanner.SetActive(false);
            mMiniGame_TreasureHunt_StartBanner.SetActive(false);
            mMiniGame_FruitNinja_StartBanner.SetActive(false);

            // start mini-game
            mBonusGames_SelectorUpgrader.StartPreselectedBonusGame();
        }

        void Hide() {
            gameObject.SetActive(false);

            mBigWin_NGUIRoot.SetActive(false);
            m5InRow_NGUIRoot.SetActive(false);
            mFreeSpin_NGUIRoot.SetActive(false);
            mFreeSpinEnd_NGUIRoot.SetActive(false);
            mBigWin_NGUIRoot.SetActive(false);
            mMegaWin_NGUIRoot.SetActive(false);
            mJackpot_NGUIRoot.SetActive(false);
            mMegaJackpot_NGUIRoot.SetActive(false);
            // Banner state is read before the banners are switched off below, since the active end
            // banner decides whether a reward is paid and where it is read from.
            if (mMiniGame_PrizeWheel_EndBanner.activeSelf || mMiniGame_TreasureHunt_EndBanner.activeSelf || mMiniGame_FruitNinja_EndBanner.activeSelf) {

                mSceneSlotGame.GetSelectedSlotGame().mSlotGameProbabilityController.OnBonusGameEnded();

                // Fruit Ninja keeps its score in FN.GameVariables; the other bonus games share
                // Example_Reward.msGoldCoins.
                if (mMiniGame_FruitNinja_EndBanner.activeSelf) {
                    mDeviceController.OnBonusGameEndedEndBanner(FN.GameVariables.msGameScores);
                    if (FN.GameVariables.msGameScores > 0) {
                        mSceneSlotGame.AcceptGoldAndPlaySound(FN.GameVariables.msGameScores);
                        // Reset after crediting so the same reward is not paid again on a later
                        // Hide.
                        FN.GameVariables.msGameScores = 0;
                    }
                } else {
                    mDeviceController.OnBonusGameEndedEndBanner(Example_Reward.msGoldCoins);
                    if (Example_Reward.msGoldCoins > 0) {
                        mSceneSlotGame.AcceptGoldAndPlaySound(Example_Reward.msGoldCoins);
                        Example_Reward.msGoldCoins = 0;
                    }
                }

                mSceneSlotGame.mBonusGame_UI_TreasureHunt.SetActive(false);
                mSceneSlotGame.mBonusGame_NGUI_PrizeWheel.SetActive(false);

                mMiniGame_FruitNinja_EndBanner.SetActive(false);
                mMiniGame_PrizeWheel_EndBanner.SetActive(false);
                mMiniGame_TreasureHunt_EndBanner.SetActive(false);
            }
            mMiniGame_FruitNinja_StartBanner.SetActive(false);
            mMiniGame_PrizeWheel_StartBanner.SetActive(false);
            mMiniGame_TreasureHunt_StartBanner.SetActive(false);

            // Reported last, once the banners are off.
            mSceneSlotGame.OnSplashHided(mSplashStackIndex);
        }

        /// <summary>
        /// Turns on a win banner and gives each BigWin_WinGoldText under it, inactive ones
        /// included, the current spin win cast to int.
        /// </summary>
        void ActivateWinBanner(GameObject NGUIRoot) {
            NGUIRoot.SetActive(true);
            BigWin_WinGoldText[] texters = NGUIRoot.GetComponentsInChildren<BigWin_WinGoldText>(includeInactive: true);
            foreach (BigWin_WinGoldText texter in texters) {
                texter.SetValues(0, (int)mSceneSlotGame.GetSelectedSlotGame().mCurrentSpinWinGoldAmount);
            }
        }

        /// <summary>
        /// Only the case matching the SplashType runs; an index with no case shows no banner but
        /// still leaves the splash object active.
        /// </summary>
        public void Show(int splashStackIndex) {
            gameObject.SetActive(true);
            mSplashStackIndex = splashStackIndex;
            mOffersTimerButtonController.DisableOffersBanner();

            // Large start value for the countdown in Update; OnAnySplashSendHideEvent brings it to
            // zero early.
            mSplashLifeDownTimer = 100500;

            SplashType splashType = (SplashType)mSplashStackIndex;

            switch (splashType) {
                case SplashType._5InRow:
                    m5InRow_NGUIRoot.SetActive(true);
                    break;
                case SplashType.BigWin_BW_MW_Jp_MJp:
                    if (mIsBW_Debugged || mIsMW_Debugged || mIsJP_Debugged || mIsMJP_Debugged) {
                        if (mIsBW_Debugged)
                            ActivateWinBanner(mBigWin_NGUIRoot);
                        else if (mIsMW_Debugged)
                            ActivateWinBanner(mMegaWin_NGUIRoot);
                        else if (mIsJP_Debugged)
                            ActivateWinBanner(mJackpot_NGUIRoot);
                        else if (mIsMJP_Debugged)
                            ActivateWinBanner(mMegaJackpot_NGUIRoot);
                    } else {
                        // Without forcing flags the game's win popup type decides; any other type
                        // activates no banner.
                        switch (mSceneSlotGame.GetSelectedSlotGame().mWinPopupType) {
                            case SlotGame.WinPopupType.BigWin:
                                ActivateWinBanner(mBigWin_NGUIRoot); break;
                            case SlotGame.WinPopupType.MegaWin:
                                ActivateWinBanner(mMegaWin_NGUIRoot); break;
                            case SlotGame.WinPopupType.JackPot:
                                ActivateWinBanner(mJackpot_NGUIRoot); break;
                            case SlotGame.WinPopupType.MegaJackPot:
                                ActivateWinBanner(mMegaJackpot_NGUIRoot); break;
                            default:
                                break;
                        }
                    }
                    break;
                case SplashType.FreeSpin:
                    mFreeSpin_NGUIRoot.SetActive(true);
                    // All count images are hidden first, so only the one for 3, 4 or 5 spins
                    // shows; other counts show none.
                    mFreeSpinNum3.SetActive(false);
                    mFreeSpinNum4.SetActive(false);
                    mFreeSpinNum5.SetActive(false);

                    int spinsCount = mSceneSlotGame.GetSelectedSlotGame ().mNewFreeSpinCount;

                    switch (spinsCount) {
                        case 3:
                            mFreeSpinNum3.SetActive(true);
                            break;
                        case 4:
                            mFreeSpinNum4.SetActive(true);
                            break;
                        case 5:
                            mFreeSpinNum5.SetActive(true);
                            break;
                        default:
                            break;
                    }
                    break;
                case SplashType.FreeSpinEnd:
                    var game = mSceneSlotGame.GetSelectedSlotGame();
                    FreeSpinEndLableWon.text = game.mFreeSpinTotalWins.ToString();
                    // For example, a total count of 10 gives "10 FREE SPINS COMPLETED!".
                    FreeSpinEndLableSpin.text = game.mFreeSpinTotalCount.ToString() + " FREE SPINS COMPLETED!";
                    mFreeSpinEnd_NGUIRoot.SetActive(true);
                    break;
                case SplashType.BonusGame:
                    // The next bonus game is picked here, before the selection checks below, and
                    // StartBonusGame later starts that same pick.
                    mBonusGames_SelectorUpgrader.PreselectNextBonusGame();

                    msIsMiniGameStartedExitSequence = false;
                    // Set so that the end of the timer starts the bonus game instead of hiding.
                    msIsMiniGameActive = true;

                    if (mBonusGames_SelectorUpgrader.IsSelectedBonusGame_PrizeWheel()) {
                        mMiniGame_PrizeWheel_StartBanner.SetActive(true);
                    }
                    if (mBonusGames_SelectorUpgrader.IsSelectedBonusGame_TreasureHunt()) {
                        mMiniGame_TreasureHunt_StartBanner.SetActive(true);
                    }
                    if (mBonusGames_SelectorUpgrader.IsSelectedBonusGame_FruitNinja()) {
                        mMiniGame_FruitNinja_StartBanner.SetActive(true);
                    }

                    break;
                case SplashType.BonusGameEnd:
                    // Cleared so that the end of the timer goes to Hide, which pays out the reward
                    // shown by the end banner.
                    msIsMiniGameActive = false;
                    msIsMiniGameStartedExitSequence = false;

                    if (mBonusGames_SelectorUpgrader.IsSelectedBonusGame_PrizeWheel()) {
                        mMiniGame_PrizeWheel_EndBanner.SetActive(true);
                    }
                    if (mBonusGames_SelectorUpgrader.IsSelectedBonusGame_TreasureHunt()) {
                        mMiniGame_TreasureHunt_EndBanner.SetActive(true);
                    }
                    if (mBonusGames_SelectorUpgrader.IsSelectedBonusGame_FruitNinja()) {
                        mMiniGame_FruitNinja_EndBanner.SetActive(true);
                    }
                    break;
            }
        }
    }

}
