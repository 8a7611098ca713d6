/*
 * Holds the set of daily tasks and saves and restores it as one string. Each task is serialized to
 * its own XML key-value string, and the strings are joined with '#'. Deserialize splits on '#',
 * rebuilds each task and requires each task's id to equal its position. BuildNewTaskGroup also
 * stores the group's end time. The constructor tells each task its position and asks the
 * notification manager to process notifications.
 */
using UnityEngine;
using System.Text;
using System;


  public class TaskGroup
  {
    public Task[] mTasks { get; private set; }

    #region Construct/Deserialize/Serialix

    private TaskGroup(Task[] tasks, int usedCount)
    {
      // usedCount may be smaller than the array, so only the first usedCount tasks are kept. For
      // example, 5 tasks with usedCount 3 keep indexes 0 to 2.
      Utility.Must(usedCount <= tasks.Length, "No Info");
      mTasks = new Task[usedCount];
      for (int i=0; i<usedCount; i++)
      {
        mTasks[i] = tasks[i];
        mTasks[i].SetTaskIndex(i);
      }

      NotificationManager.GetInstance().ProcessNotifications();
    }

    public static TaskGroup BuildNewTaskGroup(Task[] tasks, int usedCount)
    {
      // The end time is now plus the controller's offset in seconds, and it is saved before the
      // group is built.
      DateTime endTime = DateTime.Now.AddSeconds (TasksController.GetInstance().GetNextDailyTaskOffsetSeconds());
      PlayerPrefsTasks.SetDailyTasks_EndDate(endTime);
      return new TaskGroup(tasks, usedCount);
    }

    public static TaskGroup Deserialize(string XMLDataPack)
    {
      // Entries are split on '#', so no serialized task string may contain '#' itself.
      var parts = XMLDataPack.Split('#');
      for (int i=0; i<parts.Length; i++)
        parts[i] = parts[i].Trim();
      
      if (parts.Length <= 0)
      {
        Utility.DebugWarningNoBreak("TaskGroup::Deserialize can't read Tasks! #1");
        return null;
      }

      try
      {
        var tasks = new Task[parts.Length];

        for (int i=0; i<tasks.Length; i++)
        {
          tasks[i] = Task.Deserialize(parts[i]);
          // Ids must run 0, 1, 2 and so on, in order. A group whose third entry carries id 5 is
          // rejected as a whole. This path returns null without deleting the stored data, unlike
          // the exception path.
          if (tasks[i].mTaskId != i)
          {
            Utility.DebugWarningNoBreak("TaskGroup::Deserialize can't read Tasks! #2");
            return null;
          }
        
        }

        return new TaskGroup(tasks, tasks.Length);  
      }
      catch (Exception)
      {
        // Any exception thrown while rebuilding the tasks clears both saved keys, so the same data
        // is not read again.
        PlayerPrefsTasks.KillCurrentDailyTaskGroup();
        PlayerPrefsTasks.KillDailyTasks_EndDate();
         
        Utility.DebugWarningNoBreak("TaskGroup::Deserialize can't read Tasks! #3");
        return null;
      }

    }

    public void SerializeAndSave()
    {
      var buf = new StringBuilder(2048);
      var dataPack = new string[mTasks.Length];
      for (int i=0; i<dataPack.Length; i++)
      {
        // Each task gets its own exporter, so the XML strings stay separate before they are
        // joined.
        var ex = new SimpleXMLKeyValueExporter (true);
        mTasks[i].Serialize(ex);
        dataPack[i] = ex.ToXML();
        buf.Append (dataPack[i]);

        // The separator goes only between entries, so three tasks give a#b#c with no trailing '#'.
        // This matches the Split in Deserialize.
        if (i < dataPack.Length-1)
          buf.Append("#");
      }

      PlayerPrefsTasks.SetCurrentDailyTaskGroup(buf.ToString());
    }

    #endregion
  
    // Accessors
    public int GetCompletedTasksCount_Except0Task()
    {
      int num = 0;
      // Starts at 1, leaving the task at index 0 out of the count.
      for (int i=1; i<mTasks.Length; i++)
      {
        if (mTasks[i].IsCompleted())
          num++; 
      }

      return num;
    }

    public bool HasCompletedNotAwarded()
    {
      foreach (var task in mTasks)
      {
        if (task.CanPerformReward())
          return true;
      }

      return false;
    }

    public bool HasIncompletedTask()
    {
      foreach (var task in mTasks)
      {
        if (!task.IsCompleted())
          return true;
      }

      return false;
    }

    /// <summary>
    /// Checks only mIsGoldRewarded, so a task that is not yet completed also counts as unrewarded.
    /// An empty group returns false.
    /// </summary>
    public bool HasUnrewardedTasks()
    {
      foreach (var task in mTasks)
      {
        if (!task.mIsGoldRewarded)
          return true;
      }

      return false;
    }

  }
