/*
 * Holds per-difficulty generation parameters for each kind of task and draws one task from them at
 * random. BuildRandomTask asks each parameter set to Build a task and puts every non-null result
 * into a pool. It then returns the pool entry at a random index. In debug mode only the
 * spins-count parameters are consulted. The class is serializable, so its fields can be filled in
 * the Unity inspector.
 */
using UnityEngine;
using System.Collections.Generic;
using BE;

[System.Serializable]
public class DifficultyTasksUnit
{
  public string name;

	[Header("-------------------------------------------")]	
  public Task_TotalSpinsCount.GenParams            mTask_SpinsCount_GP;
  [Header("-------------------------------------------")]
  public Task_TotalSlotWins.GenParams              mTask_TotalSlotWins_GP;
  [Header("-------------------------------------------")]
  public Task_TotalEnterBonusGames.GenParams       mTask_TotalEnterBonusGames_GP;
  [Header("-------------------------------------------")]
  public Task_TotalEnterFreeSpins.GenParams        mTask_TotalEnterFreeSpins_GP;
  [Header("-------------------------------------------")]
  public Task_TotalExtraRoundsBonusGames.GenParams  mTask_TotalExtraRoundsBonusGames_GP;
  [Header("-------------------------------------------")]
  public Task_TotalWinLines.GenParams              mTask_TotalWinLines_GP;
  [Header("-------------------------------------------")]
  public Task_TotalCardGameX2X4Rounds.GenParams    mTask_TotalCardGameX2X4Rounds_GP;
  [Header("-------------------------------------------")]
  [Header("Temprorarly unused")]
  public Task_TotalBet.GenParams                  mTask_TotalBet_GP;


  /// <summary>
  /// Skips null results, so a parameter set whose Build yields no task simply stays out of the
  /// pool.
  /// </summary>
  private static void CollectTaskTo(List<Task> tasksPoolList, Task task)
  {
    // null hells no
    if (task != null)
      tasksPoolList.Add (task);
  }

  /// <summary>
  /// isDebugged narrows the pool to the spins-count task, and it is also passed on to each Build
  /// call.
  /// </summary>
  public Task BuildRandomTask(bool isDebugged)
  {
    var tasksPoolList = new List<Task>();

    if (isDebugged)
    {
      CollectTaskTo(tasksPoolList, mTask_SpinsCount_GP.Build(isDebugged));
    }
    else
    {
      CollectTaskTo(tasksPoolList, mTask_SpinsCount_GP.Build(isDebugged));
      CollectTaskTo(tasksPoolList, mTask_TotalBet_GP.Build(isDebugged));
      CollectTaskTo(tasksPoolList, mTask_TotalSlotWins_GP.Build(isDebugged));

      CollectTaskTo(tasksPoolList, mTask_TotalEnterBonusGames_GP.Build(isDebugged));
      CollectTaskTo(tasksPoolList, mTask_TotalEnterFreeSpins_GP.Build(isDebugged));

      CollectTaskTo(tasksPoolList, mTask_TotalExtraRoundsBonusGames_GP.Build(isDebugged));
      CollectTaskTo(tasksPoolList, mTask_TotalWinLines_GP.Build(isDebugged));
      CollectTaskTo(tasksPoolList, mTask_TotalCardGameX2X4Rounds_GP.Build(isDebugged));
    }

    // The pool must hold at least one task. If every Build returned null, this check fails before
    // any index is drawn.
    Utility.Must(tasksPoolList.Count > 0, "No Info");
    // The index range is 0 to Count-1 inclusive. With three collected tasks, for example, it picks
    // 0, 1 or 2.
    var taskFromPoolIndex = Utility.RandIntInclusuive(0, tasksPoolList.Count-1);
    return tasksPoolList[taskFromPoolIndex];
  }
}
