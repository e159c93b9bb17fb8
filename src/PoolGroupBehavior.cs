/*
 * Gives a scene object its own pool group: on Start it builds a name from m_PoolGroupName plus a
 * fresh GUID, gets or creates that group through the PoolManager singleton, adds one pool for each
 * PoolInfo, and starts loading. OnPoolGroupLoadedEvent is raised when loading completes. Instance
 * requests, releases and Clear are forwarded to the group, so they need Start to have run first,
 * while m_PoolGroup is still null. On destroy the group is cleared and removed from the manager.
 * PoolInfo keeps its pool type as a string key into EPoolType.m_EPoolTypes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	public class PoolGroupBehavior : MonoBehaviour
	{
		#region Nested types
		[Serializable]
		public struct PoolInfo
		{
			[PoolType]
			public string PoolType;
			public RData Prefab;
			public int StartQuantity;
			

			/// <summary>
			/// PoolType is assigned before ActualPoolType because a struct constructor must set
			/// every field before it can use a property. The setter then replaces PoolType with the
			/// key whose value matches aPoolType, with null treated as DefaultPool.
			/// </summary>
			public PoolInfo(RData aPrefab, int aStartQuantity = 10, EPoolType aPoolType = null)
			{
				this.Prefab = aPrefab;
				this.StartQuantity = aStartQuantity;
				this.PoolType = string.Empty;
				this.ActualPoolType = aPoolType == null ? EPoolType.DefaultPool : aPoolType;
			}
			
			public PoolInfo(RData aPrefab, int aStartQuantity = 10, string aPoolType = null)
			{
				this.Prefab = aPrefab;
				this.StartQuantity = aStartQuantity;
				this.PoolType = aPoolType;
			}
			
			/// <summary>
			/// The getter falls back to DefaultPool for an unknown key. The setter takes the first
			/// key whose value equals the given type, and leaves PoolType unchanged if none
			/// matches.
			/// </summary>
			public EPoolType ActualPoolType
			{
				get
				{
					return EPoolType.m_EPoolTypes.ContainsKey(PoolType) ? EPoolType.m_EPoolTypes[PoolType] : EPoolType.DefaultPool;
				}
				
				set
				{
					foreach (KeyValuePair<string, EPoolType> a in EPoolType.m_EPoolTypes)
					{
						if (value == a.Value)
						{
							this.PoolType = a.Key;
							break;
						}
					}
				}
			}
		}
		#endregion

		#region Fields
		public string m_PoolGroupName = string.Empty;
		public List<PoolInfo> m_PoolInfos;
		#endregion

		#region Properties
		public bool IsLoaded
		{
			get
			{
				if (m_PoolGroup == null)
				{
					return false;
				}

				return m_PoolGroup.IsLoaded;
			}
		}
		#endregion
		
		#region Delegates
		public event Action<PoolGroupBehavior> OnPoolGroupLoadedEvent;
		#endregion

		#region Private fields
		private PoolGroup m_PoolGroup;
		private string m_PoolGroupUniqueName; // We should consider that pool names defined in the editor could be still shared between every PoolGroupBehavior : so we need a unique name for each PoolGroupBehavior
		#endregion

		#region Unity API
		private void Start()
		{
			// Two behaviours with the same m_PoolGroupName, for example "Enemies", get distinct
			// names of the form "Enemies (<guid>)", so they never share a group.
			m_PoolGroupUniqueName = string.Format("{0} ({1})", m_PoolGroupName, Guid.NewGuid());
			m_PoolGroup = PoolManager.Instance.GetPoolGroup(m_PoolGroupUniqueName);
			foreach (PoolInfo a in m_PoolInfos)
			{
				m_PoolGroup.AddPool(a.Prefab, a.StartQuantity, a.ActualPoolType.PoolOption);
			}
			// OnPoolGroupLoaded runs when loading completes and re-raises the event with this
			// behaviour as the sender.
			m_PoolGroup.Load(OnPoolGroupLoaded);
		}
		
		private void OnDestroy()
		{
			if (m_PoolGroup != null)
			{
				m_PoolGroup.Clear();
				// Deregistration is skipped when the manager no longer exists, for example during
				// teardown.
				if (PoolManager.IsInstantiated)
				{
					PoolManager.Instance.DestroyPoolGroup(m_PoolGroup);
				}

				m_PoolGroup = null;
			}
		}

		
		private void OnPoolGroupLoaded(PoolGroup aPoolGroup)
		{
			if (OnPoolGroupLoadedEvent != null)
			{
				OnPoolGroupLoadedEvent(this);
			}
		}
		#endregion
		
		#region Public
		public GameObject GetInstance(RData aType, Transform aParent = null)
		{
			// Passes Vector3.zero for both position and scale, with identity rotation. PoolGroup
			// decides what a zero scale means.
			return GetInstance(aType, Vector3.zero, Quaternion.identity, Vector3.zero, aParent);
		}

		public GameObject GetInstance(RData aType, Vector3 aPosition, Quaternion aRotation, Transform aParent = null)
		{
			return GetInstance(aType, aPosition, aRotation, Vector3.zero, aParent);
		}

		public GameObject GetInstance(RData aType, Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent = null)
		{
			return m_PoolGroup.GetInstance(aType, aPosition, aRotation, aScale, aParent);
		}

		public void ReleaseInstance(GameObject aInstance)
		{
			m_PoolGroup.ReleaseInstance(aInstance);
		}
		
		public void ReleaseInstance(RData aType, GameObject aInstance)
		{
			m_PoolGroup.ReleaseInstance(aType, aInstance);
		}

		public void Clear()
		{
			m_PoolGroup.Clear();
		}
		#endregion
		
		#region ContextMenu
		[ContextMenu("Access EPoolTypes")]
		public void AccessEPoolTypes()
		{
			// Copies the registered pool type keys into an array so they can be logged as one
			// comma-separated line.
			string[] a = new string[EPoolType.m_EPoolTypes.Keys.Count];
			EPoolType.m_EPoolTypes.Keys.CopyTo(a, 0);
			UnityEngine.Debug.Log(string.Join(", ", a));
		}
		#endregion
	}
}
