using UnityEngine;

/// <summary>
/// Sits on the one-shot AudioSource prefab: once the minimum time has passed and the clip has
/// finished, the GameObject is deactivated. SoundPool removes it from its pooled copies.
/// </summary>
public class DeactivateItself : MonoBehaviour
{
	public float mMinLivingTime = 0.2f;

	private AudioSource mAudioSource;
	private float mLivingDownTimer;

	void Awake()
	{
		mAudioSource = GetComponent<AudioSource>();
	}

	void OnEnable()
	{
		mLivingDownTimer = mMinLivingTime;
	}

	void Update()
	{
		mLivingDownTimer -= Time.unscaledDeltaTime;
		if (mLivingDownTimer <= 0 && mAudioSource.isPlaying == false)
			gameObject.SetActive(false);
	}
}
