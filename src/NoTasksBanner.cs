/*
 * A scene-singleton banner. While visible, it refreshes a countdown label every frame and hands
 * over to the tasks banner as soon as the tasks controller reports unrewarded tasks.
 */
using UnityEngine;

  public class NoTasksBanner : MonoBehaviour
  {
  
    private static NoTasksBanner msThis;

    public static NoTasksBanner GetInstance()
    {
      // Caches the first scene lookup. Awake may also register the instance through
      // OnAwakeSingleton.
      return msThis ?? 
        (msThis = FindObjectOfType<NoTasksBanner>());
    }

    public GameObject mRoot;
    public UILabel mDowntimer;
    private TasksController mTaskCtrl;

    void OnDestroy()
    {
      Utility.OnDestroySingleton<NoTasksBanner>(this, ref msThis);
    }

    void Awake()
    {
      mTaskCtrl = TasksController.GetInstance();
      Utility.OnAwakeSingleton<NoTasksBanner>(this, ref msThis);
      // The banner starts hidden, so Update does nothing until ShowBanner is called.
      HideBanner();
    }

    void Update()
    {
      if (!IsShowingBanner())
        return;

      mDowntimer.text = TasksController.GetInstance().GetDailyTaskDowntimerString();

      // Hiding first makes IsShowingBanner false, so this handoff runs once per showing.
      if (mTaskCtrl.HasUnrewardedTasks())
      {
        HideBanner();
        mTaskCtrl.ShowTasksBanner();
      }
    }

    public void ShowBanner()
    {
       mRoot.SetActive(true);
    }

    public void HideBanner()
    {
      mRoot.SetActive(false);
    }

    /// <summary>
    /// Uses activeInHierarchy, so a disabled parent also counts as not showing.
    /// </summary>
    public bool IsShowingBanner() { return mRoot.activeInHierarchy; }



  }
