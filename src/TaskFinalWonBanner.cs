/*
 * Singleton banner that shows the daily missions' total gold reward. It counts a gold label up
 * from 0 to the reward and alternates two light objects. It also starts a gold-coin particle burst
 * after a delay and hides itself after mShowtime. ShowBanner starts all of this timing as
 * coroutines, and HideBanner stops them.
 */
using UnityEngine;
using System.Collections;
using BE;

  public class TaskFinalWonBanner : MonoBehaviour
  {
  
    private static TaskFinalWonBanner msThis;

    public static TaskFinalWonBanner GetInstance()
    {
      return msThis ?? 
        (msThis = FindObjectOfType<TaskFinalWonBanner>());
    }


    public UILabel mGoldText;
    public GameObject mRoot;
    public GameObject[] mWinLumps;
    public float mSwitchWinLumpsDelay = 1f;
    public float mLaunchGoldCoinsDelay = 1f;
    public float mGoldCoinsEmissionTime = 2f;
    public float mShowtime = 5f;
    /// <summary>
    /// Counts the shown amount toward its target. Update advances it and writes it out as an int.
    /// </summary>
    private BE.InertNumber mGoldInert;

    public bool IsShowingBanner() { return mRoot.activeInHierarchy; }

    public void HideBanner()
    {
      // Stopping the coroutines keeps a pending delayed hide, coin launch or light toggle from
      // firing after the banner is hidden.
      StopAllCoroutines();
      mRoot.SetActive(false);
    }

    void OnDestroy()
    {
      Utility.OnDestroySingleton<TaskFinalWonBanner>(this, ref msThis);
    }

    void Awake()
    {
      mGoldInert = new BE.InertNumber(0, "#", 0, 1.005001005e+11);
      Utility.OnAwakeSingleton<TaskFinalWonBanner>(this, ref msThis);
      HideBanner();
    }

    void Update()
    {
      if (!IsShowingBanner())
        return;

      mGoldInert.Update();
      // The int cast truncates the fraction, so 99.7 is shown as $ 99.
      mGoldText.text = "$ " + (int)(mGoldInert.Current());
    }

    public void ShowBanner()
    {
      // Init anew
      mGoldInert = new InertNumber(0, "#", 0, 1.005001005e+11);
      mGoldInert.ChangeTo(TasksController.GetInstance().GetDailyMissionsTotalGoldReward());
      
      StartCoroutine(DelayedLaunchGoldCoins());
      StartCoroutine(DelayedHideBanner());
      StartCoroutine(LoopedLights());

      mRoot.SetActive(true);
      // Needs at least two light objects. They start in opposite states and LoopedLights flips
      // both, so exactly one is on at a time.
      mWinLumps[0].SetActive(true);
      mWinLumps[1].SetActive(false);

      mGoldText.text = "$ 0";
    }

    IEnumerator LoopedLights()
    {
      // Loops until HideBanner stops all coroutines, flipping the lights every
      // mSwitchWinLumpsDelay seconds.
      while (true)
      {
        yield return new WaitForSeconds(mSwitchWinLumpsDelay);
        mWinLumps[0].SetActive(!mWinLumps[0].activeSelf);
        mWinLumps[1].SetActive(!mWinLumps[1].activeSelf);
      }
    }

    IEnumerator DelayedLaunchGoldCoins()
    {
      yield return new WaitForSeconds(mLaunchGoldCoinsDelay);
      GoldCoinsPSCtrl.GetInstance().EmitDailyTasks(mGoldCoinsEmissionTime);
    }

    IEnumerator DelayedHideBanner()
    {
      yield return new WaitForSeconds(mShowtime);
      HideBanner();
    }

  }
