using Data;

namespace BE
{
	/// <summary>
	/// Answer of SlotGame.Spin. NotSpinable is returned while the machine is busy; SceneSlotGame
	/// ignores it.
	/// </summary>
	public enum SlotReturnCode
	{
		Spinned,
		NoGold,
		NotSpinable
	}
}
