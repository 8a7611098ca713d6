/*
 * Animates a double toward a target with a step that grows every frame, and mirrors it into an
 * NGUI or Unity UI label. ChangeTo and ChangeDelta set a clamped target and start a change. The
 * owner must call Update each frame; it advances mCurrent and ends by snapping to the target.
 * Ratio and TargetRatio place current and target within [min, max], giving 0 at min and 1 at max.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BE
{
    public class InertNumber      // Note: Maybe use CoroutineGameForSpin.newWinValue as Info of NumberShower (Observer pattern).
    {
        #region Function
        private const float mcIncVelocity = 6;
        #endregion

        #region PublicData
        public InertNumber(double current = 0, string strFormat = "#", double min = 0, double max = 100500100500)
        {
            mAge = 0;
            mInc = 1;
            mStrFormat = strFormat;
            mMin = min;
            mMax = max;
            mCurrent = current;
            mTarget = current;
            mIsInChange = false;
        }
        #endregion

        #region PrivateData
        private bool mIsInChange = false;
        private float mAge = 0;
        private double mInc = 1;

        private double mTarget = 0;
        private double mMin = 0;
        private double mMax = 100500100500;
        private double mCurrent = 0;
        private string mStrFormat = "#";
        private UILabel mNGUI_Text;
        private Text mUUI_Text;
        #endregion

        #region PublicMethods
        /// <summary>
        /// Replaces any earlier label and shows the current value at once; after that the label
        /// changes only through Update.
        /// </summary>
        public void AddNGUIText(UILabel text)
        {
            mNGUI_Text = text;
            if (mNGUI_Text != null)
                mNGUI_Text.text = ToString();
        }
        public void AddUIText(Text text)
        {
            mUUI_Text = text;
            if (mUUI_Text != null)
                mUUI_Text.text = ToString();
        }
        public bool InChange()
        {
            return mIsInChange;
        }
        public double Ratio()
        {
            return (mCurrent - mMin) / (mMax - mMin);
        }
        public double TargetRatio()
        {
            return (mTarget - mMin) / (mMax - mMin);
        }
        public double Current()
        {
            return mCurrent;
        }
        public double Min()
        {
            return mMin;
        }
        public double Max()
        {
            return mMax;
        }
        /// <summary>
        /// Only the bound changes; current and target are not re-clamped.
        /// </summary>
        public void MaxSet(double value)
        {
            mMax = value;
        }
        public double Target()
        {
            return mTarget;
        }
        public override string ToString()
        {
            // The cast to long truncates fractions toward zero, e.g. 8.96 shows as 8.
            return ((long)mCurrent).ToString();
        }
        #endregion

        #region WorkingMethods
        public void ChangeTo(double target)
        {
            if (target < mMin)
                target = mMin;
            else if (target > mMax)
                target = mMax;

            // Acceleration resets only when no change is running, so retargeting mid-change keeps
            // the current speed.
            if (!mIsInChange)
            {
                mIsInChange = true;
                mAge = 0;
                mInc = 1;
            }
            mTarget = target;
        }
        /// <summary>
        /// Offsets the target, not the shown value: two calls of +50 from 0 aim at 100 even before
        /// the count has moved.
        /// </summary>
        public void ChangeDelta(double target)
        {
            ChangeTo(mTarget + target);
        }
        public void Update()
        {
            if (!mIsInChange)
                return;

            // The step grows by e^mAge per frame. Example at 10 fps from 0 toward 100: mAge 0.6,
            // step 1 + 1.82 = 2.82; next frame mAge 1.2, step 6.14, current about 8.96.
            mAge += Time.deltaTime * mcIncVelocity;                                 
            mInc += Mathf.Exp(mAge);
            if (mTarget > mCurrent)
            {
                mCurrent += mInc;

                // Overshoot is absorbed because End sets mCurrent to the target.
                if (mCurrent >= mTarget)
                {
                    End();
                }
            }
            else
            {
                // Also taken when the target equals current; the first step passes it and End
                // finishes in one frame.
                mCurrent -= mInc;

                if (mCurrent <= mTarget)
                {
                    End();
                }
            }

            if (mNGUI_Text != null)
                mNGUI_Text.text = ToString();
            if (mUUI_Text != null)
                mUUI_Text.text = ToString();
        }
        private void End()
        {
            mIsInChange = false;
            mCurrent = mTarget;
        }
        #endregion
    }
}
