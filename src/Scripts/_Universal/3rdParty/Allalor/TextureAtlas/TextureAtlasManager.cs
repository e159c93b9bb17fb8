/*
 * Shares TextureAtlas instances among callers by counting references per texture, so an atlas is
 * loaded once and unloaded when its last user releases it. Callers get an atlas either from an
 * existing instance or from resource descriptors. With the descriptor path, and when
 * multi-resolution is on and not overridden, the resource paths are first rewritten to the current
 * resolution folder. Each Get raises the count and each Release lowers it, so calls must come in
 * pairs. Reset unloads every atlas regardless of its count.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace BelmeZa
{
    internal class TextureAtlasManager
    {
        private class TextureAtlasCount
        {
            public TextureAtlas m_Atlas;
            /// <summary>
            /// Starts at 1 because an entry is created by its first Get.
            /// </summary>
            public int m_Count = 1;

            public TextureAtlasCount(TextureAtlas atlas)
            {
                this.m_Atlas = atlas;
            }
        }

        private static TextureAtlasManager m_Instance;

        /// <summary>
        /// Caches of path-rewritten descriptors, keyed by path, name and type. They are filled only
        /// outside the editor.
        /// </summary>
        private Dictionary<string, RData> m_RDataResolutionTextureMap = new Dictionary<string, RData>();
        private Dictionary<string, RData> m_RDataResolutionAtlasMap = new Dictionary<string, RData>();

        /// <summary>
        /// Keyed by the atlas texture, so two descriptors that resolve to the same texture share
        /// one atlas.
        /// </summary>
        private Dictionary<Texture2D, TextureAtlasCount> m_TextureAtlas = new Dictionary<Texture2D, TextureAtlasCount>();

        public TextureAtlasManager() { }

        public static TextureAtlasManager Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new TextureAtlasManager();
                return m_Instance;
            }
        }

        /// <summary>
        /// Clears the atlas table but leaves the resolution descriptor caches in place.
        /// </summary>
        public void Reset()
        {
            foreach (KeyValuePair<Texture2D, TextureAtlasCount> aPair in m_TextureAtlas)
            {
                aPair.Value.m_Atlas.Unload();
            }

            m_TextureAtlas.Clear();
        }

        /// <summary>
        /// When the texture is already registered, the existing atlas is returned and the passed
        /// one is not used. Otherwise the passed atlas is registered with a count of 1.
        /// </summary>
        public TextureAtlas GetTextureAtlas(TextureAtlas aTextureAtlas, bool aOverrideResolution = false)
        {
            TextureAtlasCount aTextureAtlasCount;
            if (m_TextureAtlas.TryGetValue(aTextureAtlas.m_Texture, out aTextureAtlasCount))
            {
                aTextureAtlasCount.m_Count++;
                return aTextureAtlasCount.m_Atlas;
            }
            else
            {
                m_TextureAtlas.Add(aTextureAtlas.m_Texture, new TextureAtlasCount(aTextureAtlas));
                return aTextureAtlas;
            }
        }

        /// <summary>
        /// The texture is resolved before any atlas is built, so it can serve as the lookup key. A
        /// new atlas is created only on a miss, and its Load throws if either resource is missing.
        /// </summary>
        public TextureAtlas GetTextureAtlas(RData aAtlasRData, RData aTextureRData, bool aOverrideResolution = false)
        {
            RData aAtlasRDataWithRes = (MultiSprite.UseMultiSpriteResolution() && !aOverrideResolution) ? GetAtlasRDataWithCurrentResolution(aAtlasRData.path, aAtlasRData.name, aAtlasRData.type) : aAtlasRData;
            RData aTextureRDataWithRes = (MultiSprite.UseMultiSpriteResolution() && !aOverrideResolution) ? GetTextureRDataWithCurrentResolution(aTextureRData.path, aTextureRData.name, aTextureRData.type) : aTextureRData;

            Texture2D aTexture = (Texture2D)aTextureRDataWithRes.target;

            TextureAtlasCount aTextureAtlasCount;
            if (m_TextureAtlas.TryGetValue(aTexture, out aTextureAtlasCount))
            {
                aTextureAtlasCount.m_Count++;
                return aTextureAtlasCount.m_Atlas;
            }
            else
            {
                TextureAtlas aNewTextureAtlas = new TextureAtlas();
                aNewTextureAtlas.Load(aAtlasRDataWithRes, aTextureRDataWithRes);
                m_TextureAtlas.Add(aNewTextureAtlas.m_Texture, new TextureAtlasCount(aNewTextureAtlas));
                return aNewTextureAtlas;
            }
        }

        private RData GetAtlasRDataWithCurrentResolution(string aPath, string aName, Type aType)
        {
            string aKey = string.Format("{0}|{1}|{2}", aPath, aName, aType);
            // In the editor every call builds a fresh descriptor, because nothing is cached there.
            if (!Application.isEditor && m_RDataResolutionAtlasMap.ContainsKey(aKey))
            {
                return m_RDataResolutionAtlasMap[aKey];
            }

            RData aResult = new RData(GetPathWithCurrentResolution(aPath), aName, aType);

            if (!Application.isEditor)
            {
                m_RDataResolutionAtlasMap.Add(aKey, aResult);
            }

            return aResult;
        }

        private RData GetTextureRDataWithCurrentResolution(string aPath, string aName, Type aType)
        {
            string aKey = string.Format("{0}|{1}|{2}", aPath, aName, aType);
            if (!Application.isEditor && m_RDataResolutionTextureMap.ContainsKey(aKey))
            {
                return m_RDataResolutionTextureMap[aKey];
            }

            RData aResult = new RData(GetPathWithCurrentResolution(aPath), aName, aType);

            if (!Application.isEditor)
            {
                m_RDataResolutionTextureMap.Add(aKey, aResult);
            }

            return aResult;
        }

        /// <summary>
        /// Replaces or appends the last path segment with the current resolution tag. With current
        /// tag Large, "Atlases/Hero" becomes "Atlases/Hero/Large", "Atlases/Hero/Small" becomes
        /// "Atlases/Hero/Large" if Small is a configured resolution, and "Atlases/Hero/Large" stays
        /// unchanged.
        /// </summary>
        private string GetPathWithCurrentResolution(string aPath)
        {
            string aResolutionTag = ResolutionIglooConfig.CurrentResolutionData.m_ResolutionNameInEnum;
            if (aPath.EndsWith(string.Format("/{0}", aResolutionTag)))
            {
                return aPath;
            }

            if (EndsWithExistingResolution(aPath))
            {
                return string.Format("{0}/{1}", aPath.Substring(0, aPath.LastIndexOf("/", StringComparison.InvariantCulture)), aResolutionTag);
            }

            return string.Format("{0}/{1}", aPath, aResolutionTag);
        }

        private bool EndsWithExistingResolution(string aPath)
        {
            foreach (ResolutionData aResourceResolutionData in ResolutionIglooConfig.ResolutionData)
            {
                if (aPath.EndsWith(string.Format("/{0}", aResourceResolutionData.m_ResolutionNameInEnum)))
                {
                    return true;
                }
            }

            return false;
        }

        public void ReleaseTextureAtlas(RData aTextureAtlasRData)
        {
            ReleaseTextureAtlas((Texture2D)aTextureAtlasRData.target);
        }

        public void ReleaseTextureAtlas(TextureAtlas aTextureAtlas)
        {
            ReleaseTextureAtlas(aTextureAtlas.m_Texture);
        }

        /// <summary>
        /// A null texture or one that is not registered is ignored. When the count reaches zero the
        /// atlas is unloaded and its entry removed, so a later Get loads it again.
        /// </summary>
        private void ReleaseTextureAtlas(Texture2D aTexture)
        {
            if (aTexture == null)
                return;

            TextureAtlasCount aTextureAtlasCount;
            if (m_TextureAtlas.TryGetValue(aTexture, out aTextureAtlasCount))
            {
                if (--aTextureAtlasCount.m_Count <= 0)
                {
                    aTextureAtlasCount.m_Atlas.Unload();
                    m_TextureAtlas.Remove(aTexture);
                }
            }
        }
    }
}
