/*
 * ScriptableObject base that maps a resolution key of type T to an atlas reference. Two serialized
 * lists are paired by index and turned into a dictionary after deserialization or by Rebuild, and
 * all lookups go through that dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BelmeZa
{
    [System.Serializable]
    public abstract class AbstractAtlasIgloo<T> : ScriptableObject, IAtlasIgloo, ISerializationCallbackReceiver
    {
        [SerializeField]
        public List<T> m_Resolutions = new List<T>();
        [SerializeField]
        public List<RData> m_AtlasDatas = new List<RData>();

        /// <summary>
        /// Unity does not serialize this dictionary; it comes only from the two lists, so edits to
        /// the lists need Rebuild.
        /// </summary>
        public Dictionary<T, RData> m_AtlasByRes = null;
        
        public RData this[T aKey]
        {
            get { return m_AtlasByRes[aKey]; }
        }

        public RData GetEntry(int aEnumIndex)
        {
            //If for some reason the dictionary was not serialized, try to recover it.
            if (m_AtlasByRes.IsNull())
            {
                Rebuild();
            }

            // The int is boxed and then unboxed to T, which works when T is int or an int-backed
            // enum; any other T throws InvalidCastException.
            return m_AtlasByRes.IsNotNull() && m_AtlasByRes.ContainsKey((T)(object)aEnumIndex) ? m_AtlasByRes[(T)(object)aEnumIndex] : null;
        }

        public AtlasData GetAtlasData(int aEnumIndex)
        {
            RData lEntry = GetEntry(aEnumIndex);
            if (lEntry.IsNull())
            {
                Debug.LogWarning(string.Format("Error retreiving the atlas data for atlas: {0}, enum index: {1}", name, aEnumIndex));
                return null;
            }

            return (AtlasData)lEntry.target;
        }

        public void OnAfterDeserialize()
        {
            // Pairs entries by index up to the shorter list and ignores extras; a repeated
            // resolution makes Add throw.
            int lCount = Mathf.Min(m_Resolutions.Count, m_AtlasDatas.Count);
            m_AtlasByRes = new Dictionary<T, RData>(lCount);
            for (int i = 0; i < lCount; ++i)
            {
                m_AtlasByRes.Add(m_Resolutions[i], m_AtlasDatas[i]);
            }
        }

        public void Rebuild()
        {
            int lCount = Mathf.Min(m_Resolutions.Count, m_AtlasDatas.Count);
            m_AtlasByRes = new Dictionary<T, RData>(lCount);
            for (int i = 0; i < lCount; ++i)
            {
                m_AtlasByRes.Add(m_Resolutions[i], m_AtlasDatas[i]);
            }
        }
        public List<RData> AllAtlasRData
        {
            get
            {
                // Returns a copy, so callers can't alter the serialized list.
                return new List<RData>(m_AtlasDatas);
            }
        }

        public void OnBeforeSerialize()
        {

        }

        string IAtlasIgloo.name
        {
            get
            {
                return name;
            }
        }
    }
}
