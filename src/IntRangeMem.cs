using UnityEngine;
using System;

/// <summary>
/// An int range that remembers one value picked from it; the value may be counted down past
/// the range, below zero.
/// </summary>
[Serializable]
public class IntRangeMem : IntRange
{
	int mMemory;

	public IntRangeMem(IntRange range) : base(range.mMin, range.mMax)
	{
		ReMutate();
	}

	public void ReMutate()
	{
		mMemory = GetMutation();
	}

	public void AddToCurrent(int delta)
	{
		mMemory += delta;
	}

	public int GetMemory()
	{
		return mMemory;
	}
}
