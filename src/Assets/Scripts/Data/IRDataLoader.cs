/*
 * Acts as the fallback IDataLoader that Data creates when no other loader is registered. Assets
 * are loaded from Resources using the RData's joined path and name. Asynchronous loads also try
 * Data.GetObjectInEditor. Scenes are loaded asynchronously by the RData's name.
 */
using UnityEngine;
using System;
using System.Collections;

namespace BelmeZa
{
	internal class BaseLoader : MonoBehaviour, IDataLoader
	{
		
		// ----------------------------
		// -- INSTANCE PROPERTY
		#region Instance Property

		private InternalLogWrapper m_Log;
		
		private InternalLogWrapper Log			{
			get {
				return m_Log ?? (m_Log = Debug.GetInternalLogger(Debug.GenerateLoggerName(typeof(BaseLoader), string.Empty))); 
			} 	
		} 	
		
		#endregion
		
		#region IDataLoader implementation
		public MonoBehaviour GetInstance() {
			return this;
		}
		
		public IEnumerator LoadResources(RData aData) {
			
			
			UnityEngine.Object loaded = Resources.Load(aData.ResourcesName, aData.type);
			if (loaded == null && Data.GetObjectInEditor != null)
			{
				loaded = Data.GetObjectInEditor(aData);
			}

			// The object is yielded last so that Data can read it as the coroutine's result; it
			// may be null if neither source found anything.
			yield return loaded;
		}
		
		public IEnumerator LoadLevel(RData aData) {
			yield return Application.LoadLevelAsync(aData.name);
		}

		public UnityEngine.Object GetResources(RData aData)
		{
			UnityEngine.Object loaded = Resources.Load(aData.ResourcesName, aData.type);
			return loaded;
		}
		
		public bool IsAvailable(RData aData, out string aErrorMessage) {
			// Availability only requires a GUID and a name; the asset itself is not looked up.
			bool isValid = !RData.IsNullOrEmpty(aData);
			
			aErrorMessage = isValid ? null : string.Format("RData {0} : GUID or name isn't defined.", aData);

			return isValid;
		}
		#endregion
	}
}
