// The start as a class: resets the stand-in, registers and loads the scenes, and runs the host's commands (also used by tests).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public class GameHost
	{
		readonly string mPrefsPath;
		readonly int mSeed;
		readonly bool mOffline;

		bool mQuit;

		public GameHost(string prefsPath, int seed = 1, bool offline = false)
		{
			mPrefsPath = prefsPath;
			mSeed = seed;
			mOffline = offline;
		}

		/// <summary>
		/// True after quit, or once the game asked to quit (Application.Quit).
		/// </summary>
		public bool Ended { get { return mQuit || Player.QuitRequested; } }

		public void Start()
		{
			Player.Reset();
			ResetGameStatics();
			Build.Clear();
			mQuit = false;

			Player.PrefsPath = mPrefsPath;
			Player.Offline = mOffline;
			Player.Seed(mSeed);

			SlotScene.Register();
			LoadingScene.Register();
			Player.LoadScene(LoadingScene.Name);
			Player.Frame();
		}

		/// <summary>
		/// Runs one command line and returns what it printed, the service stand-ins' lines included.
		/// </summary>
		public string Run(string commandLine)
		{
			var console = Console.Out;
			var captured = new StringWriter();
			Console.SetOut(new Tee(console, captured));
			try
			{
				Execute(commandLine == null ? string.Empty : commandLine.Trim());
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex);
				Console.WriteLine("error: " + ex.GetType().Name + ": " + ex.Message);
			}
			finally
			{
				Console.Out.Flush();
				Console.SetOut(console);
			}
			return captured.ToString();
		}

		void Execute(string line)
		{
			if (line.Length == 0 || line.StartsWith("#"))
				return;

			string command = line;
			string rest = string.Empty;
			int space = line.IndexOf(' ');
			if (space > 0)
			{
				command = line.Substring(0, space);
				rest = line.Substring(space + 1).Trim();
			}

			switch (command)
			{
				case "tap":
				case "press":
				case "release":
				case "type":
					Input(command, rest);
					// Two taps never land in one frame on a device.
					Player.Frame();
					break;
				case "wait":
					Wait(rest);
					break;
				case "screen":
					Screen();
					break;
				case "quit":
					mQuit = true;
					break;
				default:
					Console.WriteLine("unknown command: " + command);
					break;
			}
		}

		// ---- finding objects ----

		/// <summary>
		/// The object named name that is shown: active, not under a disabled canvas, not scaled to nothing. Otherwise
		/// the reason, "not found" or "inactive".
		/// </summary>
		static GameObject FindShown(string name, out string why)
		{
			why = "not found";
			foreach (var go in Player.AllGameObjects())
			{
				if (go.name != name)
					continue;
				if (IsShown(go))
				{
					why = null;
					return go;
				}
				why = "inactive";
			}
			return null;
		}

		static bool IsShown(GameObject go)
		{
			if (!go.activeInHierarchy)
				return false;
			for (var t = go.transform; t != null; t = t.parent)
			{
				var canvas = t.GetComponent<Canvas>();
				if (canvas != null && !canvas.enabled)
					return false;
				// scaled to nothing, as a shrunk-away lock text or banner is
				if (t.localScale.x == 0f || t.localScale.y == 0f)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Input to a uGUI object passes its nearest raycaster; InputFilter turns those off while
		/// input is blocked.
		/// </summary>
		static bool IsBlocked(GameObject go)
		{
			for (var t = go.transform; t != null; t = t.parent)
			{
				var raycaster = t.GetComponent<GraphicRaycaster>();
				if (raycaster != null)
					return !raycaster.enabled;
			}
			return false;
		}

		// ---- commands ----

		void Input(string command, string rest)
		{
			// A full-screen ad covers the game while it shows: no tap reaches the game under it.
			if (ServiceTicker.IsAdShowing)
				Console.WriteLine(command + " " + rest.Split(' ')[0] + ": blocked");
			else if (command == "tap")
				Tap(rest);
			else if (command == "press")
				Pointer(rest, Build.PointerDown, command);
			else if (command == "release")
				Pointer(rest, Build.PointerUp, command);
			else
				Type(rest);
		}

		void Tap(string name)
		{
			string why;
			var go = FindShown(name, out why);
			if (go == null)
			{
				Console.WriteLine("tap " + name + ": " + why);
				return;
			}

			var button = go.GetComponent<Button>();
			if (button != null && button.enabled)
			{
				if (!button.interactable)
					Console.WriteLine("tap " + name + ": not interactable");
				else if (IsBlocked(go))
					Console.WriteLine("tap " + name + ": blocked");
				else
				{
					Console.WriteLine("tap " + name);
					button.onClick.Invoke();
				}
				return;
			}

			var toggle = go.GetComponent<UIToggle>();
			if (toggle != null)
			{
				if (!toggle.enabled)
					Console.WriteLine("tap " + name + ": not interactable");
				else
				{
					Console.WriteLine("tap " + name + ": " + (toggle.value ? "off" : "on"));
					toggle.value = !toggle.value;
				}
				return;
			}

			var nguiButton = go.GetComponent<UIButton>();
			if (nguiButton != null)
			{
				if (!nguiButton.enabled)
					Console.WriteLine("tap " + name + ": not interactable");
				else
				{
					Console.WriteLine("tap " + name);
					nguiButton.OnClick();
				}
				return;
			}

			Console.WriteLine("tap " + name + ": not a button");
		}

		void Pointer(string name, Dictionary<GameObject, Action> handlers, string verb)
		{
			string why;
			var go = FindShown(name, out why);
			Action handler;
			// The pointer goes up on the object it went down on, even if that object has been
			// hidden meanwhile (the spin button hides when auto-spin starts).
			if (go == null && handlers == Build.PointerUp)
			{
				foreach (var pair in handlers)
					if (pair.Key != null && pair.Key.name == name)
					{
						Console.WriteLine(verb + " " + name);
						pair.Value();
						return;
					}
			}
			if (go == null)
				Console.WriteLine(verb + " " + name + ": " + why);
			else if (!handlers.TryGetValue(go, out handler))
				Console.WriteLine(verb + " " + name + ": no handler");
			else if (IsBlocked(go))
				Console.WriteLine(verb + " " + name + ": blocked");
			else
			{
				Console.WriteLine(verb + " " + name);
				handler();
			}
		}

		void Type(string rest)
		{
			string name = rest;
			string text = string.Empty;
			int space = rest.IndexOf(' ');
			if (space > 0)
			{
				name = rest.Substring(0, space);
				text = rest.Substring(space + 1);
			}

			string why;
			var go = FindShown(name, out why);
			if (go == null)
			{
				Console.WriteLine("type " + name + ": " + why);
				return;
			}

			var input = go.GetComponent<UIInput>();
			var uiText = go.GetComponent<Text>();
			if (input != null)
				input.value = text;
			else if (uiText != null)
				uiText.text = text;
			else
			{
				Console.WriteLine("type " + name + ": not an input");
				return;
			}
			Console.WriteLine("type " + name + ": " + text);
		}

		void Wait(string rest)
		{
			float seconds;
			if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0f)
			{
				Console.WriteLine("wait: bad seconds: " + rest);
				return;
			}

			Console.WriteLine("wait " + rest);
			int frames = Math.Max(1, (int)Math.Ceiling(seconds / Player.FrameTime - 1e-4));
			for (int i = 0; i < frames && !Player.QuitRequested; ++i)
				Player.Frame();
			if (Player.QuitRequested)
				Console.WriteLine("game quit");
		}

		void Screen()
		{
			Console.WriteLine("-- screen --");
			foreach (var go in Player.AllGameObjects())
			{
				if (!IsShown(go))
					continue;

				// Empty texts show nothing, so they are left out.
				var text = go.GetComponent<Text>();
				if (text != null && text.enabled && OneLine(text.text).Length > 0)
					Console.WriteLine(go.name + ": " + OneLine(text.text));

				var label = go.GetComponent<UILabel>();
				if (label != null && label.enabled && OneLine(label.text).Length > 0)
					Console.WriteLine(go.name + ": " + OneLine(label.text));

				var button = go.GetComponent<Button>();
				if (button != null && button.enabled)
					Console.WriteLine("[" + go.name + "]" + (button.interactable ? "" : " (off)"));

				var nguiButton = go.GetComponent<UIButton>();
				if (nguiButton != null)
					Console.WriteLine("[" + go.name + "]" + (nguiButton.enabled ? "" : " (off)"));

				var toggle = go.GetComponent<UIToggle>();
				if (toggle != null)
					Console.WriteLine("[" + go.name + "] " + (toggle.value ? "on" : "off") + (toggle.enabled ? "" : " (off)"));

				var input = go.GetComponent<UIInput>();
				if (input != null)
					Console.WriteLine(go.name + ": " + OneLine(input.value));
			}
		}

		static string OneLine(string s)
		{
			return (s ?? string.Empty).Replace("\r", "").Replace("\n", "\\n").TrimEnd();
		}

		// ---- statics ----

		/// <summary>
		/// A restart of the host in the same process starts the game's statics afresh, as a new
		/// process would: plain values back to those they held at the first start, objects to null.
		/// </summary>
		static void ResetGameStatics()
		{
			if (msInitialStatics == null)
			{
				msInitialStatics = new Dictionary<FieldInfo, object>();
				foreach (var type in typeof(BE.SceneSlotGame).Assembly.GetTypes())
				{
					if (type.IsGenericTypeDefinition)
						continue;
					foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.IsLiteral || field.IsInitOnly)
							continue;
						if (typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType))
							msInitialStatics[field] = null;
						else if (field.FieldType.IsValueType || field.FieldType == typeof(string))
							msInitialStatics[field] = field.GetValue(null);
					}
				}
			}
			foreach (var pair in msInitialStatics)
				pair.Key.SetValue(null, pair.Value);
		}

		static Dictionary<FieldInfo, object> msInitialStatics;

		/// <summary>
		/// Writes to the console and to a capture at once.
		/// </summary>
		sealed class Tee : TextWriter
		{
			readonly TextWriter mA;
			readonly TextWriter mB;

			public Tee(TextWriter a, TextWriter b)
			{
				mA = a;
				mB = b;
			}

			public override Encoding Encoding { get { return mA.Encoding; } }

			public override void Write(char value)
			{
				mA.Write(value);
				mB.Write(value);
			}

			public override void Write(string value)
			{
				mA.Write(value);
				mB.Write(value);
			}

			public override void WriteLine(string value)
			{
				mA.WriteLine(value);
				mB.WriteLine(value);
			}

			public override void Flush()
			{
				mA.Flush();
				mB.Flush();
			}
		}
	}
}
