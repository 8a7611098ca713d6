using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Game-wide helpers: checks, logging, singletons, random picks, lerps and date checks. Dates are
/// stored by PlayerPrefsUtility as round-trip ("o") invariant strings.
/// </summary>
public static class Utility
{
	// ____________________________________________________________________________
	// Checks and logs

	public static void Must(bool condition, string message = "No Info")
	{
		if (condition)
			return;
		Debug.LogError("Must failed: " + message);
		throw new Exception(message);
	}

	/// <summary>
	/// Throws when the condition is false; callers catch it to drop unreadable data.
	/// </summary>
	public static void WarningThrowException(string message, bool condition)
	{
		if (condition)
			return;
		DebugWarningNoBreak(message);
		throw new Exception(message);
	}

	public static void DebugLog(string message)
	{
		Debug.Log(message);
	}

	public static void DebugError(string message)
	{
		Debug.LogError(message);
	}

	/// <summary>
	/// The break only ever mattered in the editor; the player just logs.
	/// </summary>
	public static void DebugWarning(string message, bool breakEditor = true)
	{
		Debug.LogWarning(message);
	}

	public static void DebugWarningNoBreak(string message)
	{
		DebugWarning(message, false);
	}

	// ____________________________________________________________________________
	// Singletons and objects

	/// <summary>
	/// The slot may already hold self when GetInstance found the object before its Awake.
	/// </summary>
	public static void OnAwakeSingleton<T>(T self, ref T instance) where T : UnityEngine.Object
	{
		Must(instance == null || ReferenceEquals(instance, self), "Second instance of singleton " + typeof(T).Name);
		instance = self;
	}

	public static void OnDestroySingleton<T>(T self, ref T instance) where T : UnityEngine.Object
	{
		if (ReferenceEquals(instance, self))
			instance = null;
	}

	public static T FindMonoBehaviourOfType_EnabledAndDisabled<T>() where T : MonoBehaviour
	{
		T[] found = UnityEngine.Object.FindObjectsOfType<T>(true);
		return found.Length > 0 ? found[0] : null;
	}

	public static GameObject Instantiate(GameObject original)
	{
		return (GameObject)UnityEngine.Object.Instantiate(original);
	}

	public static GameObject Instantiate(GameObject original, Vector3 position)
	{
		return Instantiate(original, position, Quaternion.identity);
	}

	public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
	{
		return (GameObject)UnityEngine.Object.Instantiate(original, position, rotation);
	}

	public static bool IsEditorPlatform()
	{
		return Application.isEditor;
	}

	public static bool IsNullGameObject(GameObject go)
	{
		return go == null;
	}

	public static void SetActive(GameObject[] objects, bool value)
	{
		foreach (var go in objects)
			go.SetActive(value);
	}

	// ____________________________________________________________________________
	// Random

	public static float Rand01()
	{
		return UnityEngine.Random.Range(0f, 1f);
	}

	public static bool Chance(float chance01)
	{
		return Rand01() < chance01;
	}

	public static int RandIntInclusuive(int min, int max)
	{
		return UnityEngine.Random.Range(min, max + 1);
	}

	public static T RandElement<T>(List<T> list, out int index)
	{
		index = UnityEngine.Random.Range(0, list.Count);
		return list[index];
	}

	// ____________________________________________________________________________
	// Math

	public static double Clamp(double value, double min, double max)
	{
		return value < min ? min : (value > max ? max : value);
	}

	public static long Clamp(long value, long min, long max)
	{
		return value < min ? min : (value > max ? max : value);
	}

	public static bool Equals(float a, float b, float epsilon)
	{
		return Math.Abs(a - b) <= epsilon;
	}

	public static bool IsZero(float value, float epsilon)
	{
		return Math.Abs(value) <= epsilon;
	}

	public static float ColorSum(Color color)
	{
		return color.r + color.g + color.b + color.a;
	}

	/// <summary>
	/// Maps x from [x0, x1] onto [a, b], clamped to the ends; x0 may be above x1.
	/// </summary>
	public static float LerpClamp(float a, float b, float x0, float x1, float x)
	{
		if (x0 == x1)
			return b;
		float t = (x - x0) / (x1 - x0);
		t = t < 0f ? 0f : (t > 1f ? 1f : t);
		return a + (b - a) * t;
	}

	/// <summary>
	/// Whole-number version for level thresholds, exact where a float would lose digits; the
	/// result is truncated toward a.
	/// </summary>
	public static long LerpClamp(long a, long b, int x0, int x1, int x)
	{
		if (x0 == x1)
			return b;
		x = Math.Min(Math.Max(x, Math.Min(x0, x1)), Math.Max(x0, x1));
		return a + (b - a) * (x - x0) / (x1 - x0);
	}

	/// <summary>
	/// Lerps, then rounds to the nearest multiple of round, never below one multiple.
	/// </summary>
	public static int LerpClampAndRound(float a, float b, float x0, float x1, int x, int round)
	{
		float value = LerpClamp(a, b, x0, x1, x);
		int result = (int)Math.Round(value / round, MidpointRounding.AwayFromZero) * round;
		return Math.Max(result, round);
	}

	// ____________________________________________________________________________
	// Dates

	public static bool IsDateOverflowed(DateTime date)
	{
		return DateTime.Now >= date;
	}

	/// <summary>
	/// Null when now has reached date + offset, else the time left.
	/// </summary>
	public static TimeSpan? IsDateOverflowedWithOffset(DateTime date, int hours, int minutes, int seconds)
	{
		TimeSpan left = date.Add(new TimeSpan(hours, minutes, seconds)) - DateTime.Now;
		if (left <= TimeSpan.Zero)
			return null;
		return left;
	}

	/// <summary>
	/// A missing, empty or unreadable date counts as long past, so it also gives null.
	/// </summary>
	public static TimeSpan? IsDateOverflowedWithOffset(string date, int hours, int minutes, int seconds)
	{
		DateTime parsed;
		if (!TryParseDate(date, out parsed))
			return null;
		return IsDateOverflowedWithOffset(parsed, hours, minutes, seconds);
	}

	/// <summary>
	/// Seconds from now to date + offset; zero or less means that moment has passed.
	/// </summary>
	public static long GetTotalSeconds_FromCurrentDate_ToDateAndOffset(DateTime date, int hours, int minutes, int seconds)
	{
		return (long)(date.Add(new TimeSpan(hours, minutes, seconds)) - DateTime.Now).TotalSeconds;
	}

	public static long GetTotalSeconds_FromCurrentDate_ToDateAndOffset(string date, int hours, int minutes, int seconds)
	{
		DateTime parsed;
		if (!TryParseDate(date, out parsed))
			return 0;
		return GetTotalSeconds_FromCurrentDate_ToDateAndOffset(parsed, hours, minutes, seconds);
	}

	static bool TryParseDate(string date, out DateTime parsed)
	{
		parsed = DateTime.MinValue;
		if (string.IsNullOrEmpty(date))
			return false;
		return DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out parsed);
	}
}
