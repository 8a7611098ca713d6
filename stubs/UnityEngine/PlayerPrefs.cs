// Stand-in for UnityEngine.PlayerPrefs: int, float and string values written through to the file at Player.PrefsPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		// One line per key: key, type (int, float or string) and value, tab-separated, each escaped.
		static Dictionary<string, KeyValuePair<string, string>> msValues = new Dictionary<string, KeyValuePair<string, string>>();

		public static bool HasKey(string key) { return msValues.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			KeyValuePair<string, string> v;
			if(msValues.TryGetValue(key, out v) && v.Key == "int")
				return int.Parse(v.Value, CultureInfo.InvariantCulture);
			return defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			KeyValuePair<string, string> v;
			if(msValues.TryGetValue(key, out v) && v.Key == "float")
				return float.Parse(v.Value, CultureInfo.InvariantCulture);
			return defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			KeyValuePair<string, string> v;
			if(msValues.TryGetValue(key, out v) && v.Key == "string")
				return v.Value;
			return defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, "int", value.ToString(CultureInfo.InvariantCulture)); }

		public static void SetFloat(string key, float value) { Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture)); }

		public static void SetString(string key, string value) { Set(key, "string", value ?? ""); }

		public static void DeleteKey(string key)
		{
			if(msValues.Remove(key))
				msDirty = true;
		}

		public static void DeleteAll()
		{
			msValues.Clear();
			msDirty = true;
		}

		// Changes reach the file on Save, at most a second of game play after they are made, and when the
		// player loop is reset, the file is switched or the process ends.
		static bool msDirty;
		static float msLastSaveTime;

		static PlayerPrefs()
		{
			AppDomain.CurrentDomain.ProcessExit += (s, e) => SaveIfDirty();
		}

		internal static void SaveIfDirty()
		{
			if(msDirty)
				Save();
		}

		internal static void OnFrameEnd()
		{
			// Unity does not write on a timer; this stub also writes dirty values once a second of
			// simulated real time has passed since the last save or load.
			if(msDirty && Math.Abs(Time.realtimeSinceStartup - msLastSaveTime) >= 1f)
				Save();
		}

		public static void Save()
		{
			msDirty = false;
			msLastSaveTime = Time.realtimeSinceStartup;
			string path = Player.PrefsPath;
			// An empty path writes nothing here, while Unity always has a place to store
			// preferences.
			if(string.IsNullOrEmpty(path))
				return;
			string folder = Path.GetDirectoryName(Path.GetFullPath(path));
			Directory.CreateDirectory(folder);
			StringBuilder sb = new StringBuilder();
			foreach(KeyValuePair<string, KeyValuePair<string, string>> e in msValues)
				sb.Append(Escape(e.Key)).Append('\t').Append(e.Value.Key).Append('\t').Append(Escape(e.Value.Value)).Append('\n');
			File.WriteAllText(path, sb.ToString());
		}

		static void Set(string key, string type, string value)
		{
			msValues[key] = new KeyValuePair<string, string>(type, value);
			msDirty = true;
		}

		internal static void Load(string path)
		{
			msDirty = false;
			msLastSaveTime = Time.realtimeSinceStartup;
			msValues = new Dictionary<string, KeyValuePair<string, string>>();
			if(string.IsNullOrEmpty(path) || !File.Exists(path))
				return;
			foreach(string line in File.ReadAllText(path).Split('\n'))
			{
				string[] parts = line.Split('\t');
				if(parts.Length != 3)
					continue;
				msValues[Unescape(parts[0])] = new KeyValuePair<string, string>(parts[1], Unescape(parts[2]));
			}
		}

		static string Escape(string s)
		{
			StringBuilder sb = new StringBuilder();
			foreach(char c in s)
			{
				switch(c)
				{
				case '\\': sb.Append("\\\\"); break;
				case '\t': sb.Append("\\t"); break;
				case '\n': sb.Append("\\n"); break;
				case '\r': sb.Append("\\r"); break;
				default: sb.Append(c); break;
				}
			}
			return sb.ToString();
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if(c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
