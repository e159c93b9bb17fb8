using System;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// This is serializable so banks can be registered ahead of time through m_SoundBankInfos.
	/// Those entries fix each bank's category before the first load.
	/// </summary>
	[Serializable]
	public class SoundBankInfo
	{
		public RData m_RData = null;
		public string m_Category = null;

		public SoundBankInfo() {}
		public SoundBankInfo(RData aData, string aCategory)
		{
			m_RData = aData;
			m_Category = aCategory;
		}

		/// <summary>
		/// This is a shallow copy: the new info shares the same RData reference.
		/// </summary>
		public SoundBankInfo(SoundBankInfo aInfo)
		{
			m_RData = aInfo.m_RData;
			m_Category = aInfo.m_Category;
		}
	}

	/// <summary>
	/// Audio manager interface for managing the global sound volume and sound banks loading
	/// </summary>
	public abstract class AudioManager : MonoSingleton<AudioManager>, IAudioManager
	{
		#region sound bank handling
		/// <summary>
		/// Checks whether the specified sound bank is loaded.
		/// </summary>
		/// <param name="aSoundBank">Sound bank to check.</param>
		/// <returns><c>true</c> if the sound bank is loaded; otherwise, <c>false</c>.</returns>
		public abstract bool IsSoundBankLoaded(RData aSoundBank);
		/// <summary>
		/// Checks whether the specified sound bank is loaded.
		/// </summary>
		/// <param name="aSoundBankInfo">Sound bank to check.</param>
		/// <returns><c>true</c> if the sound bank is loaded; otherwise, <c>false</c>.</returns>
		public abstract bool IsSoundBankLoaded(SoundBankInfo aSoundBankInfo);
		/// <summary>
		/// Checks whether the specified sound bank is loaded.
		/// </summary>
		/// <param name="aSoundBank">Sound bank to check.</param>
		/// <typeparam name="E">The RData enum.</typeparam>
		/// <returns><c>true</c> if the sound bank is loaded; otherwise, <c>false</c>.</returns>
		public abstract bool IsSoundBankLoaded<E>(RDataAndEnum<E> aSoundBank);

		/// <summary>
		/// Unloads all loaded sound banks, then loads an other bunch at the desired location.
		/// </summary>
		/// <param name="aBanksToLoad">The sound banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public abstract Coroutine ChangeSoundBanks(List<RData> aBanksToLoad, Action<List<RData>> aLoadCompleteCallback);
		/// <summary>
		/// Unloads all loaded sound banks, then loads an other bunch at the desired location.
		/// </summary>
		/// <param name="aBanksToLoad">The sound banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		/// <typeparam name="E">The RData enum.</typeparam>
		public abstract Coroutine ChangeSoundBanks<E>(List<RDataAndEnum<E>> aBanksToLoad, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback);

		/// <summary>
		/// Loads a list of sound banks.
		/// </summary>
		/// <param name="aBanks"> Banks the list of banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public abstract Coroutine LoadSoundBanks(List<RData> aBanks, Action<List<RData>> aLoadCompleteCallback);
		/// <summary>
		/// Loads a sound bank.
		/// </summary>
		/// <param name="aBank">The bank to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public abstract Coroutine LoadSoundBank(RData aBank, Action<RData> aLoadCompleteCallback);
		/// <summary>
		/// Loads a list of sound banks.
		/// </summary>
		/// <param name="aSoundBankInfos">List of sound banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public abstract Coroutine LoadSoundBanks(List<SoundBankInfo> aSoundBankInfos, Action<List<SoundBankInfo>> aLoadCompleteCallback);
		/// <summary>
		/// Loads a sound bank.
		/// </summary>
		/// <param name="aSoundBankInfo">The sound bank to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public abstract Coroutine LoadSoundBank(SoundBankInfo aSoundBankInfo, Action<SoundBankInfo> aLoadCompleteCallback);
		/// <summary>
		/// Loads a list of sound banks.
		/// </summary>
		/// <param name="aSoundBanks">List of sound banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		/// <typeparam name="E">The RData enum.</typeparam>
		public abstract Coroutine LoadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback);
		/// <summary>
		/// Loads a sound bank.
		/// </summary>
		/// <param name="aSoundBank">The sound bank to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		/// <typeparam name="E">The RData enum.</typeparam>
		public abstract Coroutine LoadSoundBank<E>(RDataAndEnum<E> aSoundBank, Action<RDataAndEnum<E>> aLoadCompleteCallback);

		/// <summary>
		/// Unloads a list of sound banks.
		/// </summary>
		/// <param name="aSoundBanks">List of sound banks to unload.</param>
		public abstract void UnloadSoundBanks(List<RData> aSoundBanks);
		/// <summary>
		/// Unloads a sound bank.
		/// </summary>
		/// <param name="aSoundBank">The sound bank to unload.</param>
		public abstract void UnloadSoundBank(RData aSoundBank);
		/// <summary>
		/// Unloads a list of sound banks.
		/// </summary>
		/// <typeparam name="E">The RData enum.</typeparam>
		/// <param name="aSoundBanks">List of sound banks to unload.</param>
		public abstract void UnloadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks);
		/// <summary>
		/// Unloads a sound bank.
		/// </summary>
		/// <typeparam name="E">The RData enum.</typeparam>
		/// <param name="aSoundBank">The sound bank to unload.</param>
		public abstract void UnloadSoundBank<E>(RDataAndEnum<E> aSoundBank);
		/// <summary>
		/// Unloads all sound banks.
		/// </summary>
		public abstract void UnloadAllSoundBanks();
		#endregion


		#region volume management
		/// <summary>
		/// Sets the master volume.
		/// </summary>
		/// <param name="aVolume">Volume to set (1.0 being the 100%).</param>
		public abstract void SetMasterVolume(float aVolume);
		/// <summary>
		/// Gets the master volume.
		/// </summary>
		/// <returns>The current master volume.</returns>
		public abstract float GetMasterVolume();

		/// <summary>
		/// Sets the volume of the specified category.
		/// </summary>
		/// <param name="aCategory">Category to change.</param>
		/// <param name="aVolume">Volume to set (1.0 being the 100%).</param>
		public abstract void SetCategoryVolume(string aCategory, float aVolume);
		/// <summary>
		/// Gets the volume of the specified category.
		/// </summary>
		/// <param name="aCategory">Category to check.</param>
		/// <returns>The current category volume.</returns>
		public abstract float GetCategoryVolume(string aCategory);
		#endregion


		#region music handling
		/// <summary>
		/// Gets a value indicating whether the music is currently paused.
		/// </summary>
		/// <value><c>true</c> if the music is paused; otherwise, <c>false</c>.</value>
		public abstract bool IsMusicPaused { get; }

		/// <summary>
		/// Plays a music.
		/// </summary>
		/// <returns>The music.</returns>
		/// <param name="aSoundName">The sound's name.</param>
		/// <param name="aVolume">Volume to play the sound with (1.0 being the 100%).</param>
		/// <param name="aDelay">Delay before the music is played.</param>
		/// <param name="aStartTime">Music start time.</param>
		public abstract IAudioObject PlayMusic(string aSoundName, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);
		/// <summary>
		/// Plays a music.
		/// </summary>
		/// <returns>The music.</returns>
		/// <param name="aSoundName">The sound's name.</param>
		/// <param name="aParent">The Transform to attach to.</param>
		/// <param name="aVolume">Volume to play the sound with (1.0 being the 100%).</param>
		/// <param name="aDelay">Delay before the music is played.</param>
		/// <param name="aStartTime">Music start time.</param>
		public abstract IAudioObject PlayMusic(string aSoundName, Transform aParent, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);
		/// <summary>
		/// Plays a music.
		/// </summary>
		/// <returns>The music.</returns>
		/// <param name="aSoundName">The sound's name.</param>
		/// <param name="aWorldPosition">Music spawn position.</param>
		/// <param name="aParent">The Transform to attach position reference to.</param>
		/// <param name="aVolume">Volume to play the sound with (1.0 being the 100%).</param>
		/// <param name="aDelay">Delay before the music is played.</param>
		/// <param name="aStartTime">Music start time.</param>
		public abstract IAudioObject PlayMusic(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);

		/// <summary>
		/// Pauses the current music.
		/// </summary>
		/// <param name="aFadeOut">Fade out duration.</param>
		/// <returns><c>true</c> if the music was successfully paused; otherwise, <c>false</c>.</returns>
		public abstract bool PauseMusic(float aFadeOut = 0.0f);
		/// <summary>
		/// Resume the current music.
		/// </summary>
		/// <param name="aFadeOut">Fade in duration.</param>
		/// <returns><c>true</c> if the music was successfully resumed; otherwise, <c>false</c>.</returns>
		public abstract bool UnPauseMusic(float aFadeIn = 0.0f);

		/// <summary>
		/// Stops the current music.
		/// </summary>
		/// <param name="aFadeOut">Fade out duration.</param>
		/// <returns><c>true</c> if the music was successfully stopped; otherwise, <c>false</c>.</returns>
		public abstract bool StopMusic(float aFadeOut = 0.0f);
		#endregion


		#region sound handling
		/// <summary>
		/// Plays a sound.
		/// </summary>
		/// <returns>The sound.</returns>
		/// <param name="aSoundName">The sound name.</param>
		/// <param name="aVolume">Volume to play the sound with (1.0 being the 100%).</param>
		/// <param name="aDelay">Delay before the sound is played.</param>
		/// <param name="aStartTime">Sound start time.</param>
		public abstract IAudioObject PlaySound(string aSoundName, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);
		/// <summary>
		/// Plays a sound.
		/// </summary>
		/// <returns>The sound.</returns>
		/// <param name="aSoundName">Sound's name.</param>
		/// <param name="aParent">The Transform to attach to.</param>
		/// <param name="aVolume">Volume to play the sound with (1.0 being the 100%).</param>
		/// <param name="aDelay">Delay before the sound is played.</param>
		/// <param name="aStartTime">Sound start time.</param>
		public abstract IAudioObject PlaySound(string aSoundName, Transform aParent, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);
		/// <summary>
		/// Plays a sound.
		/// </summary>
		/// <returns>The sound.</returns>
		/// <param name="aSoundName">Sound's name.</param>
		/// <param name="aWorldPosition">Sound spawn position.</param>
		/// <param name="aParent">The Transform to attach position reference to.</param>
		/// <param name="aVolume">Volume to play the sound with (1.0 being the 100%).</param>
		/// <param name="aDelay">Delay before the sound is played.</param>
		/// <param name="aStartTime">Sound start time.</param>
		public abstract IAudioObject PlaySound(string aSoundName, Vector3 aWorldPosition, Transform aParent = null, float aVolume = 1.0f, float aDelay = 0.0f, float aStartTime = 0.0f);

		/// <summary>
		/// Pauses the specified sound.
		/// </summary>
		/// <param name="aSoundName">Sound name.</param>
		/// <param name="aFadeOut">Fade out duration.</param>
		public abstract void PauseSound(string aSoundName, float aFadeOut = 0.0f);
		/// <summary>
		/// Resume the specified sound.
		/// </summary>
		/// <param name="aSoundName">Sound name.</param>
		/// <param name="aFadeIn">Fade in duration.</param>
		public abstract void UnPauseSound(string aSoundName, float aFadeIn = 0.0f);

		/// <summary>
		/// Stops the specified sound.
		/// </summary>
		/// <param name="aSoundName">Sound name.</param>
		/// <returns><c>true</c> if the sound was successfully portpone; otherwise, <c>false</c>.</returns>
		public abstract bool StopSound(string aSoundName);
		/// <summary>
		/// Stops the specified sound.
		/// </summary>
		/// <param name="aSoundName">Sound name.</param>
		/// <param name="aFadeOut">Fade out duration.</param>
		/// <returns><c>true</c> if the sound was successfully postpone; otherwise, <c>false</c>.</returns>
		public abstract bool StopSound(string aSoundName, float aFadeOut);

		/// <summary>
		/// Pauses the specified category.
		/// </summary>
		/// <param name="aCategory">Category to pause.</param>
		/// <param name="aFadeOut">Fade out duration.</param>
		public abstract void PauseCategory(string aCategory, float aFadeOut = 0.0f);
		/// <summary>
		/// Resume the specified category.
		/// </summary>
		/// <param name="aCategory">Category to resume.</param>
		/// <param name="aFadeOut">Fade in duration.</param>
		public abstract void UnPauseCategory(string aCategory, float aFadeIn = 0.0f);

		/// <summary>
		/// Stops the specified category.
		/// </summary>
		/// <param name="aCategory">Category to stop.</param>
		public abstract void StopCategory(string aCategory);
		/// <summary>
		/// Stops the specified category.
		/// </summary>
		/// <param name="aCategory">Category to stop.</param>
		/// <param name="aFadeOut">Fade out duration.</param>
		public abstract void StopCategory(string aCategory, float aFadeOut);

		/// <summary>
		/// Pauses the specified sound bank.
		/// </summary>
		/// <param name="aSoundBank">Sound bank to pause.</param>
		/// <param name="aFadeOut">Fade out duration.</param>
		public abstract void PauseSoundBank(RData aSoundBank, float aFadeOut = 0.0f);
		/// <summary>
		/// Resume the specified sound bank.
		/// </summary>
		/// <param name="aSoundBank">Sound bank to resume.</param>
		/// <param name="aFadeOut">Fade in duration.</param>
		public abstract void UnPauseSoundBank(RData aSoundBank, float aFadeIn = 0.0f);

		/// <summary>
		/// Stops the specified sound bank.
		/// </summary>
		/// <param name="aSoundBank">Sound bank to stop.</param>
		public abstract void StopSoundBank(RData aSoundBank);
		/// <summary>
		/// Stops the specified sound bank.
		/// </summary>
		/// <param name="aSoundBank">Sound bank to stop.</param>
		/// <param name="aFadeOut">Fade out duration.</param>
		public abstract void StopSoundBank(RData aSoundBank, float aFadeOut);

		/// <summary>
		/// Pauses all the sounds.
		/// </summary>
		/// <param name="aFadeOut">Fade out duration.</param>
		public abstract void PauseAll(float aFadeOut = 0.0f);
		/// <summary>
		/// Resume all the sounds.
		/// </summary>
		/// <param name="aFadeOut">Fade in duration.</param>
		public abstract void UnPauseAll(float aFadeIn = 0.0f);

		/// <summary>
		/// Stops all the sounds except the music.
		/// </summary>
		public abstract void StopAll();
		/// <summary>
		/// Stops all the sounds except the music.
		/// </summary>
		/// <param name="aFadeOut">Fade out duration.</param>
		public abstract void StopAll(float aFadeOut);
		#endregion
	}

	/// <summary>
	/// Abstract implementation of AudioManager
	/// </summary>
	public abstract class AbstractAudioManager<T> : AudioManager where T : Component
	{
		#region protected members

		#region callbacksWrappers
		/// <summary>
		/// These wrappers let the typed enum callbacks travel through the non-generic internal
		/// coroutine. CallItBack is invoked once after loading, and Clear right after it.
		/// </summary>
		public abstract class AbstractLoadCompleteCallbackWrapper
		{
			public abstract void CallItBack();
			public abstract void Clear();
		}

		public class LoadListCompleteCallbackWrapper<E> : AbstractLoadCompleteCallbackWrapper
		{
			public List<RDataAndEnum<E>> m_SoundBanks = null;
			public Action<List<RDataAndEnum<E>>> OnLoadCompleteCallback = null;

			public override void CallItBack()
			{
				// The delegate is not null-checked here. LoadSoundBanks<E> only creates a wrapper
				// when a callback was supplied.
				OnLoadCompleteCallback.Invoke(m_SoundBanks);
			}

			public override void Clear()
			{
				m_SoundBanks = null;
				OnLoadCompleteCallback = null;
			}
		}

		public class LoadBankCompleteCallbackWrapper<E> : AbstractLoadCompleteCallbackWrapper
		{
			public RDataAndEnum<E> m_SoundBank = null;
			public Action<RDataAndEnum<E>> OnLoadCompleteCallback = null;

			public override void CallItBack()
			{
				// The delegate is not null-checked here. LoadSoundBank<E> only creates a wrapper
				// when a callback was supplied.
				OnLoadCompleteCallback.Invoke(m_SoundBank);
			}

			public override void Clear()
			{
				m_SoundBank = null;
				OnLoadCompleteCallback = null;
			}
		}
		#endregion

		#region private members
		private const string CAT_NONE = "NONE";
		private const string CAT_NOT_FOUND = "NOT_FOUND";

		/// <summary>
		/// The logger is static, so there is one per closed type AbstractAudioManager&lt;T&gt;,
		/// shared by all its instances. It is assigned in Init, and every logging call depends on
		/// Init having run.
		/// </summary>
		private static InternalLogWrapper m_Logger = null;
		#endregion

		#region abstract methods
		/// <summary>
		/// Gets the sound bank component attached to the gameObject
		/// </summary>
		/// <returns>The sound bank component</returns>
		/// <param name="aGameObject">Sound bank gameObject.</param>
		protected abstract T GetSoundBankComponent (GameObject aGameObject);

		/// <summary>
		/// Sets the volume to the sound bank.
		/// </summary>
		/// <param name="aSoundBank">Sound bank.</param>
		/// <param name="volume">Volume to set (1.0 being the 100%).</param>
		protected abstract void SetSoundBankVolume(T aSoundBank, float volume);
		#endregion
		#endregion

		#region member variables
		/// <summary>
		/// Only the names present here when Init runs become usable categories. Names added
		/// afterwards get no bank list or volume entry.
		/// </summary>
		public List<string> m_Categories = new List<string>{ CAT_NONE };
		public List<string> m_EnumBank = new List<string>();

		public List<SoundBankInfo> m_SoundBankInfos = new List<SoundBankInfo>();

		protected Dictionary<RData, T> m_LoadedSoundBanks = new Dictionary<RData, T>();
		protected Dictionary<string, List<T>> m_SoundBanksByCategory = new Dictionary<string, List<T>>();
		protected Dictionary<string, float> m_CategoriesVolume = new Dictionary<string, float>();
		#endregion

		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="AudioManager"/> class.
		/// </summary>
		protected AbstractAudioManager()
		{
		}
		#endregion

		#region monobehaviour interface
		protected override void Init()
		{
			m_Logger = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(AbstractAudioManager<T>), "AbstractAudioManager"));
			// The logger is created first because later steps may log through it.
			InitCategories();
		}

		protected override void OnDestroy ()
		{
			// Coroutines are stopped before the collections are nulled. Otherwise a pending load
			// could resume after its yield and reach AddSoundBank with null dictionaries.
			StopAllCoroutines();
			m_Categories = null;
			m_EnumBank = null;
			m_SoundBankInfos = null;
			m_LoadedSoundBanks = null;
			m_SoundBanksByCategory = null;
			m_CategoriesVolume = null;
			base.OnDestroy ();
		}
		#endregion

		#region private methods
		private void InitCategories()
		{
			foreach(string cat in m_Categories)
			{
				// The guards make InitCategories safe to call again and tolerate duplicate names
				// in m_Categories.
				if(!m_SoundBanksByCategory.ContainsKey(cat))
				{
					m_SoundBanksByCategory.Add(cat, new List<T>());
				}

				if(!m_CategoriesVolume.ContainsKey(cat))
				{
					// Every category starts at full volume, 1.0.
					m_CategoriesVolume.Add(cat, 1.0f);
				}
			}
		}

		private bool IsSoundBankInfoValid(SoundBankInfo bank)
		{
			if (RData.IsNullOrEmpty(bank.m_RData))
			{
				m_Logger.ErrorFormat("You're trying to load a sound bank with an invalid RData: {0}.", bank.m_RData);
				return false;
			}

			// The RData-only overloads look up the category with GetSoundBankCategory, which
			// returns CAT_NOT_FOUND for a bank that was never registered. Such a bank is therefore
			// rejected here. It must first be loaded once through a SoundBankInfo or enum
			// overload, or be listed in the serialized m_SoundBankInfos.
			if (bank.m_Category == CAT_NOT_FOUND)
			{
				m_Logger.ErrorFormat("You're trying to add a sound bank in an invalid category: {0}.", bank.m_Category);
				return false;
			}

			// Check if the bank is already loaded elsewhere
			string registeredBankCategory = GetSoundBankCategory(bank.m_RData);
			// One RData belongs to one category only. The same bank requested under a second
			// category is refused, not moved.
			if (registeredBankCategory != CAT_NOT_FOUND
				&& bank.m_Category != registeredBankCategory)
			{
				m_Logger.ErrorFormat("You're trying to add a sound bank '{0}' in the wrong category '{1}' it should be '{2}'.", bank.m_RData, bank.m_Category, registeredBankCategory);
				return false;
			}

			// Validation has a side effect: the first time a bank is seen, its info is registered
			// here, which fixes its category for good. Nothing ever removes entries from
			// m_SoundBankInfos, so the category still holds after the bank is unloaded, and a
			// later load under a different category is rejected.
			if(registeredBankCategory == CAT_NOT_FOUND) m_SoundBankInfos.Add(bank);

			return true;
		}

		private IEnumerator LoadSoundBanks_Internal(List<SoundBankInfo> aSoundBankInfos, AbstractLoadCompleteCallbackWrapper aLoadCompleteCallback)
		{
			List<Coroutine> coroutines = new List<Coroutine>();
			List<SoundBankInfo> soundBankToLoad = new List<SoundBankInfo>();
			foreach (SoundBankInfo bank in aSoundBankInfos)
			{
				if (!IsSoundBankInfoValid(bank)) continue;

				if (IsSoundBankLoaded(bank.m_RData))
				{
					m_Logger.WarnFormat("You're trying to load a sound bank that is already loaded: '{0}'.", bank.m_RData);
					continue;
				}

				// All loads are started before any is awaited, so they run side by side. The yield
				// below resumes only after every one of them has finished.
				coroutines.Add(bank.m_RData.Load());
				soundBankToLoad.Add(bank);
			}

			yield return MultiRoutine.StartCoroutines(this, coroutines.ToArray());

			foreach (SoundBankInfo bank in soundBankToLoad)
			{
				// AddSoundBank instantiates from m_RData.target, so it must run before Dispose
				// releases the loaded data. Banks skipped inside AddSoundBank (already loaded,
				// unknown category, null target) are still disposed here.
				AddSoundBank(bank);
				bank.m_RData.Dispose();
			}

			if (aLoadCompleteCallback != null)
			{
				aLoadCompleteCallback.CallItBack();
				// The wrapper is cleared after the call so the coroutine does not keep the
				// caller's list and delegate referenced.
				aLoadCompleteCallback.Clear();
			}
		}

		private IEnumerator LoadSoundBanks_Internal(List<SoundBankInfo> aSoundBankInfos, Action<List<SoundBankInfo>> aLoadCompleteCallback)
		{
			List<Coroutine> coroutines = new List<Coroutine>();
			List<SoundBankInfo> soundBankToLoad = new List<SoundBankInfo>();
			foreach (SoundBankInfo bank in aSoundBankInfos)
			{
				if (!IsSoundBankInfoValid(bank)) continue;

				if (IsSoundBankLoaded(bank.m_RData))
				{
					m_Logger.WarnFormat("You're trying to load a sound bank that is already loaded: '{0}'.", bank.m_RData);
					continue;
				}

				coroutines.Add(bank.m_RData.Load());
				soundBankToLoad.Add(bank);
			}

			yield return MultiRoutine.StartCoroutines(this, coroutines.ToArray());

			foreach (SoundBankInfo bank in soundBankToLoad)
			{
				AddSoundBank(bank);
				bank.m_RData.Dispose();
			}

			// The callback gets the whole input list, including banks that were skipped as
			// invalid, already loaded or not added. Callers must check IsSoundBankLoaded
			// themselves.
			if (aLoadCompleteCallback != null) aLoadCompleteCallback(aSoundBankInfos);
		}

		private void AddSoundBank(SoundBankInfo aBank)
		{
			// This second check matters because another load of the same bank may have started
			// before this one finished. Both pass the earlier check while neither is added yet,
			// and only the first to finish gets instantiated.
			if (IsSoundBankLoaded(aBank.m_RData))
			{
				m_Logger.WarnFormat("You're trying to load a sound bank that is already loaded: '{0}'.", aBank.m_RData);
				return;
			}

			// m_SoundBanksByCategory only holds the names from m_Categories at Init. The enum
			// overloads use m_Enum.ToString() as the category, so each enum name must appear in
			// m_Categories or its banks are dropped here. The info was already registered by
			// IsSoundBankInfoValid.
			if (!m_SoundBanksByCategory.ContainsKey(aBank.m_Category))
			{
				m_Logger.WarnFormat("You're trying to load a sound bank with an unsupported category: '{0}'.", aBank.m_Category);
				return;
			}

			if (aBank.m_RData.target == null)
			{
				m_Logger.ErrorFormat("NullReference :: Error loading sound bank {0}. Target was null.", aBank.m_RData.ToString());
				return;
			}

			GameObject go = (GameObject) GameObject.Instantiate(aBank.m_RData.target);

			go.transform.ChangeParent(transform);

			// The returned component is stored without a null check, so GetSoundBankComponent must
			// find one on the instantiated prefab.
			T soundBank = GetSoundBankComponent(go);
			m_LoadedSoundBanks.Add(aBank.m_RData, soundBank);

			m_SoundBanksByCategory[aBank.m_Category].Add(soundBank);

			// Check if this category has been muted and mute if needed this soundbank
			SetSoundBankVolume(soundBank, GetCategoryVolume(aBank.m_Category));
		}

		private void RemoveSoundBank(RData aSoundBank)
		{
			T soundBank = GetSoundBank(aSoundBank);
			// The cast makes the comparison use UnityEngine.Object's overloaded ==, which also
			// treats destroyed components as null. With T compared directly, == on a generic
			// parameter is a plain reference check.
			if ((UnityEngine.Object)soundBank == null)
			{
				m_Logger.DebugFormat("You're trying to unload a sound bank that is not loaded: '{0}'.", aSoundBank);
				return;
			}

			m_LoadedSoundBanks.Remove(aSoundBank);
			// The category comes from m_SoundBankInfos, not from where the component was stored.
			// This relies on the registration made in IsSoundBankInfoValid still being present.
			m_SoundBanksByCategory[GetSoundBankCategory(aSoundBank)].Remove(soundBank);

			GameObject.Destroy(soundBank.gameObject);

			// This runs after both maps are updated, so overrides see the bank as already
			// unloaded. GameObject.Destroy is deferred to the end of the frame, so the instance
			// may still exist at this point.
			OnSoundBankDestroy(aSoundBank);
		}

		private string GetSoundBankCategory(RData aSoundBank)
		{
			foreach(SoundBankInfo bankInfo in m_SoundBankInfos)
			{
				if (bankInfo.m_RData == aSoundBank) return bankInfo.m_Category;
			}

			return CAT_NOT_FOUND;
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Gets the specified sound bank component attached to the sound bank in the scene.
		/// </summary>
		/// <returns>The sound bank component.</returns>
		/// <param name="aSoundBank">Sound bank rdata.</param>
		protected T GetSoundBank(RData aSoundBank)
		{
			// A bank that is not loaded gives null instead of throwing a KeyNotFoundException.
			return IsSoundBankLoaded(aSoundBank) ? m_LoadedSoundBanks[aSoundBank] : null;
		}

		/// <summary>
		/// Gets all the sound banks of the specified category.
		/// </summary>
		/// <returns>The sound banks.</returns>
		/// <param name="aCategory">Category to look in.</param>
		protected List<T> GetSoundBanks(string aCategory)
		{
			// This returns the live list held in the map, not a copy. Adding to or removing from
			// it changes what the category operations act on.
			return m_SoundBanksByCategory.ContainsKey(aCategory) ? m_SoundBanksByCategory[aCategory] : null;
		}

		protected RData GetSoundBankRData(T aSoundBank)
		{
			foreach (KeyValuePair<RData, T> kv in m_LoadedSoundBanks)
			{
				// On a generic T this is a reference comparison, which matches because the same
				// component instance was stored in both maps.
				if (kv.Value == aSoundBank) return kv.Key;
			}
			return null;
		}

		protected virtual void OnSoundBankDestroy(RData aSoundBank){}
		#endregion

		#region AudioManagerInterface
		public sealed override bool IsSoundBankLoaded(SoundBankInfo aSoundBankInfo)
		{
			return IsSoundBankLoaded(aSoundBankInfo.m_RData);
		}

		public sealed override bool IsSoundBankLoaded(RData aSoundBank)
		{
			return m_LoadedSoundBanks.ContainsKey(aSoundBank);
		}

		public sealed override bool IsSoundBankLoaded<E>(RDataAndEnum<E> aSoundBank)
		{
			return IsSoundBankLoaded(aSoundBank.m_RData);
		}

		/// <summary>
		/// Unloads all loaded sound banks, then loads an other bunch at the desired location.
		/// </summary>
		/// <param name="aBanksToLoad">The sound banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public sealed override Coroutine ChangeSoundBanks(List<RData> aBanksToLoad, Action<List<RData>> aLoadCompleteCallback)
		{
			// The unload is synchronous and finishes before the load starts. A bank present in
			// both the old and new sets is destroyed and then reloaded, not kept.
			UnloadAllSoundBanks();
			return LoadSoundBanks(aBanksToLoad, aLoadCompleteCallback);
		}

		/// <summary>
		/// Unloads all loaded sound banks, then loads an other bunch at the desired location.
		/// </summary>
		/// <param name="aBanksToLoad">The sound banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		/// <typeparam name="E">The RData enum.</typeparam>
		public sealed override Coroutine ChangeSoundBanks<E>(List<RDataAndEnum<E>> aBanksToLoad, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback)
		{
			UnloadAllSoundBanks();
			return LoadSoundBanks(aBanksToLoad, aLoadCompleteCallback);
		}

		/// <summary>
		/// Loads a list of sound banks.
		/// </summary>
		/// <param name="aBanks"> Banks the list of banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public sealed override Coroutine LoadSoundBanks(List<RData> aSoundBanks, Action<List<RData>> aLoadCompleteCallback)
		{
			// A null list throws here, before any coroutine starts.
			List<SoundBankInfo> bankToLoad = new List<SoundBankInfo>(aSoundBanks.Count);
			foreach (RData rd in aSoundBanks)
			{
				bankToLoad.Add(new SoundBankInfo(rd, GetSoundBankCategory(rd)));
			}

			Action<List<SoundBankInfo>> completeCallback = (List<SoundBankInfo> aSoundBankInfos) =>
			{
				List<RData> allLoadedSoundBanks = new List<RData>(aSoundBankInfos.Count);
				foreach (SoundBankInfo bankInfo in aSoundBankInfos)
				{
					allLoadedSoundBanks.Add(bankInfo.m_RData);
				}

				if (aLoadCompleteCallback != null)
				{
					aLoadCompleteCallback(allLoadedSoundBanks);
				}
			};
			
			return StartCoroutine(LoadSoundBanks_Internal(bankToLoad, completeCallback));
		}

		/// <summary>
		/// Loads a sound bank.
		/// </summary>
		/// <param name="aBank">The bank to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public sealed override Coroutine LoadSoundBank(RData aSoundBank, Action<RData> aLoadCompleteCallback)
		{
			Action<List<SoundBankInfo>> completeCallback = (List<SoundBankInfo> aSoundBankInfos) =>
			{
				if (aLoadCompleteCallback != null)
				{
					// The list passed in always has exactly one element, so index 0 is the
					// requested bank, whether or not it actually loaded.
					aLoadCompleteCallback(aSoundBankInfos[0].m_RData);
				}
			};

			List<SoundBankInfo> bankToLoad = new List<SoundBankInfo>{ new SoundBankInfo(aSoundBank, GetSoundBankCategory(aSoundBank)) };
			return StartCoroutine(LoadSoundBanks_Internal(bankToLoad, completeCallback));
		}

		/// <summary>
		/// Loads a list of sound banks.
		/// </summary>
		/// <param name="aSoundBankInfos">List of sound banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public sealed override Coroutine LoadSoundBanks(List<SoundBankInfo> aSoundBankInfos, Action<List<SoundBankInfo>> aLoadCompleteCallback)
		{
			return StartCoroutine(LoadSoundBanks_Internal(aSoundBankInfos, aLoadCompleteCallback));
		}

		/// <summary>
		/// Loads a sound bank.
		/// </summary>
		/// <param name="aSoundBankInfo">The sound bank to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		public sealed override Coroutine LoadSoundBank(SoundBankInfo aSoundBankInfo, Action<SoundBankInfo> aLoadCompleteCallback)
		{
			Action<List<SoundBankInfo>> completeCallback = (List<SoundBankInfo> aSoundBankInfos) =>
			{
				if (aLoadCompleteCallback != null)
				{
					// Same single-element list as above. The info handed back is the caller's own
					// instance.
					aLoadCompleteCallback(aSoundBankInfos[0]);
				}
			};

			return StartCoroutine(LoadSoundBanks_Internal(new List<SoundBankInfo> { aSoundBankInfo }, completeCallback));
		}

		/// <summary>
		/// Loads a list of sound banks.
		/// </summary>
		/// <param name="aSoundBanks">List of sound banks to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		/// <typeparam name="E">The RData enum.</typeparam>
		public sealed override Coroutine LoadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks, Action<List<RDataAndEnum<E>>> aLoadCompleteCallback)
		{
			LoadListCompleteCallbackWrapper<E> bankCallback = null;
			if (aLoadCompleteCallback != null)
			{
				bankCallback = new LoadListCompleteCallbackWrapper<E>();
				// The caller's list is stored as-is, so the callback later receives that same
				// list, including entries that did not load.
				bankCallback.m_SoundBanks = aSoundBanks;
				bankCallback.OnLoadCompleteCallback = aLoadCompleteCallback;
			}

			List<SoundBankInfo> bankToLoad = new List<SoundBankInfo>(aSoundBanks.Count);
			foreach (RDataAndEnum<E> rd in aSoundBanks)
			{
				// The category name is the enum value's ToString(), so renaming an enum member
				// changes which category its banks go to.
				bankToLoad.Add(new SoundBankInfo(rd.m_RData, rd.m_Enum.ToString()));
			}

			return StartCoroutine(LoadSoundBanks_Internal(bankToLoad, bankCallback));
		}

		/// <summary>
		/// Loads a sound bank.
		/// </summary>
		/// <param name="aSoundBank">The sound bank to load.</param>
		/// <param name="aLoadCompleteCallback">The callback when loading is done.</param>
		/// <typeparam name="E">The RData enum.</typeparam>
		public sealed override Coroutine LoadSoundBank<E>(RDataAndEnum<E> aSoundBank, Action<RDataAndEnum<E>> aLoadCompleteCallback)
		{
			LoadBankCompleteCallbackWrapper<E> bankCallback = null;
			if (aLoadCompleteCallback != null)
			{
				bankCallback = new LoadBankCompleteCallbackWrapper<E>();
				bankCallback.m_SoundBank = aSoundBank;
				bankCallback.OnLoadCompleteCallback = aLoadCompleteCallback;
			}
			
			return StartCoroutine(LoadSoundBanks_Internal(new List<SoundBankInfo>() { new SoundBankInfo(aSoundBank.m_RData, aSoundBank.m_Enum.ToString()) }, bankCallback));
		}

		/// <summary>
		/// Unloads a list of sound banks.
		/// </summary>
		/// <param name="aSoundBanks">List of sound banks to unload.</param>
		public sealed override void UnloadSoundBanks(List<RData> aSoundBanks)
		{
			foreach (RData rd in aSoundBanks)
			{
				UnloadSoundBank(rd);
			}
		}

		/// <summary>
		/// Unloads a sound bank.
		/// </summary>
		/// <param name="aSoundBank">The sound bank to unload.</param>
		public sealed override void UnloadSoundBank(RData aSoundBank)
		{
			RemoveSoundBank(aSoundBank);
		}

		/// <summary>
		/// Unloads a list of sound banks.
		/// </summary>
		/// <typeparam name="E">The RData enum.</typeparam>
		/// <param name="aSoundBanks">List of sound banks to unload.</param>
		public sealed override void UnloadSoundBanks<E>(List<RDataAndEnum<E>> aSoundBanks)
		{
			foreach (RDataAndEnum<E> bank in aSoundBanks)
			{
				RemoveSoundBank(bank.m_RData);
			}
		}

		/// <summary>
		/// Unloads a sound bank.
		/// </summary>
		/// <typeparam name="E">The RData enum.</typeparam>
		/// <param name="aSoundBank">The sound bank to unload.</param>
		public sealed override void UnloadSoundBank<E>(RDataAndEnum<E> aSoundBank)
		{
			RemoveSoundBank(aSoundBank.m_RData);
		}

		/// <summary>
		/// Unloads all sound banks.
		/// </summary>
		public sealed override void UnloadAllSoundBanks()
		{
			// The keys are copied first because RemoveSoundBank removes entries from
			// m_LoadedSoundBanks, and changing a dictionary while enumerating it throws.
			UnloadSoundBanks(new List<RData>(m_LoadedSoundBanks.Keys));
		}

		/// <summary>
		/// Sets the volume of the specified category.
		/// </summary>
		/// <param name="aCategory">Category to change.</param>
		/// <param name="aVolume">Volume to set (1.0 being the 100%).</param>
		public sealed override void SetCategoryVolume(string aCategory, float aVolume)
		{
			List<T> SoundBcategory = GetSoundBanks(aCategory);
			if (SoundBcategory == null)
			{
				m_Logger.ErrorFormat("You're trying to change the volume of an unknown category: '{0}'.", aCategory);
				return;
			}

			// Only categories known to m_SoundBanksByCategory reach this line. InitCategories
			// builds both maps from the same list, so the key already exists in
			// m_CategoriesVolume.
			m_CategoriesVolume[aCategory] = aVolume;

			// Go and mute every sound bank in this category
			foreach (T soundBank in SoundBcategory)
			{
				SetSoundBankVolume(soundBank, aVolume);
			}
		}

		/// <summary>
		/// Gets the volume of the specified category.
		/// </summary>
		/// <param name="aCategory">Category to check.</param>
		/// <returns>The current category volume.</returns>
		public sealed override float GetCategoryVolume(string aCategory)
		{
			// An unknown category returns 0, which a caller cannot tell apart from a muted
			// category without reading the log.
			if (!m_CategoriesVolume.ContainsKey(aCategory))
			{
				m_Logger.Error("You're trying to change the volume of an unknown category.");
				return 0.0f;
			}

			return m_CategoriesVolume[aCategory];
		}

		/// <summary>
		/// Pauses the specified category.
		/// </summary>
		/// <param name="aCategory">Category to pause.</param>
		/// <param name="aFadeOut">Fade out duration.</param>
		public override void PauseCategory(string aCategory, float aFadeOut = 0.0f)
		{
			List<T> cat = GetSoundBanks(aCategory);
			if (cat == null)
			{
				m_Logger.ErrorFormat("You're trying to pause an unknown category: '{0}'.", aCategory);
				return;
			}

			foreach (T soundBank in cat)
			{
				// This is a linear search over the loaded banks for each entry, so the loop is
				// quadratic in the bank count. A null result means the component is no longer in
				// m_LoadedSoundBanks, and it is skipped.
				RData soundBankRData = GetSoundBankRData(soundBank);
				if (soundBankRData != null)
				{
					PauseSoundBank(soundBankRData, aFadeOut);
				}
			}
		}

		/// <summary>
		/// Resume the specified category.
		/// </summary>
		/// <param name="aCategory">Category to resume.</param>
		/// <param name="aFadeOut">Fade in duration.</param>
		public override void UnPauseCategory(string aCategory, float aFadeIn = 0.0f)
		{
			List<T> cat = GetSoundBanks(aCategory);
			if (cat == null)
			{
				m_Logger.ErrorFormat("You're trying to unpause an unknown category: '{0}'.", aCategory);
				return;
			}

			foreach (T soundBank in cat)
			{
				// The same reverse lookup and null skip as in PauseCategory.
				RData soundBankRData = GetSoundBankRData(soundBank);
				if (soundBankRData != null)
				{
					UnPauseSoundBank(soundBankRData, aFadeIn);
				}
			}
		}

		/// <summary>
		/// Stops the specified category.
		/// </summary>
		/// <param name="aCategory">Category to stop.</param>
		public override void StopCategory(string aCategory)
		{
			// This forwards -1 as the fade-out rather than the 0 default used by the other
			// methods. What a negative duration means is left to the StopSoundBank override.
			StopCategory(aCategory, -1);
		}

		/// <summary>
		/// Stops the specified category.
		/// </summary>
		/// <param name="aCategory">Category to stop.</param>
		/// <param name="aFadeOut">Fade out duration.</param>
		public override void StopCategory(string aCategory, float aFadeOut)
		{
			List<T> cat = GetSoundBanks(aCategory);
			if (cat == null)
			{
				m_Logger.ErrorFormat("You're trying to stop an unknown category: '{0}'.", aCategory);
				return;
			}

			foreach (T soundBank in cat)
			{
				// The same reverse lookup and null skip as in PauseCategory.
				RData soundBankRData = GetSoundBankRData(soundBank);
				if (soundBankRData != null)
				{
					StopSoundBank(soundBankRData, aFadeOut);
				}
			}
		}
		#endregion
	}
}
