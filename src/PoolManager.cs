/*
 * Persistent singleton that owns every PoolGroup, each on its own child GameObject, in a
 * dictionary keyed by group name. GetPoolGroup creates a group on first request and returns the
 * same one afterwards. DestroyPoolGroup clears the group, destroys its GameObject and removes its
 * key. The dictionary exists only between Init and OnDestroy.
 */
using System.Collections.Generic;
using ObreVik.Reflection;
using UnityEngine;

namespace BelmeZa
{
	[AllalorManager]
	public class PoolManager : MonoSingleton<PoolManager>
	{
		#region Private logger
		private static InternalLogWrapper s_Logger = null;
		private static InternalLogWrapper Logger
		{
			get
			{
				// The logger is created on first access and then reused.
				s_Logger = s_Logger ?? Debug.GetInternalLogger(typeof(PoolManager).GetAssembly(), Debug.GenerateLoggerName(typeof(PoolManager)));
				return s_Logger;
			}
		}
		#endregion
		
		#region Private fields
		private Dictionary<string, PoolGroup> m_PoolGroups;
		#endregion
	
		#region MonoSingleton
		protected override void Init()
		{
			// Keeps the manager and its child groups alive across scene loads.
			DontDestroyOnLoad(gameObject);
			m_PoolGroups = new Dictionary<string, PoolGroup>();
		}
		
		protected override void OnDestroy()
		{
			m_PoolGroups = null;
			base.OnDestroy();
		}
		#endregion
		
		#region Private methods
		/// <summary>
		/// A null or empty name, or one already in use, only logs a warning and creates nothing.
		/// </summary>
		private void CreateNewPoolGroup(string aPoolGroupName)
		{
			if (string.IsNullOrEmpty(aPoolGroupName))
			{
				Logger.WarnFormat("{0}::CreateNewPoolGroup -- Pool group name is null or empty.", GetType());
				return;
			}

			if (m_PoolGroups.ContainsKey(aPoolGroupName))
			{
				Logger.WarnFormat("{0}::CreateNewPoolGroup -- Pool group name [{1}] is already used.", GetType(), aPoolGroupName);
				return;				
			}
			
			GameObject a = new GameObject(aPoolGroupName);
			// Parenting under the manager puts groups in its hierarchy, so they also survive scene
			// loads.
			a.transform.ChangeParent(transform);
			PoolGroup b = a.AddComponent<PoolGroup>();
			b.Init(aPoolGroupName);
			
			m_PoolGroups.Add(aPoolGroupName, b);
		}
		#endregion
		
		#region Public API
		public void DestroyPoolGroup(PoolGroup aPoolGroup)
		{
			if (aPoolGroup == null)
			{
				Logger.WarnFormat("{0}::DestroyPoolGroup -- Pool group is null.", GetType());
				return;				
			}
			
			// Looks the group up by its Name, which must match the key it was stored under.
			DestroyPoolGroup(aPoolGroup.Name);
		}

		public void DestroyPoolGroup(string aPoolGroupName)
		{
			if (string.IsNullOrEmpty(aPoolGroupName))
			{
				Logger.WarnFormat("{0}::DestroyPoolGroup -- Pool group name is null or empty.", GetType());
				return;
			}

			if (!m_PoolGroups.ContainsKey(aPoolGroupName))
			{
				Logger.WarnFormat("{0}::DestroyPoolGroup -- Pool group name [{1}] doesn't exist.", GetType(), aPoolGroupName);
				return;				
			}
			
			PoolGroup a = m_PoolGroups[aPoolGroupName];
			// The group is cleared before its GameObject is destroyed and its key is removed.
			a.Clear();
			
			Destroy(a.gameObject);
			m_PoolGroups.Remove(aPoolGroupName);
		}
		
		public PoolGroup GetPoolGroup(string aPoolGroupName)
		{
			// Callers must pass a non-empty name, because CreateNewPoolGroup adds nothing for an
			// empty one and the lookup below then has no entry.
			if (!m_PoolGroups.ContainsKey(aPoolGroupName))
			{
				CreateNewPoolGroup(aPoolGroupName);
			}
			
			PoolGroup a = m_PoolGroups[aPoolGroupName];
			return a;
		}
		
		public bool HasPoolGroup(string aPoolGroupName)
		{
			return m_PoolGroups.ContainsKey(aPoolGroupName);
		}
		#endregion
	}
}
