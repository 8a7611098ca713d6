namespace FN
{
	/// <summary>
	/// The Fruit Ninja prize, read and cleared by SlotSplashSystem when the end banner hides.
	/// </summary>
	public static class GameVariables
	{
		public static int msGameScores = 0;
	}
}
