// Stand-in for UnityEngine.Application: an Android player, never the editor; scene loads go to Player's registered scenes.
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork,
	}

	public sealed class Application
	{
		internal static int msTargetFrameRate = -1;

		/// <summary>
		/// Always Android here, and isEditor and isPlaying are fixed too, whereas Unity reports
		/// where it actually runs.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }

		public static NetworkReachability internetReachability
		{
			get { return Player.Offline ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static int targetFrameRate { get { return msTargetFrameRate; } set { msTargetFrameRate = value; } }

		public static void Quit() { Player.msQuitRequested = true; }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			return new AsyncOperation(() => Player.LoadScene(levelName));
		}

		public static float GetStreamProgressForLevel(string levelName)
		{
			return Player.HasScene(levelName) ? 1f : 0f;
		}
	}
}
