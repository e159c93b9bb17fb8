using UnityEngine;


namespace BelmeZa {

	/// <summary>Make sure Unity configuration file is loaded before <see cref="Debug"/> class is used.</summary>
	[AllalorManager]
	internal class LogsInitializationManager : MonoBehaviour {

		public UnityEditorConfigurator m_LogsConfiguration;


		/// <summary>
		/// With no configuration assigned, nothing happens here and Debug keeps whatever setup it
		/// already has.
		/// </summary>
		private void Awake()
		{
			//Logs configuration initial setup as Log is a purely static class
			if (m_LogsConfiguration != null)
			{ m_LogsConfiguration.Init(); }
		}
	}
}
