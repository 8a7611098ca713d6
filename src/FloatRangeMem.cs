using UnityEngine;
using System;

/// <summary>
/// A float range that remembers one value picked from it; the value may be counted down past
/// the range, below zero.
/// </summary>
[Serializable]
public class FloatRangeMem : FloatRange
{
	float mMemory;

	public FloatRangeMem(FloatRange range) : base(range.mMin, range.mMax)
	{
		ReMutate();
	}

	public void ReMutate()
	{
		mMemory = GetMutation();
	}

	public void AddToCurrent(float delta)
	{
		mMemory += delta;
	}

	public float GetMemory()
	{
		return mMemory;
	}
}
