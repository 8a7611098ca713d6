// The stand-in's handle for the host and tests: plays the part of the Unity player loop (frames, scenes, resources, prefs file, seed).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Player
	{
		public const float FrameTime = 1f / 30f;

		static string msPrefsPath;
		static readonly Dictionary<string, Action> msScenes = new Dictionary<string, Action>();
		internal static bool msQuitRequested;

		// PlayerPrefs file; setting it loads that file (missing file = no keys).
		public static string PrefsPath
		{
			get { return msPrefsPath; }
			set
			{
				PlayerPrefs.SaveIfDirty();
				msPrefsPath = value;
				PlayerPrefs.Load(value);
			}
		}

		// Application.internetReachability is NotReachable while true.
		public static bool Offline { get; set; }

		// Set by Application.Quit().
		public static bool QuitRequested { get { return msQuitRequested; } }

		public static void Seed(int seed) { Random.msRng = new System.Random(seed); }

		// Destroys every object (with OnDisable/OnDestroy, as a quit does), drops coroutines, scenes and resources; the clock and settings go back to their start values. Keeps PrefsPath.
		public static void Reset()
		{
			Engine.Reset();
			PlayerPrefs.SaveIfDirty();
			msScenes.Clear();
			Resources.msRegistry.Clear();
			Time.Reset();
			Application.msTargetFrameRate = -1;
			AudioListener.msVolume = 1f;
			QualitySettings.Reset();
			msQuitRequested = false;
		}

		// One frame: Start of new components, Update, coroutines, LateUpdate, end-of-frame coroutines,
		// pending async operations, destroys, then the clock steps.
		public static void Frame() { Engine.Frame(); }

		// Frames until that much unscaled time has passed (at least one frame).
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
			for(int i = 0; i < frames; i++)
				Frame();
		}

		public static void RegisterScene(string name, Action build) { msScenes[name] = build; }

		internal static bool HasScene(string name) { return msScenes.ContainsKey(name); }

		// Destroys every root not marked DontDestroyOnLoad (with OnDisable/OnDestroy), then runs the scene's build action.
		public static void LoadScene(string name)
		{
			Action build;
			if(!msScenes.TryGetValue(name, out build))
			{
				Console.Error.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been registered.");
				return;
			}
			Engine.UnloadScene();
			build();
		}

		public static void AddResource(string path, Object asset) { Resources.msRegistry[path] = asset; }

		// Every live GameObject, roots and children, in creation order.
		public static List<GameObject> AllGameObjects() { return Engine.GameObjects(); }
	}
}
