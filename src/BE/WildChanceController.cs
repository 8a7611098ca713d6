using Data;
using UnityEngine;

namespace BE
{
	/// <summary>
	/// Sets the Wild and Wild2X chances every frame, with higher chances during free spins. While
	/// mIsServiceSuspended is set, the chances are left as they are (DeveloperMenu sets them then).
	/// </summary>
	[System.Serializable]
	public class WildChanceController
	{
		public bool mIsServiceSuspended = false;

		[Range(0, 50)] public int mWild_SymbolChance = 5;
		[Range(0, 50)] public int mWild2X_SymbolChance = 2;

		[Header("While in free spins")]
		[Range(0, 50)] public int mInFreeSpin_Wild_SymbolChance = 8;
		[Range(0, 50)] public int mInFreeSpin_Wild2X_SymbolChance = 3;

		private SlotGame mSlotGame;

		public void StartBySlotGame(SlotGame slotGame)
		{
			mIsServiceSuspended = false;
			mSlotGame = slotGame;
			ApplyChances();
		}

		public void UpdateBySlotGame()
		{
			if (mIsServiceSuspended)
				return;

			ApplyChances();
		}

		private void ApplyChances()
		{
			bool inFreeSpin = mSlotGame.IsInFreeSpin();
			mSlotGame.SetSymbolFromTableByType_Chance(SymbolType.Wild, inFreeSpin ? mInFreeSpin_Wild_SymbolChance : mWild_SymbolChance);
			mSlotGame.SetSymbolFromTableByType_Chance(SymbolType.Wild2X, inFreeSpin ? mInFreeSpin_Wild2X_SymbolChance : mWild2X_SymbolChance);
		}
	}
}
