/*
 * Plays sounds and music through the audio toolkit's static AudioController, by sound name, and
 * sets the volume of the sound banks the base manager loads. Each bank's categories get their
 * category volume times the master volume, and a new master volume is applied again to every bank
 * already known. Bank-wide pause, unpause and stop gather the bank's item names and act on each
 * name, so every playing instance with that name is reached. Toolkit results come back wrapped in
 * AudioToolkitObject, or as null when the toolkit returns none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// A sound or music played through the audio toolkit.
	/// </summary>
	public class AudioToolkitObject : IAudioObject
	{
		/// <summary>
		/// The toolkit object returned by the play call that made this wrapper.
		/// </summary>
		public AudioObject m_AudioObject = null;

		public AudioToolkitObject(AudioObject aAudioObject)
		{
			m_AudioObject = aAudioObject;
		}
	}

	/// <summary>
	/// Audio manager over the audio toolkit: each sound bank is a prefab holding an AudioController,
	/// whose audio categories are named after the bank's category (ESoundConfig.SoundCategory).
	/// </summary>
	public class AudioToolkitManager : AbstractAudioManager<AudioController>
	{
		#region member variables
		/// <summary>
		/// Multiplier on every category volume set through SetSoundBankVolume; 1 leaves the
		/// category volumes as they are.
		/// </summary>
		private float m_MasterVolume = 1.0f;
		#endregion

		#region private methods
		private static IAudioObject Wrap(AudioObject aAudioObject)
		{
			// No wrapper is made for a null result, so callers can test the return for null when
			// the toolkit played nothing.
			return aAudioObject != null ? new AudioToolkitObject(aAudioObject) : null;
		}

		private static List<string> GetSoundNames(AudioController aSoundBank)
		{
			List<string> names = new List<string>();
			// A missing bank, or a bank without categories, yields an empty list, so the bank-wide
			// calls below do nothing for it.
			if (aSoundBank == null || aSoundBank.AudioCategories == null) return names;

			foreach (AudioCategory category in aSoundBank.AudioCategories)
			{
				if (category == null || category.AudioItems == null) continue;
				foreach (AudioItem item in category.AudioItems)
				{
					if (item != null) names.Add(item.Name);
				}
			}
			return names;
		}
		#endregion

		#region AbstractAudioManager interface
		protected override AudioController GetSoundBankComponent(GameObject aGameObject)
		{
			return aGameObject.GetComponent<AudioController>();
		}

		protected override void SetSoundBankVolume(AudioController aSoundBank, float volume)
		{
			if (aSoundBank.AudioCategories == null) return;

			foreach (AudioCategory category in aSoundBank.AudioCategories)
			{
				// Categories are set by name on the static controller, scaled by the master
				// volume: a category volume of 0.5 with a master volume of 0.8 gives 0.4.
				if (category != null) AudioController.SetCategoryVolume(category.Name, volume * m_MasterVolume);
			}
		}
		#endregion

		#region volume management
		public override void SetMasterVolume(float aVolume)
		{
			m_MasterVolume = aVolume;

			// Each category's volume is applied again to all of its banks, so a new master volume
			// also reaches banks that are already loaded.
			foreach (KeyValuePair<string, List<AudioController>> kv in m_SoundBanksByCategory)
			{
				foreach (AudioController soundBank in kv.Value)
				{
					SetSoundBankVolume(soundBank, GetCategoryVolume(kv.Key));
				}
			}
		}

		public override float GetMasterVolume()
		{
			return m_MasterVolume;
		}
		#endregion

		#region music handling
		public override bool IsMusicPaused
		{
			get
			{
				AudioObject music = AudioController.GetCurrentMusic();
				// No current music counts as not paused.
				return music != null && music.IsPaused();
			}
		}

		public override IAudioObject PlayMusic(string aSoundName, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f)
		{
			// The music is in the Music category, at its volume before its sound bank is loaded too (the title's loading music).
			return Wrap(AudioController.PlayMusic(aSoundName, aVolume * GetCategoryVolume(ESoundConfig.SoundCategory.Music.ToString()), aDelay, aStartTime));
		}

		// No sound device: where the music plays from does not matter.
		public override IAudioObject PlayMusic(string aSoundName, Transform aParent, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f)
		{
			return PlayMusic(aSoundName, aVolume, aDelay, aStartTime);
		}

		public override IAudioObject PlayMusic(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f)
		{
			return PlayMusic(aSoundName, aVolume, aDelay, aStartTime);
		}

		public override bool PauseMusic(float aFadeOut = 0.0f)
		{
			AudioObject music = AudioController.GetCurrentMusic();
			if (music == null) return false;

			music.Pause(aFadeOut);
			return true;
		}

		public override bool UnPauseMusic(float aFadeIn = 0.0f)
		{
			AudioObject music = AudioController.GetCurrentMusic();
			// Returns false both when there is no music and when the music is not paused, so true
			// means an unpause was issued.
			if (music == null || !music.IsPaused()) return false;

			music.Unpause(aFadeIn);
			return true;
		}

		public override bool StopMusic(float aFadeOut = 0.0f)
		{
			// False when no music is current.
			if (AudioController.GetCurrentMusic() == null) return false;

			AudioController.StopMusic();
			return true;
		}
		#endregion

		#region sound handling
		public override IAudioObject PlaySound(string aSoundName, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f)
		{
			return Wrap(AudioController.Play(aSoundName, aVolume, aDelay, aStartTime));
		}

		// No sound device: where the sound plays from does not matter.
		public override IAudioObject PlaySound(string aSoundName, Transform aParent, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f)
		{
			return PlaySound(aSoundName, aVolume, aDelay, aStartTime);
		}

		public override IAudioObject PlaySound(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f)
		{
			return PlaySound(aSoundName, aVolume, aDelay, aStartTime);
		}

		public override void PauseSound(string aSoundName, float aFadeOut = 0.0f)
		{
			foreach (AudioObject sound in AudioController.GetPlayingAudioObjects(aSoundName))
			{
				sound.Pause(aFadeOut);
			}
		}

		public override void UnPauseSound(string aSoundName, float aFadeIn = 0.0f)
		{
			// The lookup is given true here, unlike in PauseSound; the IsPaused check then leaves
			// sounds that are still playing untouched.
			foreach (AudioObject sound in AudioController.GetPlayingAudioObjects(aSoundName, true))
			{
				if (sound.IsPaused()) sound.Unpause(aFadeIn);
			}
		}

		public override bool StopSound(string aSoundName)
		{
			return AudioController.Stop(aSoundName);
		}

		public override bool StopSound(string aSoundName, float aFadeOut)
		{
			return AudioController.Stop(aSoundName);
		}

		public override void PauseSoundBank(RData aSoundBank, float aFadeOut = 0.0f)
		{
			// Acts on every sound named in the bank, wherever it plays from, since PauseSound
			// works by name.
			foreach (string soundName in GetSoundNames(GetSoundBank(aSoundBank)))
			{
				PauseSound(soundName, aFadeOut);
			}
		}

		public override void UnPauseSoundBank(RData aSoundBank, float aFadeIn = 0.0f)
		{
			foreach (string soundName in GetSoundNames(GetSoundBank(aSoundBank)))
			{
				UnPauseSound(soundName, aFadeIn);
			}
		}

		public override void StopSoundBank(RData aSoundBank)
		{
			// -1 is passed as the fade-out.
			StopSoundBank(aSoundBank, -1);
		}

		public override void StopSoundBank(RData aSoundBank, float aFadeOut)
		{
			foreach (string soundName in GetSoundNames(GetSoundBank(aSoundBank)))
			{
				StopSound(soundName, aFadeOut);
			}
		}

		public override void PauseAll(float aFadeOut = 0.0f)
		{
			// Iterates a copy of the bank keys, so the loop is not broken if the loaded banks
			// change while it runs.
			foreach (RData soundBank in new List<RData>(m_LoadedSoundBanks.Keys))
			{
				PauseSoundBank(soundBank, aFadeOut);
			}
		}

		public override void UnPauseAll(float aFadeIn = 0.0f)
		{
			foreach (RData soundBank in new List<RData>(m_LoadedSoundBanks.Keys))
			{
				UnPauseSoundBank(soundBank, aFadeIn);
			}
		}

		public override void StopAll()
		{
			StopAll(-1);
		}

		public override void StopAll(float aFadeOut)
		{
			AudioObject music = AudioController.GetCurrentMusic();
			foreach (AudioController soundBank in m_LoadedSoundBanks.Values)
			{
				foreach (string soundName in GetSoundNames(soundBank))
				{
					// The current music's name is skipped: for a bank holding the music "Title"
					// and the sound "Click", Click is stopped and Title keeps playing.
					if (music == null || soundName != music.audioID) StopSound(soundName, aFadeOut);
				}
			}
		}
		#endregion
	}
}
