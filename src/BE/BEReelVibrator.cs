/*
 * Shakes a transform sideways along a sine wave, one step per frame, from an accumulated timer
 * that Reset zeroes between shakes.
 */
using Spine.Unity;

using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;

namespace BE
{
    public class BEReelVibrator
    {

        private float mTimer = 0.0f;
        public BEReelVibrator() { }

        /// <summary>
        /// 한번의 진동이 끝나고 다시 시작할 때 필요한 리셋
        /// </summary>
        public void Reset()
        {
            mTimer = 0;
        }

        public void Vibrate(float ampltitude, Transform t, float frequency)
        {
            mTimer += Time.deltaTime;

            // Wraps the timer back into one period: with frequency 2 and timer 1.2, it removes
            // (int)(2.4) / 2 = 1.0, leaving 0.2.
            if (mTimer > 1 / frequency)
                mTimer -= (int)(mTimer * frequency) / frequency;

            float value = Mathf.Sin(mTimer * frequency * Mathf.PI * 2);
            value *= ampltitude;

            t.localPosition = new Vector3(value, 0, 0);
        }
    }
}
