/*
 * Describes one quality level as an asset: a shader LOD, a mesh suffix and the name of a Unity
 * quality level. The name is turned into Unity's quality index on first request and cached.
 */
using UnityEngine;
using UnityQS = UnityEngine.QualitySettings;

namespace BelmeZa {
    [System.Serializable]
    public class QualitySettings : ScriptableObject
    {
        public int m_ShaderLOD      = 100;
        public string m_RDataSuffix     = string.Empty;


		public string m_UnityQualitySettings		  = "Good";

		private int m_CachedUnityQualitySettings = -1;
        
		public int GetUnityQualitySettings() {
			// A name that matches none of Unity's quality names leaves the cache at -1, so the
			// search runs again on the next call.
			if (m_CachedUnityQualitySettings == -1) {
				for(int a=0; a<UnityQS.names.Length; a++){
					if(UnityQS.names[a].CompareTo(m_UnityQualitySettings) == 0) {
						m_CachedUnityQualitySettings = a;
						break;
					}
				}
			}
			return m_CachedUnityQualitySettings;
		}
	}
}
