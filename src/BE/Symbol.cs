/*
 * Defines a pay line as five reel-row indices plus a display color. Also defines a record of one
 * line win: its line index, symbol index, match count and gold won.
 */
using System;
using UnityEngine;

namespace BE
{
    [Serializable]
    public class Line
    {
        /// <summary>
        /// Sized for five reels, and the constructor fills the entries in reel order.
        /// </summary>
        [SerializeField]
        public int[] Slots = new int[5];
        Color mBuildColor = Color.white;
        public Line(int s0, int s1, int s2, int s3, int s4)
        {
            Slots[0] = s0;
            Slots[1] = s1;
            Slots[2] = s2;
            Slots[3] = s3;
            Slots[4] = s4;
        }
        public void AcceptColor(Color c) { mBuildColor = c; }
        public Color GetColor() { return mBuildColor; }
    }

    public class LineWinItem
    {
        public readonly int mLineIndex = 0;
        public readonly int mSymbolWinIndex = 0;
        public readonly int mMatcheCount = 0;
        public readonly float mLineWinGold = 0;

        public LineWinItem(int line, int symbolIndex, int matchesCount, float winGoldAmount)
        {
            mLineIndex = line;
            mSymbolWinIndex = symbolIndex;
            mMatcheCount = matchesCount;
            mLineWinGold = winGoldAmount;
        }
    }
}
