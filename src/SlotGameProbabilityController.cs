/*
 * Raises the chances of Scatter and Bonus symbols on a SlotGame while that feature has not come up
 * for a while. Each feature has a spin countdown and a time countdown. StartBySlotGame sets base
 * chances and resets both countdowns with ReMutate, and OnSpinnedSlotGame takes one spin off each.
 * UpdateBySlotGame is called per frame; it takes elapsed time off the time countdowns and sets the
 * chance. Once both countdowns of a feature reach zero, the chance rises in three steps with the
 * overdue spins, and OnBonusGameEnded and OnFreeSpinFinished rearm the countdowns.
 */
using UnityEngine;
using System;
using BE;

public class SlotGameProbabilityController : MonoBehaviour
{
    #region BonusGames
    [Header("BONUS (BonusGames) Params")]
    public IntRangeMem mNextBonusGame_SpinsRange;
    public FloatRangeMem mNextBonusGame_TimeRange;
    #endregion

    #region Public Data
    private SlotGame mSlotGame;

    /// Scatters Params.
    [Header("SCATTER (FreeSpin) Params")]
    public IntRangeMem mNextFreeSpin_SpinsRange;
    public FloatRangeMem mNextFreeSpin_TimeRange;
    #endregion

    /// <summary>
    /// When true, UpdateBySlotGame and OnFreeSpinStarted do nothing; spin counting,
    /// OnBonusGameEnded and OnFreeSpinFinished still act.
    /// </summary>
    public bool mServiceIsSuspended { get; set; }

    #region BonusGames
    /// <summary>
    /// Range attributes bound only inspector edits; ChangeBonusSymbolParams and
    /// ChangeScatterSymbolParams accept any values.
    /// </summary>
    [Range(1, 10)]
    public int mNoBonusGame_SymbolBonusChance = 2;

    [Range(7, 15)]
    [Header("First iteration 1..2 extra spins MUST Play BonusGame chance")]
    public int mBonusGame_SymbolBonusChance_1_2 = 9;

    [Header("Second iteration 3..5 extra spins MUST Play BonusGame chance")]
    [Range(10, 20)]
    public int mBonusGame_SymbolBonusChance_3_5 = 13;

    [Range(15, 30)]
    [Header("Third iteration 6..+inf extra spins MUST Play BonusGame chance")]
    public int mBonusGame_SymbolBonusChance_6_inf = 20;
    #endregion

    #region FreeSpins
    [Range(1, 10)]
    public int mNoFreeSpin_SymbolScatterChance = 2;

    [Range(1, 10)]
    public int mInFreeSpin_SymbolScatterChance = 6;

    [Range(7, 15)]
    [Header("First iteration 1..2 extra spins MUST FreeSpin chance")]
    public int mFreeSpin_SymbolScatterChance_1_2 = 9;

    [Header("Second iteration 3..5 extra spins MUST FreeSpin chance")]
    [Range(10, 20)]
    public int mFreeSpin_SymbolScatterChance_3_5 = 13;

    [Header("Third iteration 6..+inf extra spins MUST FreeSpin chance")]
    [Range(15, 30)]
    public int mFreeSpin_SymbolScatterChance_6_inf = 20;
    #endregion

    #region Public Logic

    /// <summary>
    /// Must run before the other methods, which use mSlotGame.
    /// </summary>
    public void StartBySlotGame(SlotGame slotGame)
    {
        mServiceIsSuspended = false;
        mSlotGame = slotGame;

        // Set First Scatter and Wild Symbols.
        mSlotGame.SetSymbolFromTableByType_Chance(SymbolType.Scatter, mNoFreeSpin_SymbolScatterChance);
        mSlotGame.SetSymbolFromTableByType_Chance(SymbolType.Bonus, mNoBonusGame_SymbolBonusChance);

        // ~ Bonus ~
        mNextBonusGame_TimeRange.ReMutate();
        mNextBonusGame_SpinsRange.ReMutate();

        // ~ FreeSpin ~
        mNextFreeSpin_SpinsRange.ReMutate();
        mNextFreeSpin_TimeRange.ReMutate();
    }

    /// <summary>
    /// Counts keep falling below zero; the negative value measures how many spins are overdue.
    /// </summary>
    public void OnSpinnedSlotGame()
    {
        // ~ Bonus ~
        mNextBonusGame_SpinsRange.AddToCurrent(-1);
        
        // ~ FreeSpin ~
        mNextFreeSpin_SpinsRange.AddToCurrent(-1);
    }
    public void OnBonusGameEnded()
    {
        mNextBonusGame_SpinsRange.ReMutate();
        mNextBonusGame_TimeRange.ReMutate();
    }
    public void OnFreeSpinStarted()
    {
        if (mServiceIsSuspended)
            return;

        mSlotGame.SetSymbolFromTableByType_Chance(SymbolType.Scatter, mInFreeSpin_SymbolScatterChance);
    }
    public void OnFreeSpinFinished()
    {
        mNextFreeSpin_SpinsRange.ReMutate();
        mNextFreeSpin_TimeRange.ReMutate();
        mSlotGame.SetSymbolFromTableByType_Chance(SymbolType.Scatter, mNoFreeSpin_SymbolScatterChance);
    }
    public void UpdateBySlotGame()
    {
        if (mServiceIsSuspended)
            return;

        Update_BonusSymbol();
        Update_ScatterSymbol();
    }

