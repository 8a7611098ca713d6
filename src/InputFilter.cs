/*
 * Decides every frame whether the listed GraphicRaycasters may take UI input, and sets their
 * enabled flag to match. Input is off when the splash-banner flag or the lobby flag has disabled
 * it, or when any inspector-listed blocker object is itself active. Raycasters are registered
 * through AddBlockedGR and RemoveBlockedGR, and GetInstance finds the scene instance lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Class designed to block and filter input operations (input can be combined from different sources)
public class InputFilter : MonoBehaviour 
{
    #region Static Instance
    static InputFilter msThis;
    public static InputFilter GetInstance()
    {
        return msThis ?? (msThis = UnityEngine.Object.FindObjectOfType<InputFilter>());
    }
    #endregion

	#region Interface Data - Inspector
	[Header("If any GO is active - it blocks UnityUI Canvas")]
	public GameObject[] mSlotGameInputBlockers;


	[Header("SlotGame Graphic RayCaster (Input)")]
	[Space(10)]
	public List<UnityEngine.UI.GraphicRaycaster> mBlockedGRs;
	#endregion

	#region MonoBehaviour
	void OnDestroy()
	{
		Utility.OnDestroySingleton(this, ref msThis);
	}
	void Awake()
	{
		Utility.OnAwakeSingleton(this, ref msThis);
		mDisabledInputByLobby = false;
		mDisabledInputByASBC = false;
	}
	#endregion

	#region Main Logic
    public void AddBlockedGR(UnityEngine.UI.GraphicRaycaster GR)
    {
		// A raycaster is added at most once, and null is ignored.
		if (GR != null && mBlockedGRs.Find((GRDelegate) => { return GRDelegate == GR; }) == null)
			mBlockedGRs.Add(GR);
    }
    public void RemoveBlockedGR(UnityEngine.UI.GraphicRaycaster GR)
    {
		if (GR != null)
			mBlockedGRs.RemoveAll((GRDelegate) => { return GRDelegate == GR; });
    }






	#region Target is 'AfterSplashBanner' behaviour
	bool mDisabledInputByASBC = false;
	public void AfterSplashBanner_InputEnable(bool value)
	{
		mDisabledInputByASBC = !value;
	}
	#endregion 'AfterSplashBanner' behaviour

	#region Target is Lobby behaviour
	bool mDisabledInputByLobby = false;
	public void Lobby_InputEnable(bool value)
	{
		mDisabledInputByLobby = !value;
	}
	#endregion Lobby behaviour





    void Update()
    {
		bool enableInput = !mDisabledInputByASBC && !mDisabledInputByLobby;
		// From inspector defined additional blockers on SlotGame GO's 
		if (enableInput)
		{
			for (int i = 0; i < mSlotGameInputBlockers.Length; ++ i)
			{
				GameObject GO = mSlotGameInputBlockers[i];
				// activeSelf reads the object's own flag, so a blocker under an inactive parent
				// still blocks input.
				if (GO == null || !GO.activeSelf)
					continue;
				enableInput = false;
				break;
			}
		}
        // All blocked Graphic RayCaster's should be in sync with our calculation
		foreach (var GR in mBlockedGRs)
		{
			// This is applied every frame, so a raycaster that other code enabled is switched back
			// to match this result.
			GR.enabled = enableInput;
		}
    }
	#endregion
}
