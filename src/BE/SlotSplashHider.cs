/*
 * Counts down mSplashLifeTime from each enable and notifies the splash system once when the
 * countdown expires. Re-enabling the component restarts the countdown and allows another
 * notification.
 */
using Data;
using UnityEngine;
using DG.Tweening;

namespace BE
{
    public class SlotSplashHider : MonoBehaviour
    {
        public float mSplashLifeTime;

        private float mDowntimer;
        private bool  mIsSentHideEvent;

        private void OnEnable()
        {
            mIsSentHideEvent = false;
            mDowntimer = mSplashLifeTime;
        }

        private void Update()
        {
            mDowntimer -= Time.deltaTime;
            // The timer keeps going negative after expiry, and the flag stops repeated
            // notifications on later frames.
            if (mDowntimer <= 0.0f && !mIsSentHideEvent)
            {
                SlotSplashSystem.GetInstance().OnAnySplashSendHideEvent();
                mIsSentHideEvent = true;
            }
        }
    }
}
