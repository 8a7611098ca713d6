/*
 * A Unity component that tallies the gold won in a bonus mini-game and runs its exit.
 * CollectReward asks the BonusGames_SelectorUpgrader for the chosen reward's coin value, adds it
 * to a static running total, reports the total as text through _OnResult and plays a sound.
 * ShowPopUpDelayed waits, then either opens the ads pop-up or starts a delayed exit. The exit
 * stops the game, shows the total in winCoins and activates the splash. The static flag
 * SlotSplashSystem.msIsMiniGameStartedExitSequence stops the pop-up from reopening once the exit
 * has begun.
 */
using UnityEngine;
using System.Collections;
using BE;

public class Example_Reward : MonoBehaviour
{
	public I2.MiniGames.MiniGame	_Game;
	
	public I2.MiniGames.MiniGame_Controller minigController;
	public SlotSplashSystem splash;
	public GameObject ShowADs_popup;
	public UILabel winCoins;
	
	public I2.MiniGames.UnityEventString			_OnResult = new I2.MiniGames.UnityEventString();
	
	public float mDelayedPopUpTimeDelay = 0.7f;
	
	/// <summary>
	/// Static, so every instance shares it, and it keeps its value until ResetScore sets it to
	/// zero.
	/// </summary>
	public static int msGoldCoins = 0;
	

	/// <summary>
	/// Index selects from _Game.mActiveSelectableRewards, so an out-of-range index throws.
	/// </summary>
	public void CollectReward( int Index )
	{
		CollectReward(_Game.mActiveSelectableRewards[ Index ]);
	}
	
	public void CollectReward( I2.MiniGames.MiniGame_Reward reward )
	{
        int lAddForThisReward = 0;
        BonusGames_SelectorUpgrader lBonusGameSelectorUpgrader_RefScript = BonusGames_SelectorUpgrader.GetInstance();
        // If neither the prize wheel nor the treasure hunt is selected, the method logs an error
        // and adds nothing.
        if (lBonusGameSelectorUpgrader_RefScript.IsSelectedBonusGame_PrizeWheel())
        {
            lAddForThisReward = lBonusGameSelectorUpgrader_RefScript.GetI2_PrizeWheel_RewardPerLevel(reward);
        }
        else if (lBonusGameSelectorUpgrader_RefScript.IsSelectedBonusGame_TreasureHunt())
        {
            lAddForThisReward = lBonusGameSelectorUpgrader_RefScript.GetI2_TreasureHunt_RewardPerLevel(reward);
        }
        else 
        {
            Utility.DebugError("Example_Reward::CollectReward #1");
            return;
        }

        // Zero or negative values are ignored, so the event and the sound fire only on a real
        // gain.
        if(lAddForThisReward <= 0)
        {
            return;
        }

        msGoldCoins += lAddForThisReward;
		#region INVOKE EVENT
		_OnResult.Invoke(msGoldCoins.ToString());
		#endregion

        SoundSystem.GetInstance().SoundPlay_GoldAchieved();
	}

    public void ResetScore()
    {
        // Skipped when this bonus game already showed an ad in this sequence, so a replay after
        // the ad keeps the coins won before it.
        if (ShowAds_BonusGames_or_MiniGames.GetInstance().IsShowedThisBonusGame_OnThisGameSequenceAds())
        {
            return;
        }
        
        msGoldCoins = 0;
        #region INVOKE EVENT
        _OnResult.Invoke(msGoldCoins.ToString());
        #endregion
    }

    #region SHOW ADS POP UP
    public void ShowPopUpDelayed()
    {
        StartCoroutine(ShowPopUpDelayedInner());
    }

    System.Collections.IEnumerator ShowPopUpDelayedInner()
    {
        yield return new WaitForSeconds(mDelayedPopUpTimeDelay);
        
        ShowPopUp();
    }

    void ExitBonusGameDelayed_AND_DisableShowADsPopUp()
    {
        SlotSplashSystem.msIsMiniGameStartedExitSequence = true;
        ShowADs_popup.SetActive(false);
        ExitBonusGameDelayed();
    }

    void ShowPopUp()
    {
        if (ShowADs_popup.activeSelf
            ||
            SlotSplashSystem.msIsMiniGameStartedExitSequence
            )
        {
            return;
        }
        
        // This is the limit passed to CanShowBonusGamesAds: the prize wheel uses its per-run
        // maximum, and the treasure hunt and any other game use 1.
        int lShowPopUpReplayMinigame_if = 1;
        if (this.minigController._Game is I2.MiniGames.PrizeWheel)
        {
            lShowPopUpReplayMinigame_if = ShowAds_BonusGames_or_MiniGames.GetInstance().mMaximumAdsShow_Per1GameRun_PrizeWheel;
        }
        if (this.minigController._Game is I2.MiniGames.TreasureHunt)
        {
            lShowPopUpReplayMinigame_if = 1;
        }
        if (ShowAds_BonusGames_or_MiniGames.GetInstance().CanShowBonusGamesAds(lShowPopUpReplayMinigame_if))
        {
            ShowADs_popup.SetActive(true);
        }
        else 
        {
            SlotSplashSystem.msIsMiniGameStartedExitSequence = true;
            // When no ad is allowed, the pop-up is hidden and the exit runs after a delay.
            ExitBonusGameDelayed_AND_DisableShowADsPopUp();
        }
    }


    #endregion

    #region EXIT POP UP
    public void ExitBonusGame()
    {
        // The flags are set before stopping the game, so a pending ShowPopUp returns without
        // opening the pop-up.
        SlotSplashSystem.msIsMiniGameStartedExitSequence = true;
        SlotSplashSystem.msIsMiniGameActive = false;


        minigController.StopGame();
        winCoins.text = msGoldCoins.ToString();
        splash.gameObject.SetActive(true);
    }

    public void ExitBonusGameDelayed()
    {
        SlotSplashSystem.msIsMiniGameStartedExitSequence = true;
        StartCoroutine(ExitBonusGameDelayedInner());
    }

    System.Collections.IEnumerator ExitBonusGameDelayedInner()
    {
        SlotSplashSystem.msIsMiniGameStartedExitSequence = true;
        // With no ad shown, the exit comes mDelayedPopUpTimeDelay plus 0.75 s after
        // ShowPopUpDelayed; with the defaults that is 0.7 + 0.75 = 1.45 s.
        yield return new WaitForSeconds(0.75f);

        ExitBonusGame();
    }

    #endregion
    
    
}
