/*
 * Cross-fades looping music over a fixed set of at least two audio sources: one arising source
 * fades up toward the volume limit while replaced sources fade out from a decay list.
 * StartOrContinueMusic picks the quietest source for a new clip, and UpdateBySoundSystem must be
 * called each frame to move the volumes.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrossFadeMusic
{


	private AudioSource[] mUsedASs;
	private List<AudioSource> mDecayASs;
	private AudioSource mAriseAS;


	public float mDecayVelocity;
	public float mAriseVelocity;

	public float mVolumeLimit;

	public CrossFadeMusic(AudioSource[] usedSources, float ariseVelocity, float decayVelocity)
	{
		Utility.Must(usedSources.Length >= 2, "No Info");
		mUsedASs = usedSources;

		foreach(AudioSource AS in mUsedASs)
		{
			AS.loop = true;
			AS.Stop();
			AS.volume = 0;
		}

		mDecayASs = new List<AudioSource>();
		mAriseAS = null;

		mDecayVelocity = decayVelocity;
		mAriseVelocity = ariseVelocity;

		mVolumeLimit = 1;
	}



	/// <summary>
	/// Returns the quietest source and stops early once the current pick is silent; for example,
	/// volumes 0.5, 0, 0.3 return the second.
	/// </summary>
	AudioSource FindNotUsedAS()
	{
		AudioSource AS = mUsedASs[0];
		for(int i = 1; i < mUsedASs.Length; ++i)
		{
			if(AS.volume > mUsedASs[i].volume)
				AS = mUsedASs[i];

			if(AS.volume <= 0)
				return AS;
		}
		return AS;
	}

	public void StopAll()
	{
		mAriseAS = null;
		mDecayASs = new List<AudioSource>();
		foreach(AudioSource AS in mUsedASs)
		{
			AS.Stop();
			AS.volume = 0;
		}
	}

	public void DecayCurrent()
	{
		if(mAriseAS != null && mAriseAS.volume > 0)
			mDecayASs.Add(mAriseAS);

		mAriseAS = null;
	}

	public void StartOrContinueMusic(AudioClip AC, float volumeLimit)
	{
		mVolumeLimit = Mathf.Clamp01(volumeLimit);
		if(mAriseAS != null)
		{
			// just go on playing
			if(mAriseAS.clip == AC)
				return;

			if(mAriseAS.volume > 0)
				mDecayASs.Add(mAriseAS);
		}

		mAriseAS = null;
		// A null clip or a zero limit only fades the old music out.
		if(AC == null || volumeLimit <= 0)
			return;


		mAriseAS = FindNotUsedAS();
		// The chosen source may still be fading out from an earlier switch; it now arises instead.
		mDecayASs.Remove(mAriseAS);

		mAriseAS.Stop();
		// Starts just above zero so the volume > 0 checks elsewhere treat this source as in use.
		mAriseAS.volume = 0.01f;


		mAriseAS.clip = AC;
		mAriseAS.Play();
	}

	/// <summary>
	/// Also clears the clip of every silent source, then reports whether no source still holds AC.
	/// </summary>
	public bool CanUnloadAudioClip(AudioClip AC)
	{
		foreach(AudioSource AS in mUsedASs)
		{
			if(AS.volume <= 0)
			{
				AS.clip = null;
				AS.volume = 0;
			}

			if(AC == AS.clip)
				return false;
		}

		return true;
	}


	public void UpdateBySoundSystem(float volumeLimit)
	{
		mVolumeLimit = Mathf.Clamp01(volumeLimit);

		bool usedSomethingAtStop = false;
		foreach(AudioSource AS in mDecayASs)
		{
			AS.volume = Mathf.Clamp01 (AS.volume - Time.deltaTime * mDecayVelocity);

			if(AS.volume <= 0)
			{
				AS.clip = null;
				AS.volume = 0;
				usedSomethingAtStop = true;
			}
		}

		// Silent sources are removed into a new list after the loop, because the list can't change
		// while it is being enumerated.
		if(usedSomethingAtStop == true)
		{
			List<AudioSource> refreshedList = new List<AudioSource>();
			foreach(AudioSource AS in mDecayASs)
			{
				if(AS.volume > 0)
					refreshedList.Add(AS);
			}

			mDecayASs = refreshedList;
		}

		if(mAriseAS != null)
		{
			// Moves toward the limit from either side: with limit 0.5, volume 0.8, decay 1 and a
			// 0.1 s frame, the volume becomes 0.7.
			if(mVolumeLimit > mAriseAS.volume)
				mAriseAS.volume = Mathf.Clamp(mAriseAS.volume + mAriseVelocity * Time.deltaTime, 0,  						 mVolumeLimit);
			else
				mAriseAS.volume = Mathf.Clamp(mAriseAS.volume - mDecayVelocity * Time.deltaTime, mVolumeLimit,			 1);
		}
	}
}
