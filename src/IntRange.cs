using UnityEngine;
using System;

/// <summary>
/// An int range shown in the inspector; GetMutation picks a random value with both ends included.
/// </summary>
[Serializable]
public class IntRange
{
	public int mMin;
	public int mMax;

	public IntRange(int min, int max)
	{
		mMin = min;
		mMax = max;
	}

	public int GetMutation()
	{
		return Utility.RandIntInclusuive(mMin, mMax);
	}
}
