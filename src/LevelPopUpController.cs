/*
 * Drives the level-up popup through a lazily found singleton. Opening the popup fills in the level
 * number, the gold reward and whether a new bet unlocked. Closing it credits the level-up gold to
 * the slot scene.
 */
using UnityEngine;
using BE;

public class LevelPopUpController : MonoBehaviour
{
    private static LevelPopUpController msThis;

    public static LevelPopUpController GetInstance()
    {
        // Searches the scene only while no instance is cached.
        return msThis ?? (msThis = FindObjectOfType<LevelPopUpController>());
    }

    // - PUBLIC FIELDS -

    public GameObject mLevelPopUpUIRoot;
    public UIButton mLevelUp_PopUp_ButtonCollect;
    
    public UILabel mLevelIndex_Text;
    public UILabel mBonusCoins_Text;

    public UILabel mBetOpenedValue_Text;
    public GameObject mBetNotOpened_UIRoot;
    public GameObject mBetOpened_UIRoot;

    /// <summary>
    /// Cached when the popup opens, for callers of GetCurrentLevelGoldReward.
    /// </summary>
    int mCurrentLevelGoldReward;

    public int GetCurrentLevelGoldReward() { return mCurrentLevelGoldReward; }


    void OnDestroy()
    {
        Utility.OnDestroySingleton(this, ref msThis);
    }

    void Awake()
    {
        Utility.OnAwakeSingleton(this, ref msThis);
    }

    // - PUBLIC METHODS -

    public bool IsActive()
    {
        return mLevelPopUpUIRoot.activeSelf;
    }

    public void SetActive_ButtonCollect(bool value)
    {
        mLevelUp_PopUp_ButtonCollect.enabled = value;
    }

    public void SetActive_PopUp(bool value)
    {
        // Returns early when the popup is already in the requested state, so gold is credited only
        // on an actual change from shown to hidden.
        if (mLevelPopUpUIRoot.activeSelf == value)
            return;

        // Hides both bet panels first so that, when the popup opens, exactly one of them is shown.
        mBetOpened_UIRoot.SetActive(false);
        mBetNotOpened_UIRoot.SetActive(false);

        mLevelPopUpUIRoot.SetActive(value);

        if(value)
        {
            var levelIndex = PlayerPrefsUtility.GetInt_LevelPlaying_UNSAFE();
            mLevelIndex_Text.text = levelIndex.ToString();

            mCurrentLevelGoldReward = LevelSystem.GetInstance().GetGoldBonusPer_LevelPopUp();
            mBonusCoins_Text.text = mCurrentLevelGoldReward.ToString();

            var betValue = SceneSlotGame.GetInstance().GetSelectedSlotGame().IsCurrentLevelAllowsNewBet();
            // A value of zero or less shows the panel for no new bet; a positive value shows that
            // value as the newly unlocked bet.
            if(betValue <= 0)
                mBetNotOpened_UIRoot.SetActive(true);
            else
            {
                mBetOpened_UIRoot.SetActive(true);
                mBetOpenedValue_Text.text = betValue.ToString();
            }
        }
        else
        {
            // The gold amount is fetched again from LevelSystem at close time rather than read
            // from mCurrentLevelGoldReward.
            SceneSlotGame.GetInstance().AcceptGold(LevelSystem.GetInstance().GetGoldBonusPer_LevelPopUp());
        }
    }
}