    private void Update_ScatterSymbol()
    {
        mNextFreeSpin_TimeRange.AddToCurrent(-Time.deltaTime);

        // During a free spin the time countdown still falls, but the in-free-spin chance is used
        // and the escalation is skipped.
        if (mSlotGame.IsInFreeSpin())
        {
            mSlotGame.SetSymbolFromTableByType_Chance(SymbolType.Scatter, mInFreeSpin_SymbolScatterChance);
            return;
        }

        int symbolChance = mNoFreeSpin_SymbolScatterChance;
        int spinsMem = mNextFreeSpin_SpinsRange.GetMemory();

        // Tiers by spin memory: 0 to -2 uses the first chance, -3 to -5 the second, and -6 or
        // lower the third. Example: -4 fails -4 >= -2, passes -4 >= -5, so the 3_5 chance applies.
        if (mNextFreeSpin_TimeRange.GetMemory() <= 0f && spinsMem <= 0)
        {
            if (spinsMem >=- 2)
            {
                symbolChance = mFreeSpin_SymbolScatterChance_1_2;
            }
            else if (spinsMem >=- 5)
            {
                symbolChance = mFreeSpin_SymbolScatterChance_3_5;
            }
            else
            {
                symbolChance = mFreeSpin_SymbolScatterChance_6_inf;
            }
        }

        mSlotGame.SetSymbolFromTableByType_Chance(SymbolType.Scatter, symbolChance);
    }
    private void Update_BonusSymbol()
    {
        int symbolChance = mNoBonusGame_SymbolBonusChance;
        int spinsMem = mNextBonusGame_SpinsRange.GetMemory();

        // Same tiers as for Scatter but with no free-spin case; the raised chance stays until
        // OnBonusGameEnded rearms the countdowns.
        if (mNextBonusGame_TimeRange.GetMemory() <= 0f && spinsMem <= 0)
        {
            if (spinsMem >=- 2)
            {
                symbolChance = mBonusGame_SymbolBonusChance_1_2;
            }
            else if (spinsMem >=- 5)
            {
                symbolChance = mBonusGame_SymbolBonusChance_3_5;
            }
            else
            {
                symbolChance = mBonusGame_SymbolBonusChance_6_inf;
            }
        }

        mSlotGame.SetSymbolFromTableByType_Chance(SymbolType.Bonus, symbolChance);
        // Time is taken off after the chance is set, while the Scatter update takes it off first.
        mNextBonusGame_TimeRange.AddToCurrent(-Time.deltaTime);
    }
    #endregion

    #region Properties
    public void ChangeBonusSymbolParams(int noBonusGameChance, int BGChance_1_2, int BGChance_3_5, int BGChance_6_inf, FloatRange timeRange, IntRange spisRange)
    {
        // Builds new range objects from the given ranges without calling ReMutate; the new chances
        // apply from the next UpdateBySlotGame.
        mNextBonusGame_TimeRange = new FloatRangeMem(timeRange);
        mNextBonusGame_SpinsRange = new IntRangeMem(spisRange);
        mNoBonusGame_SymbolBonusChance = noBonusGameChance;
        mBonusGame_SymbolBonusChance_1_2 = BGChance_1_2;
        mBonusGame_SymbolBonusChance_3_5 = BGChance_3_5;
        mBonusGame_SymbolBonusChance_6_inf = BGChance_6_inf;
    }
    public void ChangeScatterSymbolParams(int noFreeSpinChance, int inFreeSpinChance, int FSChance_1_2, int FSChance_3_5, int FSChance_6_inf, FloatRange timeRange, IntRange spisRange)
    {
        mNextFreeSpin_TimeRange = new FloatRangeMem(timeRange);
        mNextFreeSpin_SpinsRange = new IntRangeMem(spisRange);
        mNoFreeSpin_SymbolScatterChance = noFreeSpinChance;
        mInFreeSpin_SymbolScatterChance = inFreeSpinChance;
        mFreeSpin_SymbolScatterChance_1_2 = FSChance_1_2;
        mFreeSpin_SymbolScatterChance_3_5 = FSChance_3_5;
        mFreeSpin_SymbolScatterChance_6_inf = FSChance_6_inf;
    }
    #endregion
}
