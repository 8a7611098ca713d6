// Stand-in for UnityEngine.Time: a simulated clock that Player.Frame steps by 1/30 s.
namespace UnityEngine
{
	public sealed class Time
	{
		internal static double msTime;
		internal static double msRealtime;
		internal static float msDeltaTime = Player.FrameTime;
		internal static float msTimeScale = 1f;
		internal static int msFrameCount;

		public static float time { get { return (float)msTime; } }
		public static float deltaTime { get { return msDeltaTime; } }
		public static float unscaledDeltaTime { get { return Player.FrameTime; } }
		/// <summary>
		/// Grows only by whole frames in Step here, while Unity reads a real clock that also runs
		/// between frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)msRealtime; } }
		public static float unscaledTime { get { return (float)msRealtime; } }
		public static int frameCount { get { return msFrameCount; } }
		public static float timeScale { get { return msTimeScale; } set { msTimeScale = value; } }

		internal static void Step()
		{
			msDeltaTime = Player.FrameTime * msTimeScale;
			msTime += msDeltaTime;
			msRealtime += Player.FrameTime;
			msFrameCount++;
		}

		internal static void Reset()
		{
			msTime = 0;
			msRealtime = 0;
			msTimeScale = 1f;
			msDeltaTime = Player.FrameTime;
			msFrameCount = 0;
		}
	}
}
