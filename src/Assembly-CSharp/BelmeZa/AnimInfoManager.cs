/*
 * Caches parsed AnimInfo objects with a usage count, so every caller asking for the same RData
 * shares one loaded animation. GetAnimInfo may first redirect the RData to the current resolution
 * folder; it then returns the cached entry and raises its count, or loads a new AnimInfo and
 * stores it with a count of 1. Each GetAnimInfo should be paired with a ReleaseAnimInfo, which
 * unloads and drops the entry when the count reaches zero. Reset unloads every entry whatever its
 * count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// Holds AnimInfos and it's usage count.
    /// </summary>
    class AnimInfoManager
    {
        private static AnimInfoManager m_Instance;

        /// <summary>
        /// Keyed by "path/name"; filled only outside the editor, so in the editor the adjusted path
        /// is rebuilt on every call.
        /// </summary>
        private Dictionary<string, RData> m_RDataResolutionMap = new Dictionary<string, RData>();

        /// <summary>
        /// Keys are the resolution-adjusted RData handed back through the out parameter, so
        /// releasing must use that value rather than the one originally requested.
        /// </summary>
        private Dictionary<RData, AnimInfoCount> m_AnimInfos = new Dictionary<RData, AnimInfoCount>();

        public static AnimInfoManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new AnimInfoManager();
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// release all stored animInfos
        /// </summary>
        public void Reset()
        {
            foreach (var lAnimInfoPair in m_AnimInfos)
            {
                lAnimInfoPair.Value.m_AnimInfo.Unload();
            }
            m_AnimInfos.Clear();
        }

        public AnimInfo GetAnimInfo(RData aAnimRData, out RData aRDataWithCorrectResoluton)
        {
            RData lResult = MultiSprite.UseMultiSpriteResolution()
            ? GetRDataWithCurrentResolution(aAnimRData.path, aAnimRData.name, aAnimRData.type)
            : aAnimRData;

            AnimInfoCount lAnimInfo;
            if (m_AnimInfos.TryGetValue(lResult, out lAnimInfo))
            {
                ++lAnimInfo.m_Count;
                aRDataWithCorrectResoluton = lResult;
                return lAnimInfo.m_AnimInfo;
            }

            var lNewAnimInfo = new AnimInfo();
            // Load throws on a missing asset or bad data, and in that case nothing is added to the
            // cache.
            lNewAnimInfo.Load(lResult);

            m_AnimInfos.Add(lResult, new AnimInfoCount(lNewAnimInfo));
            aRDataWithCorrectResoluton = lResult;

            return lNewAnimInfo;
        }

        /// <param name="aPath"> /Path/To/REsolution_Data/Anims</param>
        /// <param name="aName"></param>
        /// <param name="aType"></param>
        /// <returns></returns>
        private RData GetRDataWithCurrentResolution(string aPath, string aName, Type aType)
        {
            var lCachekey = string.Format("{0}/{1}", aPath, aName);
            RData lCachedRData;
            if (!Application.isEditor && m_RDataResolutionMap.TryGetValue(lCachekey, out lCachedRData))
            {
                return m_RDataResolutionMap[lCachekey];
            }
            var lResult = new RData(GetPathWithCurrentResolution(aPath), aName, aType);
            if (!Application.isEditor)
            {
                m_RDataResolutionMap.Add(lCachekey, lResult);
            }
            return lResult;
        }

        private string GetPathWithCurrentResolution(string aPath)
        {
            // Example with current folder "Y" and "X" a known resolution: "/a/X/Anims" becomes
            // "/a/Y/Anims", "/a/Y/Anims" is returned unchanged, and "/a" becomes "/a/Y/Anims".
            var lCurrentResolutionFolder = ResolutionIglooConfig.CurrentResolutionData.m_ResolutionNameInEnum;

            // Check if already have correct resolution in path
            if (aPath.EndsWith(string.Format("/{0}/Anims", lCurrentResolutionFolder)))
            {
                return aPath;
            }
            // Replace resolution folder with CurrentResolution
            if (EndsWithExistingResolution(aPath))
            {
                // The first cut drops "/Anims" and the second drops the old resolution folder.
                var lPathWithOutLastTwoFolders = aPath.Substring(0, aPath.LastIndexOf("/", StringComparison.Ordinal)
                    );
                var lPathWithOutLastFolder = lPathWithOutLastTwoFolders.Substring(0, lPathWithOutLastTwoFolders.LastIndexOf("/", StringComparison.Ordinal));
                return string.Format("{0}/{1}/Anims", lPathWithOutLastFolder, lCurrentResolutionFolder);
            }

            //otherwise create resolution suffixed folder.
            return string.Format("{0}/{1}/Anims", aPath, lCurrentResolutionFolder);
        }

        /// <summary>
        /// True only when the path ends in "/&lt;known resolution name&gt;/Anims".
        /// </summary>
        private bool EndsWithExistingResolution(string aPath)
        {
            if (!aPath.EndsWith("/Anims"))
            {
                return false;
            }
            foreach (ResolutionData lResoultionData in ResolutionIglooConfig.ResolutionData)
            {
                if (aPath.EndsWith(string.Format("/{0}/Anims", lResoultionData.m_ResolutionNameInEnum)))
                {
                    return true;
                }
            }
            return false;
        }


        public void ReleaseAnimInfo(RData aAnimRData)
        {
            if (m_AnimInfos.ContainsKey(aAnimRData))
            {
                var lAnimInfoCount = m_AnimInfos[aAnimRData];
                // The count is decremented before the test; an RData that is not cached is
                // ignored.
                if (--lAnimInfoCount.m_Count <= 0)
                {
                    m_AnimInfos[aAnimRData].m_AnimInfo.Unload();
                    m_AnimInfos.Remove(aAnimRData);
                }
            }
        }
        public void ReleaseAnimInfo(AnimInfo aAnimInfo)
        {
            // Linear search by reference. The break is required because the nested release may
            // remove the entry, and continuing to enumerate a modified Dictionary throws.
            foreach (var lAnimInfo in m_AnimInfos)
            {
                if (lAnimInfo.Value.m_AnimInfo == aAnimInfo)
                {
                    ReleaseAnimInfo(lAnimInfo.Key);
                    break;
                }
            }
        }

        private class AnimInfoCount
        {
            public AnimInfo m_AnimInfo;
            /// <summary>
            /// Starts at 1 because an entry is created only for its first requester.
            /// </summary>
            public int m_Count = 1;

            public AnimInfoCount(AnimInfo animInfo)
            {
                m_AnimInfo = animInfo;
            }
        }
    }
}
