/*
 * Shows a number on an NGUI label that counts from a start value to an end value, after a short
 * delay, each time the object is enabled. SetValues stores the pair. OnEnable shows the start
 * value and rearms both countdowns. Update first spends the delay, then interpolates over
 * mNumberRunTime and finally pins the end value.
 */
using UnityEngine;

namespace BE
{
    public class BigWin_WinGoldText : MonoBehaviour
    {
        #region PublicData In Design
        public UILabel mText;
        public float mOnEnable_StartNumberRunDelay = 0.5f;
        #endregion

        #region PublicData.
        private int mStartValue;
        private int mEndValue;
        public float mNumberRunTime;
        #endregion

        #region PrivateData
        private float mOnEnable_StartNumberRunDowntimer;
        private float mNumberRunDowntimer;
        #endregion

        #region Public Interface
        /// <summary>
        /// OnEnable reads mStartValue once, so values set while enabled change the running count
        /// but not the text shown at start.
        /// </summary>
        public void SetValues(int startValue, int endValue)
        {
            mStartValue = startValue;
            mEndValue = endValue;
        }
        #endregion

        #region MonoBehaviour
        private void OnEnable()
        {
            Utility.Must(mText != null, "No Info");
            mText.text = mStartValue.ToString();

            mNumberRunDowntimer = mNumberRunTime;
            mOnEnable_StartNumberRunDowntimer = mOnEnable_StartNumberRunDelay;
        }

        private void Update()
        {
            mOnEnable_StartNumberRunDowntimer -= Time.deltaTime;
            if (mOnEnable_StartNumberRunDowntimer > 0f)
                return;

            mNumberRunDowntimer -= Time.deltaTime;

            if (mNumberRunDowntimer > 0f)
            {
                // The remaining time runs from mNumberRunTime down to 0. It is passed to
                // Utility.LerpClamp with the end value, the start value and the range
                // 0..mNumberRunTime, and the result is truncated to int.
                mText.text = "" + (int)(Utility.LerpClamp(mEndValue, mStartValue, 0f, mNumberRunTime, mNumberRunDowntimer));
            }
            else
            {
                // Reached once the countdown is spent; this runs on every later frame too, keeping
                // the label at the end value.
                mText.text = mEndValue.ToString();
            }
        }
        #endregion
    }
}
