using Data;

namespace BE
{
	/// <summary>
	/// Index into SlotGame.mSplashStack; the stack is shown in this order. Lines is the win-line
	/// pause that SlotGame runs itself and never sends to SceneSlotGame.OnSplashShow. FreeSpin (5)
	/// and FreeSpinEnd (6) switch the background through SlotGame.UpdateBackground.
	/// </summary>
	public enum SplashType
	{
		_5InRow             = 0,
		BigWin_BW_MW_Jp_MJp = 1,
		Lines               = 2,
		BonusGame           = 3,
		BonusGameEnd        = 4,
		FreeSpin            = 5,
		FreeSpinEnd         = 6,
		Max                 = 7
	}
}
