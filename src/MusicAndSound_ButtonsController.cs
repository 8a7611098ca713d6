/*
 * Keeps the music and sound toggles in step with SoundSystem, where a toggle's true value means
 * that channel is off. Turning sound off also switches music off, and turning music on also
 * switches sound on.
 */
using UnityEngine;



public class MusicAndSound_ButtonsController : MonoBehaviour
{
	private static MusicAndSound_ButtonsController msThis = null;

	public UIToggle mButtonToggle_Music;
	public UIToggle mButtonToggle_Sound;

	private SoundSystem mSoundSystem;
	/// <summary>
	/// Toggle callbacks are ignored until Start has set the initial values.
	/// </summary>
	private bool mIsStarted = false;

	public static MusicAndSound_ButtonsController GetInstance()
	{
		return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<MusicAndSound_ButtonsController>());
	}

	void Awake()
	{
		Utility.OnAwakeSingleton (this, ref msThis);
	}
	void OnDestroy()
	{
		Utility.OnDestroySingleton (this, ref msThis);
	}

	// Use this for initialization
	void Start()
	{
		mSoundSystem = SoundSystem.GetInstance();

		mButtonToggle_Sound.startsActive = mSoundSystem.mSoundVolume <= 0;
		mButtonToggle_Sound.value = mButtonToggle_Sound.startsActive;

		// With sound off, music is shown as off as well.
		if(mButtonToggle_Sound.value == true)
		{
			mButtonToggle_Music.startsActive = true;
			mButtonToggle_Music.value = true;
		}
		else
		{
			mButtonToggle_Music.startsActive = mSoundSystem.mMusicBaseVolume <= 0;
			mButtonToggle_Music.value = mButtonToggle_Music.startsActive;
		}

		mIsStarted = true;
	}

	public void MusicToggled()
	{
		bool targetedValue = mButtonToggle_Music.value;

		if(mIsStarted == false)
			return;

		// The nested SoundToggled sees its target as false, so it does not call back here.
		if(mButtonToggle_Sound.value == true && targetedValue == false)
		{
			mButtonToggle_Sound.value = false;
			SoundToggled();
		}

		// Inverted, because a true toggle value means off.
		mSoundSystem.ToggleMusic(!targetedValue);

		if(targetedValue == true)
			mSoundSystem.MusicStop();
		else
			mSoundSystem.MusicPlay();

		mSoundSystem.OnButtonClickSound();
	}

	public void SoundToggled()
	{
		bool targetedValue = mButtonToggle_Sound.value;

		if(mIsStarted == false)
			return;

		if(mButtonToggle_Music.value == false && targetedValue == true)
		{
			mButtonToggle_Music.value = true;
			MusicToggled();
		}

		mSoundSystem.ToggleSound(!targetedValue);
		mSoundSystem.OnButtonClickSound();
	}
}
