// Stand-in for UnityEngine.AudioClip, AudioSource and AudioListener: there is no sound device; a source plays its
// clip over simulated time (isPlaying for the clip's length, unless it loops) and keeps its volume and settings.
namespace UnityEngine
{
	public sealed partial class AudioClip : Object
	{
		// A blank placeholder (Resources.Load of a sound that is not there) lasts one second.
		private AudioClip() : this(44100, 1, 44100) { }
		private AudioClip(int samples, int channels, int frequency)
		{
			this.samples = samples;
			this.channels = channels;
			this.frequency = frequency;
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip(lengthSamples, channels, frequency) { name = name };
		}

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
	}

	public sealed partial class AudioSource : Behaviour
	{
		private bool m_Playing;
		private bool m_Paused;
		private float m_StartedAt;
		private float m_PausedTime;
		// Unity's serialized fields, carried by Instantiate.
		[SerializeField] private AudioClip m_audioClip;
		[SerializeField] private float m_Volume = 1f;
		[SerializeField] private float m_Pitch = 1f;
		[SerializeField] private bool m_Loop;
		[SerializeField] private bool m_Mute;
		[SerializeField] private bool m_PlayOnAwake = true;

		public AudioClip clip { get { return m_audioClip; } set { m_audioClip = value; } }
		public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
		public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
		public bool loop { get { return m_Loop; } set { m_Loop = value; } }
		public bool mute { get { return m_Mute; } set { m_Mute = value; } }
		public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

		// Seconds into the clip; a source plays by the unscaled clock, as sound does not follow Time.timeScale.
		public float time
		{
			get
			{
				if (!m_Playing || clip == null) return 0f;
				float t = m_Paused ? m_PausedTime : (Time.unscaledTime - m_StartedAt) * pitch;
				return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
			}
			set { if (m_Playing) { m_StartedAt = Time.unscaledTime - value / (pitch == 0f ? 1f : pitch); m_PausedTime = value; } }
		}

		public bool isPlaying
		{
			get
			{
				if (!m_Playing || m_Paused || clip == null || !isActiveAndEnabled) return false;
				return loop || (Time.unscaledTime - m_StartedAt) * pitch < clip.length;
			}
		}

		public void Play()
		{
			if (clip == null) return;
			m_Playing = true;
			m_Paused = false;
			m_StartedAt = Time.unscaledTime;
		}
		public void Stop() { m_Playing = false; m_Paused = false; }
		public void Pause() { if (!m_Playing || m_Paused) return; m_PausedTime = (Time.unscaledTime - m_StartedAt) * pitch; m_Paused = true; }
		public void UnPause() { if (!m_Paused) return; m_Paused = false; m_StartedAt = Time.unscaledTime - m_PausedTime / (pitch == 0f ? 1f : pitch); }
		// A one-shot sound does not change the source's clip or state.
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }

		private void OnEnable()
		{
			if (playOnAwake && !m_Playing) Play();
		}

		private void OnDisable() { Stop(); }
	}

	public sealed partial class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
