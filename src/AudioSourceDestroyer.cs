/*
 * Once its minimum time has run out and the sibling audio source has stopped, deactivates the
 * object and, if allowed, destroys it; in the editor it marks playing objects by name.
 */
using UnityEngine;


public class AudioSourceDestroyer:MonoBehaviour
{

	private AudioSource mAudioSource;
	public bool mShouldKillAudioSource = true;
	public float mMinLivingTime = 0.2f;

	public string mOriginUsedName {
		get;
		set;
	}

	void Awake()
	{
		mAudioSource = GetComponent<AudioSource>();

		if (mOriginUsedName == null || mOriginUsedName.Length <= 0)
			mOriginUsedName = gameObject.name;

	}
	void Update()
	{
		// Unscaled time is used, so timeScale does not stretch the wait.
		mMinLivingTime -= Time.unscaledDeltaTime;
		if(mMinLivingTime <= 0 && mAudioSource.isPlaying == false)
		{
			gameObject.SetActive(false);
			if(mShouldKillAudioSource)
				Destroy(gameObject);
		}

		if(Utility.IsEditorPlatform())
		{
			if(mAudioSource.isPlaying == true)
				gameObject.name = mOriginUsedName + " Playing";
			else
				gameObject.name = mOriginUsedName;
		}
	}
}
