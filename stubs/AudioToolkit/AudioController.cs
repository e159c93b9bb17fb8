// Stand-in for the ClockStone Audio Toolkit's AudioController, as the game names it (BelmeZa.AudioController): no sound device; it keeps what plays, for how long and at what volume, per category, and logs each sound heard.
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	public class AudioController : MonoBehaviour
	{
		// A sound bank's categories (set in its prefab); registered while the bank lives.
		public AudioCategory[] AudioCategories;

		// Length given to an audio id that no sound bank registered.
		public const float UnregisteredClipLength = 1f;

		private static readonly Dictionary<string, AudioItem> s_Items = new Dictionary<string, AudioItem>();
		private static readonly Dictionary<string, float> s_CategoryVolumes = new Dictionary<string, float>();
		private static readonly List<AudioObject> s_Playing = new List<AudioObject>();
		private static AudioObject s_CurrentMusic;

		void Awake()
		{
			if (AudioCategories == null) return;
			foreach (AudioCategory category in AudioCategories)
			{
				if (category == null || category.Name == null) continue;
				if (!s_CategoryVolumes.ContainsKey(category.Name)) s_CategoryVolumes[category.Name] = category.Volume;
				if (category.AudioItems == null) continue;
				foreach (AudioItem item in category.AudioItems)
				{
					if (item == null || item.Name == null) continue;
					item.m_Category = category.Name;
					s_Items[item.Name] = item;
				}
			}
		}

		void OnDestroy()
		{
			if (AudioCategories == null) return;
			foreach (AudioCategory category in AudioCategories)
				if (category != null && category.AudioItems != null)
					foreach (AudioItem item in category.AudioItems)
						if (item != null && item.Name != null && s_Items.TryGetValue(item.Name, out AudioItem known) && known == item) s_Items.Remove(item.Name);
		}

		public static AudioObject Play(string audioID)
		{
			return Play(audioID, 1f, 0f, 0f);
		}

		public static AudioObject Play(string audioID, float volume, float delay = 0f, float startTime = 0f)
		{
			return Start(audioID, volume, delay, startTime, false);
		}

		public static AudioObject PlayMusic(string audioID)
		{
			return PlayMusic(audioID, 1f);
		}

		public static AudioObject PlayMusic(string audioID, float volume, float delay = 0f, float startTime = 0f)
		{
			StopMusic();
			s_CurrentMusic = Start(audioID, volume, delay, startTime, true);
			return s_CurrentMusic;
		}

		public static void StopMusic()
		{
			if (s_CurrentMusic != null) s_Playing.Remove(s_CurrentMusic);
			s_CurrentMusic = null;
		}

		public static AudioObject GetCurrentMusic()
		{
			Prune();
			return s_CurrentMusic;
		}

		public static bool Stop(string audioID)
		{
			bool stopped = s_Playing.RemoveAll(o => o.audioID == audioID) > 0;
			if (s_CurrentMusic != null && s_CurrentMusic.audioID == audioID) s_CurrentMusic = null;
			return stopped;
		}

		public static void StopAll()
		{
			s_Playing.Clear();
			s_CurrentMusic = null;
		}

		public static bool IsPlaying(string audioID)
		{
			return GetPlayingAudioObjects(audioID).Count > 0;
		}

		public static List<AudioObject> GetPlayingAudioObjects(string audioID, bool includePausedAudio = false)
		{
			Prune();
			return s_Playing.FindAll(o => o.audioID == audioID && (includePausedAudio || !o.IsPaused()));
		}

		public static void SetCategoryVolume(string name, float volume)
		{
			s_CategoryVolumes[name] = volume;
			foreach (AudioObject playing in s_Playing)
				if (playing.category == name) playing.volume = playing.m_ItemVolume * volume;
		}

		private static AudioObject Start(string audioID, float volume, float delay, float startTime, bool isMusic)
		{
			Prune();
			AudioItem item;
			// An audioID that no sound bank registered still plays in this stub, with no category
			// and a length of UnregisteredClipLength, whereas the Audio Toolkit logs a warning and
			// returns null for it.
			s_Items.TryGetValue(audioID ?? string.Empty, out item);
			string category = item != null ? item.m_Category : null;
			float categoryVolume = 1f;
			if (category != null && s_CategoryVolumes.TryGetValue(category, out float v)) categoryVolume = v;
			if (categoryVolume <= 0f) return null; // a muted category does not play

			AudioObject playing = new AudioObject();
			playing.audioID = audioID;
			playing.category = category;
			playing.clipLength = item != null ? item.ClipLength : UnregisteredClipLength;
			playing.m_Loop = item != null ? item.Loop : isMusic;
			playing.m_ItemVolume = volume;
			playing.volume = volume * categoryVolume;
			playing.m_StartedAt = Time.time + delay;
			playing.m_StartOffset = startTime;
			s_Playing.Add(playing);
			if (playing.volume > 0f) Debug.Log("AudioController: plays '" + audioID + "'" + (category != null ? " (" + category + ")" : string.Empty) + (isMusic ? " as music" : string.Empty));
			return playing;
		}

		// The player's screen shows what the bank's sounds are playing.
		internal override string DescribeForScreen()
		{
			Prune();
			List<string> ids = s_Playing.FindAll(o => !o.IsPaused() && AudioCategories != null && System.Array.Exists(AudioCategories, c => c != null && c.Name == o.category)).ConvertAll(o => o.audioID);
			return ids.Count > 0 ? "[playing " + string.Join(", ", ids) + "]" : null;
		}

		// Sounds that are not looped end after their length.
		private static void Prune()
		{
			s_Playing.RemoveAll(o => !o.m_Loop && o.audioTime >= o.clipLength && Time.time >= o.m_StartedAt);
			if (s_CurrentMusic != null && !s_Playing.Contains(s_CurrentMusic)) s_CurrentMusic = null;
		}
	}

	[System.Serializable]
	public class AudioCategory
	{
		public string Name;
		public float Volume = 1f;
		public AudioItem[] AudioItems;
	}

	[System.Serializable]
	public class AudioItem
	{
		public string Name;
		// The clip's length in seconds (no sound data here).
		public float ClipLength = AudioController.UnregisteredClipLength;
		public bool Loop;

		[System.NonSerialized] internal string m_Category;
	}

	// One playing sound.
	public class AudioObject
	{
		public string audioID { get; internal set; }
		public string category { get; internal set; }
		public float clipLength { get; internal set; }
		public float volume { get; internal set; }

		internal float m_ItemVolume;
		internal bool m_Loop;
		internal float m_StartedAt;
		internal float m_StartOffset;
		internal float m_PausedAt = -1f;

		// A paused sound keeps its place in the clip until unpaused (no fades without a sound device).
		public void Pause(float fadeOutTime = 0f) { if (m_PausedAt < 0f) m_PausedAt = Time.time; }
		public void Unpause(float fadeInTime = 0f) { if (m_PausedAt >= 0f) { m_StartedAt += Time.time - m_PausedAt; m_PausedAt = -1f; } }
		public bool IsPaused(bool returnTrueIfStillFadingOut = true) { return m_PausedAt >= 0f; }

		// Seconds into the clip (wraps when looped).
		public float audioTime
		{
			get
			{
				float t = Mathf.Max(0f, (m_PausedAt >= 0f ? m_PausedAt : Time.time) - m_StartedAt) + m_StartOffset;
				if (m_Loop && clipLength > 0f) t %= clipLength;
				return t;
			}
		}
	}
}
