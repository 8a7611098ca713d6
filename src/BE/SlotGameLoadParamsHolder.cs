/*
 * Exposes the SlotGameLoadParams array through a static GetInstance and, on Awake, registers
 * itself with Utility and calls StartByHolder on each entry.
 */
using UnityEngine;
using Data;

namespace BE
{
    public class SlotGameLoadParamsHolder : MonoBehaviour
    {
        private static SlotGameLoadParamsHolder msThis = null;

        [Space(10)]
        public SlotGameLoadParams[] mSlotGameLoadParams; 

        public static SlotGameLoadParamsHolder GetInstance()
        {
	        // The first lookup is cached in msThis, and later calls reuse it.
	        return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<SlotGameLoadParamsHolder>());
        }

        private void OnDestroy()
        {
	        Utility.OnDestroySingleton<SlotGameLoadParamsHolder>(this, ref msThis);
        }

        private void Awake()
        {
	        Utility.OnAwakeSingleton<SlotGameLoadParamsHolder>(this, ref msThis);

            foreach (var p in mSlotGameLoadParams)
            {
                p.StartByHolder();
            }
        }
    }
}
