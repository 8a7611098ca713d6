/*
 * Singleton that plays one-shot sounds and background music. A sound comes either as a clip or as
 * an index into the current SoundKit's clip list. EventSpawnFilter decides, from the clip name's
 * hash and the scene's frame and time offsets, whether the sound may play; SoundPool then spawns
 * it. Music runs through a CrossFadeMusic built from the music AudioSources, which is fed the base
 * volume times the kit's music factor every frame. CheckInit sets everything up once and is called
 * first by most public methods; the music and sound settings persist in PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


    /// <summary>
    /// Sample of usage:
    /// ===============
    /// SoundSystem.GetInstance().SoundPlay(mAudioClip, 1f);
    /// </summary>
    public class SoundSystem : MonoBehaviour
    {
        /// <summary>
        /// PlayerPrefs keys for the saved music base volume and sound volume.
        /// </summary>
        private const string mcMusicVolumeKey = "MusicVolume_NewX1";
        private const string mcSoundVolumeKey = "SoundVolume_NewX1";

        private static SoundSystem msThis;

        /// <summary>
        /// The music base volume used when music is on. Loaded values are clamped to at most this.
        /// </summary>
        [Range (0.1f, 1f)]
        public float mMusic_MaxPower = 0.65f;
        /// <summary>
        /// CheckInit turns the arise and decay times into rates of 1/time; for example, 0.2 seconds
        /// gives 5 per second. The Range minimum of 0.1 keeps that division away from zero.
        /// </summary>
        [Range (0.1f, 1f)]
        public float mMusic_AriseTime = 0.2f;
        [Range (0.1f, 1f)]
        public float mMusic_DecayTime = 0.2f;
        public AudioSource[] mAudioSourceMusic;

        //----

        private SoundKit.AudioClipParametrizied[] mUsedAudioClips;       
        /// <summary>
        /// The kit in use. When none was set, CheckInit falls back to the child SoundKit.
        /// </summary>
        private SoundKit mUsedSoundKit;
        private BE.SceneSlotGame mSceneSlotGame;
        private AudioClip mCurrentMusicAudioClip;
        private CrossFadeMusic mCrossFadeMusic;       
        private SoundPool mSoundPool;
        /// <summary>
        /// Set once CheckInit has run; from then on, later CheckInit calls return immediately.
        /// </summary>
        private bool mIsStarted;
        private SoundKit mStubSoundKit;

        //----

        public static SoundSystem GetInstance()
        {
            return msThis ?? (msThis = Utility.FindMonoBehaviourOfType_EnabledAndDisabled<SoundSystem>());
        }

        // Common stuff-
        public float mMusicBaseVolume { get; private set; }
        public float mSoundVolume { get; private set; }

        /// <summary>
        /// These fixed indexes point into the current kit's clip list. An index outside that list
        /// plays nothing.
        /// </summary>
        public void SoundPlay_StopSound()
        {
            SoundPlay(2);
        }

        public void SoundPlay_GoldAchieved()
        {
            SoundPlay(4);
        }

        public void SoundPlay_SpinStarted()
        {
            SoundPlay(5);
        }

        public void OnButtonClickSound()
        {
            SoundPlay(0);
        }

        public CrossFadeMusic GetCrossFadeMusic()
        {
            return mCrossFadeMusic;
        }

        public void DecayCurrentMusic()
        {
            // Clearing the remembered clip means a later MusicPlay no longer passes the decayed
            // clip to the cross-fader.
            mCurrentMusicAudioClip = null;
            mCrossFadeMusic.DecayCurrent();
        }

        // set music which can be cross faded smoothly while volume is changes!
        public void SetMusic(AudioClip AC)
        {
            mCurrentMusicAudioClip = AC;
            mCrossFadeMusic.StartOrContinueMusic(mCurrentMusicAudioClip,
                mMusicBaseVolume * mUsedSoundKit.mMusic_Factor);
        }

        private void SetMusicVolume(bool value)
        {
            // Music is either on at mMusic_MaxPower or off at 0. The toggle gives no levels in
            // between.
            mMusicBaseVolume = value ? mMusic_MaxPower : 0f;
        }

        public void ToggleMusic(bool value)
        {
            // CheckInit must come first. Otherwise the ConfigLoad inside it would overwrite the
            // value set just below.
            CheckInit();

            SetMusicVolume(value);

            ConfigSave();
        }

        public void ToggleSound(bool value)
        {
            CheckInit();

            SetSoundVolume(value ? 1 : 0);

            ConfigSave();            
        }

        private void SetSoundVolume(float value)
        {
            mSoundVolume = value;
            // Sound volume drives the global AudioListener volume, so it scales every audio
            // source, music included.
            AudioListener.volume = mSoundVolume;
        }

        void Awake ()
        {
            Utility.OnAwakeSingleton<SoundSystem>(this, ref msThis);

            CheckInit();            
        }

        public void SetSoundKit(SoundKit kit)
        {
            // SetSoundKit can be called before CheckInit. A kit set that way is kept, because
            // CheckInit only substitutes the child kit when none is present.
            mUsedAudioClips = kit.GetKit();
            mUsedSoundKit = kit;
        }

        public void CheckInit()
        {
            if (mIsStarted)
                return;

            mStubSoundKit = GetComponentInChildren<SoundKit>();
            if (mUsedSoundKit == null)
                SetSoundKit (mStubSoundKit);

            mCrossFadeMusic = new CrossFadeMusic(mAudioSourceMusic, 
                1f / mMusic_AriseTime, 1f / mMusic_DecayTime);

            // The flag is raised before the remaining steps. That way, MusicPlay, which calls
            // CheckInit again, returns at once instead of recursing.
            mIsStarted = true;
        
            mSoundPool = SoundPool.GetInstance();            
            mSceneSlotGame = BE.SceneSlotGame.GetInstance();

            // Defaults are full sound with music on. ConfigLoad then overrides them if saved
            // values exist.
            SetSoundVolume(1f);
            SetMusicVolume(true);

            ConfigLoad();

            MusicPlay();
        }

        void OnDestroy()
        {
            Utility.OnDestroySingleton<SoundSystem>(this, ref msThis);    
        }

        private void ConfigSave()
        {
            PlayerPrefs.SetFloat(mcMusicVolumeKey, mMusicBaseVolume);
            PlayerPrefs.SetFloat(mcSoundVolumeKey, mSoundVolume);
        }

        private void ConfigLoad()
        {
            // On first run nothing is stored, so the defaults just set are written out instead.
            // Only the music key is checked, since ConfigSave always writes both keys together.
            if (!PlayerPrefs.HasKey(mcMusicVolumeKey))
            {
                ConfigSave();
                return;
            }

            // Clamped into 0..mMusic_MaxPower, so lowering the max power in the inspector also
            // caps an older saved value. For example, a saved 0.65 with a max of 0.5 loads as 0.5.
            mMusicBaseVolume = Mathf.Clamp (PlayerPrefs.GetFloat(mcMusicVolumeKey, mMusic_MaxPower), 0f, mMusic_MaxPower);
            SetSoundVolume (PlayerPrefs.GetFloat(mcSoundVolumeKey, 1f));
        }

        public void PlayAudioClip_NonFiltered(AudioClip clip, Vector3 position,
            float pitch = -1, float volume = -1)
        {
            CheckInit();

            mSoundPool.SpawnSound(clip, position, pitch, volume);
        }

        public void SoundPlay(AudioClip AC, float power, float pitch = -1)
        {
            CheckInit();

            EventSpawnFilter soundFilter = EventSpawnFilter.GetInstance();
            // Plays only when the power is positive, the clip exists and a filter exists that
            // accepts the spawn; with no EventSpawnFilter in the scene, nothing plays. The filter
            // is keyed by the clip name's hash, so different clips with the same name share one
            // key.
            if (power > 0 && AC != null && soundFilter != null &&
                soundFilter.TrySpawnSound (AC.name.GetHashCode(),
                    mSceneSlotGame.mSoundSpawnFrameOffsetFilter,
                    mSceneSlotGame.mSoundSpawnTimeOffsetFilter))
            {
                // power is passed on as the pool's volume. The default pitch of -1 is passed
                // through unchanged.
                PlayAudioClip_NonFiltered(AC, Vector3.zero, pitch, power);
            }
        }

        private bool CanPlayIndexedSound(int soundIndex)
        {
            // Valid indexes run from 0 to Length-1 of the current kit. Without a kit, nothing is
            // playable.
            return (mUsedAudioClips != null && soundIndex < mUsedAudioClips.Length && soundIndex >= 0);
        }

        public void SoundPlay(int soundIndex)
        {
            CheckInit();

            if (CanPlayIndexedSound(soundIndex))
                SoundPlay(mUsedAudioClips[soundIndex].mAudioClip, 
                    mUsedAudioClips[soundIndex].mPower); 
        }

        public void SoundPlayDelayed(int soundIndex, float delay)
        {
            CheckInit();

            if (CanPlayIndexedSound(soundIndex))
                SoundPlayDelayed(mUsedAudioClips[soundIndex].mAudioClip, delay,
                    mUsedAudioClips[soundIndex].mPower);
        }

        public void SoundPlayDelayed(AudioClip AC, float delay, float power)
        {            
            CheckInit();

            if (AC != null && power > 0f)
                StartCoroutine(SoundPlayDelayed_Inner(AC, delay, power));
        }

        private IEnumerator SoundPlayDelayed_Inner(AudioClip AC, float delay, float power)
        {
            // A delay of 0.01 seconds or less plays at once when the coroutine starts. The sound
            // still goes through the spawn filter at play time.
            if (delay > 0.01f)
                yield return new WaitForSeconds(delay);

            SoundPlay(AC, power);
        }

        void Update()
        {
            // Gives the cross-fader the target volume every frame, so a change to the base volume
            // or to the kit factor reaches the music on the next frame.
            mCrossFadeMusic.UpdateBySoundSystem(mMusicBaseVolume * mUsedSoundKit.mMusic_Factor);
        }

        public void MusicPlay()
        {
            CheckInit();

            // With music off, nothing starts. The remembered clip is kept for a later MusicPlay
            // after music is switched back on.
            if (mMusicBaseVolume <= 0f)
                return;

            mCrossFadeMusic.StartOrContinueMusic(mCurrentMusicAudioClip, 
                mMusicBaseVolume * mUsedSoundKit.mMusic_Factor);
        }

        public void MusicStop()
        {
            CheckInit();

            mCrossFadeMusic.StopAll();
        }
        
    }
