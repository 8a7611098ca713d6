using UnityEngine;
using System;

/// <summary>
/// A float range shown in the inspector; GetMutation picks a random value inside it.
/// </summary>
[Serializable]
public class FloatRange
{
	public float mMin;
	public float mMax;

	public FloatRange(float min, float max)
	{
		mMin = min;
		mMax = max;
	}

	public float GetMutation()
	{
		return UnityEngine.Random.Range(mMin, mMax);
	}
}
