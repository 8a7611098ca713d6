/*
 * Picks one of several integer IDs in proportion to positive weights: Add fills parallel lists and
 * a running total, and Choose walks them with a value in [0, mValueTotal).
 */
using System.Collections.Generic;
using UnityEngine;

namespace BE
{
    public class Choice  // Has methods: Add(int id, float value), Choose(float choice) and public float mValueTotal field. 
    {
        public float mValueTotal = 0;
        private List<int> mIDs = new List<int>();
        private List<float> mValues = new List<float>();

        public void Clear()
        {
            mIDs.Clear();
            mValues.Clear();
            mValueTotal = 0f;
        }
        public void Add(int id, float value)
        {
            // Weights of zero or less are dropped, so they can't be chosen and don't change the
            // total.
            if (value <= 0)
            {
                return;
            }

            mIDs.Add(id);
            mValues.Add(value);
            mValueTotal += value;
        }
        /// <summary>
        /// Subtracts each weight until choice falls inside one. Example: weights 2 (ID 7) and 3 (ID
        /// 9), choice 3.5: it is not below 2, becomes 1.5, is below 3, so 9 is returned. If no
        /// weight matches, the result is -1.
        /// </summary>
        public int Choose(float choice)
        {
            Utility.Must((choice >= 0) && (mValueTotal > choice), "#1");

            for (int i = 0; i < mValues.Count; i++ )
            {
                if (choice < mValues[i])
                {
                    return mIDs[i];
                }

                choice -= mValues[i];
            }

            Utility.DebugError("Choice::Choose #2");

            return -1;
        }
    }
}
