using System;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Contains and loads the Atlas Data and the Atlas Texture for an Object
    /// </summary>
    public class AtlasDataController
    {
        /// <summary>
        /// Gets or sets the atlas data.
        /// </summary>
        /// <value>The atlas data.</value>
        public AtlasData AtlasData { get; private set; }

        /// <summary>
        /// Gets or sets the texture.
        /// </summary>
        /// <value>The texture.</value>
        public Texture2D Texture { get; private set; }

        #region Private Properties
        /// <summary>
        /// The texture loaded callback
        /// </summary>
        private readonly Action m_TextureLoadedCallback;
        /// <summary>
        /// The texture handler
        /// </summary>
        private AtlasMakerCache.IAtlasMakerCacheTextureHandle m_TextureHandler;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="AtlasDataController"/> class.
        /// </summary>
        /// <param name="aTextureLoadedCallback">A texture loaded callback.</param>
        public AtlasDataController(Action aTextureLoadedCallback)
        {
            // Invoked on every completed load without a null check, so a callback must be
            // supplied.
            m_TextureLoadedCallback = aTextureLoadedCallback;
        }
        #endregion
        #region Texture Loading Methods
        /// <summary>
        /// Textures the loaded.
        /// </summary>
        /// <param name="aTextureHandle">A texture handle.</param>
        internal virtual void TextureLoaded(AtlasMakerCache.IAtlasMakerCacheTextureHandle aTextureHandle)
        {
            // Kept so Release and later loads can unsubscribe from and release this handle.
            m_TextureHandler = aTextureHandle;
            TextureLoaded(m_TextureHandler.Texture);
        }

        /// <summary>
        /// Textures the loaded.
        /// </summary>
        /// <param name="aTexture">A texture.</param>
        internal virtual void TextureLoaded(Texture2D aTexture)
        {
            // Unsubscribing here means a handle's LoadComplete reaches this controller at most
            // once.
            if (m_TextureHandler.IsNotNull())
            {
                m_TextureHandler.LoadComplete -= TextureLoaded;
            }
            Texture = aTexture;
            // Runs after Texture is set so the callback can read the new texture.
            m_TextureLoadedCallback();
        }

        /// <summary>
        /// Releases this instance.
        /// </summary>
        public void Release()
        {
            // Unsubscribed first, even with no atlas data, so a pending load cannot call back
            // after Release.
            if (m_TextureHandler.IsNotNull())
            {
                m_TextureHandler.LoadComplete -= TextureLoaded;
            }
            // With no atlas data, the handle and the texture are left as they are.
            if (AtlasData.IsNull())
            {
                return;
            }

            // In the editor LoadTexture takes the texture straight from the atlas data, so no
            // cache handle is obtained there.
            if (!Application.isEditor && m_TextureHandler != null)
            {
                m_TextureHandler.Release();
            }

            m_TextureHandler = null;
            Texture = null;
            AtlasData = null;
        }

        /// <summary>
        /// Loads the texture.
        /// </summary>
        /// <param name="aAtlasData">The atlas data.</param>
        public void LoadTexture(AtlasData aAtlasData)
        {
            // Stored before the null check, so passing null clears AtlasData but keeps the
            // previous Texture.
            AtlasData = aAtlasData;

            if (AtlasData.IsNull())
            {
                return;
            }

            if (m_TextureHandler.IsNotNull())
            {
                m_TextureHandler.Release();
            }

            if (Application.isEditor)
            {
                // Only a warning; in the editor the texture below is read from the atlas data
                // synchronously either way.
                if (Application.isPlaying && !AtlasMakerCacheManager.IsInstantiated)
                {
                    UnityEngine.Debug.LogWarning(
                        string.Format(
                            "ERROR:: Missing instance of \"{0}\". Make sure it's instantiated in your scene otherwise this will crash outside the editor.",
                            typeof(AtlasMakerCacheManager)));
                }

                // Call it ASAP
                TextureLoaded(AtlasData.m_Texture.target as Texture2D);
            }
            else
            {
                m_TextureHandler = AtlasMakerCache.LoadAtlas(AtlasData);

                // An already loaded texture is delivered synchronously; otherwise TextureLoaded
                // unhooks itself when LoadComplete fires.
                if (m_TextureHandler.IsLoaded)
                {
                    TextureLoaded(m_TextureHandler.Texture);
                }
                else
                {
                    m_TextureHandler.LoadComplete += TextureLoaded;
                }
            }
        }
        #endregion
    }
}
