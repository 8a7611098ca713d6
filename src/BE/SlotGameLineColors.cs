/*
 * A scene singleton that supplies pay-line colours. Each line index maps cyclically onto one of
 * the configured ramps and gets a random blend between that ramp's two colours.
 */
using Data;
using UnityEngine;

namespace BE
{
    public class SlotGameLineColors : MonoBehaviour
    {
        private static SlotGameLineColors msThis = null;

        [System.Serializable]
        public class ColorRamp
        {
            public Color c1;
            public Color c2;

            public Color GetBlend()
            {
                // Rand01 is the lerp factor, so repeated calls for the same ramp can give
                // different shades.
                return Color.Lerp(c1, c2, Utility.Rand01());
            }
        }
        public ColorRamp[] mLerps;

        public static SlotGameLineColors GetInstance()
        {
            // Falls back to a scene search when Awake has not yet registered the instance.
            return msThis ?? (msThis = GameObject.FindObjectOfType<SlotGameLineColors>());
        }

        private void OnDestroy()
        {
           Utility.OnDestroySingleton<SlotGameLineColors>(this, ref msThis); 
        }

        private void Awake()
        {
            Utility.OnAwakeSingleton<SlotGameLineColors>(this, ref msThis);
            // Awake enforces that at least two ramps are configured.
            Utility.Must(mLerps.Length >= 2);
        }

        public Color GetLineColor(int lineArrayIndex)
        {
            // Indices wrap around the ramps; e.g. with 3 ramps, line index 4 uses ramp 1.
            return mLerps[lineArrayIndex % mLerps.Length].GetBlend();
        }
    }
}
