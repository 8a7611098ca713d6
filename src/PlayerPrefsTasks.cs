/*
 * Keeps the daily tasks' end time and the serialized current task group in PlayerPrefs under fixed
 * keys. Each has a setter, a deleter and a reader.
 */
using UnityEngine;
using System;

  public static class PlayerPrefsTasks
  {
    private const string mcDailyTasks_TaskGroupKey = "DailyTasks_TaskGroup_v1";
    private const string mcDailyTasks_EndDateKey = "DailyTasks_EndDate_v1";

    //---

    public static void SetDailyTasks_EndDate(DateTime time)
    {
      // DateTime.ToBinary packs the ticks together with the Kind into a long. GetDailyTaks_EndDate
      // reads it back with FromBinary.
      PlayerPrefsUtility.SetLong(mcDailyTasks_EndDateKey, time.ToBinary());
    }

    public static void KillDailyTasks_EndDate()
    {
      PlayerPrefs.DeleteKey(mcDailyTasks_EndDateKey);
    }

    public static DateTime GetDailyTaks_EndDate()
    {
      if (PlayerPrefs.HasKey(mcDailyTasks_EndDateKey))
        return DateTime.FromBinary(PlayerPrefsUtility.GetLong(mcDailyTasks_EndDateKey, 0));

      // With no stored end date, the reader returns a time one day, one hour, one minute and one
      // second before now, which is already in the past.
      var defDateTime = DateTime.Now; 
      defDateTime = defDateTime.Subtract(new TimeSpan (1, 1, 1, 1));
      return defDateTime;
    }


    //---


    public static void SetCurrentDailyTaskGroup(string data)
    {
      PlayerPrefs.SetString(mcDailyTasks_TaskGroupKey, data);
    }

    public static void KillCurrentDailyTaskGroup()
    {
      PlayerPrefs.DeleteKey(mcDailyTasks_TaskGroupKey);
    } 

    public static TaskGroup GetCurrentDailyTaskGroup()
    {
      // Returns null when nothing is stored. TaskGroup.Deserialize may also return null, and on a
      // parse exception it deletes both keys.
      if (PlayerPrefs.HasKey(mcDailyTasks_TaskGroupKey))
        return TaskGroup.Deserialize (PlayerPrefs.GetString(mcDailyTasks_TaskGroupKey));

      return null;
    }

  }
