/*
 * Holds the clips assigned in the inspector together with their play strength and hands them out
 * as a fixed-order array. GetKit builds the array on its first call, requiring every clip to be
 * set, and returns a new copy each time, so reordering a returned array leaves the cached one
 * unchanged.
 */
using UnityEngine;
using System;

public class SoundKit : MonoBehaviour
{
	public class AudioClipParametrizied
	{
		public readonly AudioClip mAudioClip;
		public readonly float mPower;

		public AudioClipParametrizied(AudioClip AC, float power)
		{
			mPower = power;
			mAudioClip = AC;
		}
	}

	public AudioClip mSound_ButtonClick;
	[Range(0.02f, 1)]
	public float mSound_ButtonClick_Power;

	public AudioClip mSound_Win1;
	[Range(0.02f, 1)]
	public float mSound_Win1_Power;

	public AudioClip mSound_Stop;
	[Range(0.02f, 1)]
	public float mSound_Stop_Power;

	public AudioClip mSound_Win2;
	[Range(0.02f, 1)]
	public float mSound_Win2_Power;

	public AudioClip mSound_BonusStar;
	[Range(0.02f, 1)]
	public float mSound_BonusStar_Power;

	public AudioClip mSound_Bonus_x3;
	[Range(0.02f, 1)]
	public float mSound_Bonus_x3_Power;

	[Range(0.02f, 1)]
	public float mMusic_Factor = 1;
	/// <summary>
	/// Built once, so power values changed after the first GetKit call are not picked up.
	/// </summary>
	private AudioClipParametrizied[] mUsedAudioClips;

	public AudioClipParametrizied[] GetKit()
	{
		if(mUsedAudioClips == null)
		{
			// The order here is the index callers see: button click first, Bonus_x3 last.
			mUsedAudioClips = new AudioClipParametrizied[] 
			{
				new AudioClipParametrizied(mSound_ButtonClick, mSound_ButtonClick_Power), 
				new AudioClipParametrizied(mSound_Win1, mSound_Win1_Power), 
				new AudioClipParametrizied(mSound_Stop, mSound_Stop_Power), 
				new AudioClipParametrizied(mSound_Win2, mSound_Win2_Power),
				new AudioClipParametrizied(mSound_BonusStar, mSound_BonusStar_Power),
				new AudioClipParametrizied(mSound_Bonus_x3, mSound_Bonus_x3_Power),
			};

			// Every clip must be assigned in the inspector.
			for ( int index = 0; index < mUsedAudioClips.Length; ++index)
				Utility.Must( ! (mUsedAudioClips[index].mAudioClip == null), "SoundKit::GetKit Fill-In all sounds");
		}
		return (AudioClipParametrizied[]) mUsedAudioClips.Clone();
	}

}
