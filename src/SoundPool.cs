/*
 * Keeps a pool of inactive one-shot audio sources built from a prefab and plays clips on them at
 * given positions. Awake fills the pool. SpawnSound takes the first source that is not playing,
 * grows the pool when all are busy, resets the source to the prefab's settings and plays the clip.
 */
using UnityEngine;
using System;





public class SoundPool : MonoBehaviour {
	
	private static SoundPool msThis = null;
	
	public GameObject mAudioSourceOneShootPrefab;

	[Range(1, 200)]
	public int mPrefferedPoolCapacity = 50;
	[Range(1, 10)]
	public int mPoolGrowStep = 10;

	private AudioSource[] mPool;
    private bool mIsStarted;

	private AudioSource mASOPrefab;

	public static SoundPool GetInstance()
	{
		return msThis ?? (msThis = FindObjectOfType<SoundPool>());
	}
	void OnDestroy()
	{
		Utility.OnDestroySingleton (this, ref msThis);
	}
	
	void Awake()
	{
		Utility.OnAwakeSingleton (this, ref msThis);

		mASOPrefab = mAudioSourceOneShootPrefab.GetComponent<AudioSource>();
		
		mPool = new AudioSource[0];
		PoolGrow(mPrefferedPoolCapacity);
	    mIsStarted = true;
	}
	
	/// <summary>
	/// Existing sources keep their slots; only the new ones are built.
	/// </summary>
	void PoolGrow(int countAdd)
	{
		AudioSource[] newCopy = new AudioSource[mPool.Length + countAdd];
		for(int i = 0; i < mPool.Length; ++i)
			newCopy[i] = mPool[i];
		
		for( var i = mPool.Length; i < newCopy.Length; ++i)
			newCopy[i] = Build(i);
		
		mPool = newCopy;
	}
	
	AudioSource Build(int index)
	{
		GameObject GO_ASO = Utility.Instantiate (mAudioSourceOneShootPrefab);
		AudioSource AS_ASO = GO_ASO.GetComponent<AudioSource>();
		
		AS_ASO.clip = null;
		GO_ASO.transform.SetParent( transform );
		GO_ASO.name = mAudioSourceOneShootPrefab.name + "  " + index;
		AS_ASO.playOnAwake = false;
	
		AudioSourceDestroyer ASD = GO_ASO.GetComponent<AudioSourceDestroyer>();
		if(ASD != null)
		{
			// Pooled objects must survive playback, so the destroyer only deactivates them and
			// keeps the indexed name.
			ASD.mShouldKillAudioSource = false;
			ASD.mOriginUsedName = GO_ASO.name;
		}

		// ASO stored in pool; no automatic deactivation
		Destroy(GO_ASO.GetComponent<DeactivateItself>());
		GO_ASO.SetActive(false);

		return AS_ASO;
	}
	
	AudioSource FoundSilentOrGrow( int depth = 1)
	{
		for( int i = 0; i < mPool.Length; ++i)
		{
			if(mPool[i].isPlaying == false)
				return mPool[i];
		}
		PoolGrow(mPoolGrowStep * depth);
		// Each further pass grows by a larger amount: with a step of 10, by 10, then by 20.
		return FoundSilentOrGrow(depth = depth +1) ;
	}
	
	void SetToOrigin(AudioSource target)
	{
		target.Stop();
		// Reactivated here; the previous call's pitch and volume are overwritten with the prefab's
		// values below.
		target.gameObject.SetActive(true);

		target.clip = null;
		target.pitch = mASOPrefab.pitch;
		target.volume = mASOPrefab.volume; 
		target.bypassEffects = mASOPrefab.bypassEffects;
		target.panStereo = mASOPrefab.panStereo;
		target.spatialBlend = mASOPrefab.spatialBlend;
		target.reverbZoneMix = mASOPrefab.reverbZoneMix;	
		target.mute = mASOPrefab.mute;
		target.loop = mASOPrefab.loop;
		target.playOnAwake = mASOPrefab.playOnAwake;
		target.dopplerLevel = mASOPrefab.dopplerLevel;
		target.spread = mASOPrefab.spread;			
		target.rolloffMode = mASOPrefab.rolloffMode;
		target.minDistance = mASOPrefab.minDistance;
		target.maxDistance = mASOPrefab.maxDistance;
	}
	


	public void SpawnSound(AudioClip clip, Vector3 position, float pitch = -1f, float volume = -1f)
	{
	    // Calls made before Awake has built the pool are ignored.
	    if (true != mIsStarted)
	    {
	        return;
	    }

		// single shot
		var result = FoundSilentOrGrow();
		SetToOrigin(result);

		// Go!
		result.transform.position = position;
		result.transform.rotation = Quaternion.identity;

		result.clip = clip;
		// Values of zero or less, such as the default -1, keep the prefab setting.
		if(pitch > 0)
			result.pitch = pitch;
		if(volume > 0)
			result.volume = volume;

		result.Play();
	}
}
