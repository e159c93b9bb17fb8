/*
 * Keeps one reference-counted texture handle per AtlasData, so that callers share a single loaded
 * atlas texture. LoadAtlas creates or reuses the handle, starts its load coroutine through the
 * AtlasMakerCacheManager singleton when the handle holds nothing, and raises its count. Each
 * caller later calls Release, and when the count reaches zero the texture is unloaded. If the
 * manager is missing or the atlas is null, the caller gets a placeholder handle whose Texture is
 * null and whose IsLoaded is false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    internal static class AtlasMakerCache
    {
        /// <summary>
        /// Entries are never removed; an unloaded handle returns to the Null state and is loaded
        /// again by the next LoadAtlas.
        /// </summary>
        private static readonly Dictionary<AtlasData, AtlasMakerCacheTextureHandle> s_TextureHandler;

        static AtlasMakerCache()
        {
            s_TextureHandler = new Dictionary<AtlasData, AtlasMakerCacheTextureHandle>();
        }

        #region Load

        public static IAtlasMakerCacheTextureHandle LoadAtlas(AtlasData aAtlasData)
        {
            if (!AtlasMakerCacheManager.IsInstantiated)
            {
                UnityEngine.Debug.LogError(string.Format("ERROR:: Missing instance of \"{0}\". Make sure it's instantiated in your scene. Cannot load requested atlas.", typeof(AtlasMakerCacheManager)));
                return new NullAtlasMakerCacheTextureHandle();
            }

            if (aAtlasData.IsNull())
            {
                UnityEngine.Debug.LogError(string.Format("ERROR:: Provided atlas is null."));
                return new NullAtlasMakerCacheTextureHandle();
            }

            if (!s_TextureHandler.ContainsKey(aAtlasData))
            {
                s_TextureHandler.Add(aAtlasData, new AtlasMakerCacheTextureHandle(aAtlasData));
            }

            AtlasMakerCacheTextureHandle lHandle = s_TextureHandler[aAtlasData];

            // Only a handle in the Null state starts a load; a handle that is already Loading just
            // gains a holder, and that caller waits on LoadComplete.
            if (lHandle.State == AtlasMakerCacheTextureHandle.AtlasMakerCacheState.Null)
            {
                AtlasMakerCacheManager.Instance.Coroutine(lHandle.LoadTexture());
            }

            // The count is raised before loading finishes, so SetTexture sees a holder and keeps
            // the texture.
            lHandle.IncreaseCount();
            return lHandle;
        }

        #endregion

        #region NullAtlasMakerCacheTextureHandle

        internal class NullAtlasMakerCacheTextureHandle : IAtlasMakerCacheTextureHandle
        {
            public NullAtlasMakerCacheTextureHandle()
            {

            }

            /// <summary>
            /// Never raised, because this handle never loads anything.
            /// </summary>
            public event Action<Texture2D> LoadComplete;

            public void Release()
            {

            }

            public Texture2D Texture
            {
                get
                {
                    return null;
                }
            }

            public bool IsLoaded
            {
                get
                {
                    return false;
                }
            }
        }

        #endregion

        #region AtlasMakerCacheTextureHandle

        internal class AtlasMakerCacheTextureHandle : IAtlasMakerCacheTextureHandle
        {
            public enum AtlasMakerCacheState
            {
                None,
                Loading,
                Loaded,
                Null
            }

            public event Action<Texture2D> LoadComplete;
            public AtlasData AtlasData { get; private set; }
            public AtlasMakerCacheState State { get; private set; }
            public Texture2D Texture { get; private set; }
            public bool IsLoaded { get { return State == AtlasMakerCacheState.Loaded; } }

            private ushort m_LoadCount;

            public AtlasMakerCacheTextureHandle(AtlasData aAtlasData)
            {
                AtlasData = aAtlasData;
                m_LoadCount = 0;
                State = AtlasMakerCacheState.Null;
            }

            public void IncreaseCount()
            {
                ++m_LoadCount;
            }

            public void Release()
            {
                --m_LoadCount;

                if (m_LoadCount <= 0)
                {
                    UnloadTexture();
                }
            }

            private void SetTexture(Texture2D aTexture)
            {
                Texture = aTexture;
                State = AtlasMakerCacheState.Loaded;

                // If every holder released while the load was running, the texture is unloaded as
                // soon as it arrives.
                if (m_LoadCount <= 0)
                {
                    UnloadTexture();
                }
            }

            private void UnloadTexture()
            {
                if (State == AtlasMakerCacheState.Loaded)
                {
                    Resources.UnloadAsset(Texture);
                }

                m_LoadCount = 0;
                // A handle released during loading keeps its Loading state, so LoadAtlas won't
                // start a second coroutine; SetTexture then unloads it and sets Null.
                if (State != AtlasMakerCacheState.Loading)
                {
                    State = AtlasMakerCacheState.Null;
                }
            }

            public IEnumerator LoadTexture()
            {
                State = AtlasMakerCacheState.Loading;

                // Waits for the RData load, keeps its target as the texture, disposes the RData,
                // then notifies listeners with the texture.
                yield return AtlasData.m_Texture.Load();
                SetTexture(AtlasData.m_Texture.target as Texture2D);

                AtlasData.m_Texture.Dispose();

                LoadComplete.SafeInvoke(Texture);
            }
        }

        #endregion

        #region IAtlasMakerCacheTextureHandle

        public interface IAtlasMakerCacheTextureHandle
        {
            event Action<Texture2D> LoadComplete;

            void Release();
            Texture2D Texture { get; }
            bool IsLoaded { get; }
        }

        #endregion
    }
}
