/*
 * Singleton that preloads texture atlases and animation infos in coroutines and keeps them cached.
 * Atlases are keyed by their Texture2D and anim infos by their RData. The first entry for a key
 * wins, and later duplicates are not stored. Preloading loads the RData, gets the object from
 * TextureAtlasManager or AnimInfoManager, disposes the RData and records the result. Unloading
 * calls the matching Release and drops the entry, and destroying the manager releases everything
 * still cached.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace BelmeZa
{
	[AllalorManager]
	[System.Serializable]
	public class MultiSpriteManager : MonoSingleton<MultiSpriteManager>
	{
		Dictionary<Texture2D, TextureAtlas> m_PreloadedTextureAtlases;
		Dictionary<RData, AnimInfo> m_PreloadedAnimInfos;

		#region Initialization and Termination

		protected override void Init ()
		{
			m_PreloadedTextureAtlases = new Dictionary<Texture2D, TextureAtlas>();
			m_PreloadedAnimInfos = new Dictionary<RData, AnimInfo>();
		}

		protected override void OnDestroy()
		{
			// Both dictionaries are checked for null in case Init never ran.
			if (m_PreloadedTextureAtlases != null)
			{
				UnloadAllTextureAtlas();
				m_PreloadedTextureAtlases = null;
			}
			
			if (m_PreloadedAnimInfos != null)
			{
				UnloadAllAnimInfos();
				m_PreloadedAnimInfos = null;
			}

			base.OnDestroy();
		}

		#endregion

		#region Preload and Unload TextureAtlas

		/// <summary>
		/// Fire-and-forget form whose callback runs after the atlas is cached; the Coroutine
		/// overload below lets a caller yield until it is done instead.
		/// </summary>
		public void PreloadTextureAtlas(RData aAtlasRData, RData aTextureRData, Action aCompleteCallback)
		{
			StartCoroutine(PreloadTextureAtlas_Internal(aAtlasRData, aTextureRData, aCompleteCallback));
		}
		
		public Coroutine PreloadTextureAtlas(RData aAtlasRData, RData aTextureRData)
		{
			return StartCoroutine(PreloadTextureAtlas_Internal(aAtlasRData, aTextureRData, null));
		}
		
		public void UnloadTextureAtlas(RData aAtlasRData, RData aTextureRData)
		{
			ReleaseTextureAtlas(aTextureRData);
			RemoveTextureAtlasFromDictionary(aTextureRData);
		}
		
		public void UnloadAllTextureAtlas()
		{
			// Every cached atlas is released inside the loop and the dictionary is cleared
			// afterwards, since removing entries during a foreach would break the enumeration.
			foreach(KeyValuePair<Texture2D, TextureAtlas> kvp in m_PreloadedTextureAtlases)
			{
				ReleaseTextureAtlas(kvp.Value.m_TextureRData);
			}
			m_PreloadedTextureAtlases.Clear();
		}
		
		private System.Collections.IEnumerator PreloadTextureAtlas_Internal(RData aAtlasRData, RData aTextureRData, Action aCompleteCallback)
		{
			// Both loads finish before the atlas is requested, and the RData are disposed only
			// after GetTextureAtlas has used them.
			yield return aAtlasRData.Load();
			yield return aTextureRData.Load();
			
			TextureAtlas textureAtlas  = TextureAtlasManager.Instance.GetTextureAtlas(aAtlasRData, aTextureRData, false);
			aAtlasRData.Dispose();
			aTextureRData.Dispose();
			
			AddTextureAtlasToDictionary(textureAtlas);
			
			if (aCompleteCallback != null)
			{
				aCompleteCallback();
			}
		}
		
		private void ReleaseTextureAtlas(RData aTextureRData)
		{
			TextureAtlasManager.Instance.ReleaseTextureAtlas(aTextureRData);
		}
		
		private void AddTextureAtlasToDictionary(TextureAtlas aTextureAtlas)
		{
			Texture2D texture = aTextureAtlas.m_Texture;
			// A texture that is already present keeps its first atlas; the newly obtained one is
			// not cached.
			if (!m_PreloadedTextureAtlases.ContainsKey(texture))
			{
				m_PreloadedTextureAtlases.Add(texture, aTextureAtlas);
			}
		}
		
		private void RemoveTextureAtlasFromDictionary(RData aTextureRData)
		{
			// The key is the texture RData's target cast to Texture2D; a target of any other type
			// makes the cast throw.
			Texture2D texture = (Texture2D)aTextureRData.target;
			if (m_PreloadedTextureAtlases.ContainsKey(texture))
			{
				m_PreloadedTextureAtlases.Remove(texture);
			}
		}
		#endregion

		#region Preload and Unload AnimInfo

		public void PreloadAnimInfo(RData aAnimInfoRData, Action aCompleteCallback)
		{
			StartCoroutine(PreloadAnimInfo_Internal(aAnimInfoRData, aCompleteCallback));
		}

		public Coroutine PreloadAnimInfo(RData aAnimInfoRData)
		{
			return StartCoroutine(PreloadAnimInfo_Internal(aAnimInfoRData, null));
		}
		
		private System.Collections.IEnumerator PreloadAnimInfo_Internal(RData aAnimInfoRData, Action aCompleteCallback)
		{
			yield return aAnimInfoRData.Load();

			RData animRData;
			AnimInfo animInfo  = AnimInfoManager.Instance.GetAnimInfo(aAnimInfoRData, out animRData);
			aAnimInfoRData.Dispose();

			AddAnimInfoToDictionary(aAnimInfoRData, animInfo);
			
			if (aCompleteCallback != null)
			{
				aCompleteCallback();
			}
		}

		public void UnloadAnimInfo(RData aAnimInfoRData)
		{
			// Release happens only for a cached entry; an unknown RData changes nothing.
			if (m_PreloadedAnimInfos.ContainsKey(aAnimInfoRData))
				ReleaseAnimInfo(m_PreloadedAnimInfos[aAnimInfoRData]);
			RemoveAnimInfoFromDictionary(aAnimInfoRData);
		}
		
		public void UnloadAllAnimInfos()
		{
			// Releases first and clears after the loop, for the same enumeration reason as with
			// the atlases.
			foreach(KeyValuePair<RData, AnimInfo> kvp in m_PreloadedAnimInfos)
			{
				ReleaseAnimInfo(kvp.Value);
			}
			m_PreloadedAnimInfos.Clear();
		}

		private void ReleaseAnimInfo(AnimInfo aAnimInfo)
		{
			AnimInfoManager.Instance.ReleaseAnimInfo(aAnimInfo);
		}

		private void AddAnimInfoToDictionary(RData aAnimInfoRData, AnimInfo aAnimInfo)
		{
			if (!m_PreloadedAnimInfos.ContainsKey(aAnimInfoRData))
			{
				m_PreloadedAnimInfos.Add(aAnimInfoRData, aAnimInfo);
			}
		}

		private void RemoveAnimInfoFromDictionary(RData aAnimInfoRData)
		{
			if (m_PreloadedAnimInfos.ContainsKey(aAnimInfoRData))
			{
				m_PreloadedAnimInfos.Remove(aAnimInfoRData);
			}
		}
		#endregion
	}
}
