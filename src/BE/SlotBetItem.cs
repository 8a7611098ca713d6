using Data;
using UnityEngine;

namespace BE
{
	/// <summary>
	/// One entry of SlotGame.mBetTable: the bet per line and the player level that unlocks it.
	/// </summary>
	[System.Serializable]
	public class SlotBetItem
	{
		public int mBetValue;
		public int mUnlockLevel;

		public SlotBetItem(int betValue, int unlockLevel)
		{
			mBetValue    = betValue;
			mUnlockLevel = unlockLevel;
		}
	}
}
