// Stand-in for UnityEngine's audio and particles: AudioClip, AudioSource, AudioListener, ParticleSystem; they hold their state and play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		// Length in seconds of game time; settable so tests can shape a clip.
		public float length = 1f;
	}

	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear,
		Custom,
	}

	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool mPlaying;
		[NonSerialized] double mPlayStart;

		public AudioClip clip { get; set; }
		public AudioRolloffMode rolloffMode { get; set; }
		public bool bypassEffects { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float dopplerLevel { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float minDistance { get; set; } = 1f;
		public float panStereo { get; set; }
		public float pitch { get; set; } = 1f;
		public float reverbZoneMix { get; set; } = 1f;
		public float spatialBlend { get; set; }
		public float spread { get; set; }
		public float volume { get; set; } = 1f;

		// A non-looping source stops after its clip's length of game time.
		public bool isPlaying
		{
			get { return mPlaying && clip != null && (loop || Time.msTime - mPlayStart < clip.length); }
		}

		public void Play()
		{
			mPlaying = true;
			mPlayStart = Time.msTime;
		}

		public void Stop() { mPlaying = false; }

		void OnEnable()
		{
			if(playOnAwake && clip != null)
				Play();
		}

		void OnDisable() { Stop(); }
	}

	public sealed class AudioListener : Behaviour
	{
		internal static float msVolume = 1f;

		public static float volume { get { return msVolume; } set { msVolume = value; } }
	}

	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public Color32 startColor { get; set; }
		}

		List<Particle> mParticles = new List<Particle>();

		public Color startColor { get; set; } = Color.white;
		public bool enableEmission { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float emissionRate { get; set; } = 10f;
		public float startLifetime { get; set; } = 5f;
		public int maxParticles { get; set; } = 1000;
		public bool isPlaying { get; private set; }

		public int particleCount { get { return mParticles.Count; } }

		public void Play() { isPlaying = true; }

		public void Stop() { isPlaying = false; }

		public void Clear() { mParticles.Clear(); }

		/// <summary>
		/// Here particles only pile up where they are emitted: they never move, age or die, and
		/// Play, emissionRate and enableEmission start none, whereas Unity's system simulates and
		/// emits them over time.
		/// </summary>
		public void Emit(int count)
		{
			for(int i = 0; i < count && mParticles.Count < maxParticles; i++)
			{
				Particle p = new Particle();
				p.startColor = startColor;
				p.lifetime = startLifetime;
				p.startLifetime = startLifetime;
				p.position = transform.position;
				mParticles.Add(p);
			}
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, mParticles.Count);
			mParticles.CopyTo(0, particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			mParticles.Clear();
			for(int i = 0; i < size && i < particles.Length; i++)
				mParticles.Add(particles[i]);
		}
	}
}
