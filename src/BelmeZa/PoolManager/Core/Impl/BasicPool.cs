/*
 * Pool that keeps each instance in one of two lists, available or in use. Store and UnStore move
 * an instance between them, and the pool owns any instance found in either list. When nothing is
 * available, SelectInstance creates an extra instance named after the prefab and the current
 * total, and ClearStorage destroys the instances in both lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	[AddComponentMenu("")]
	public sealed class BasicPool : PoolSkeleton
	{
		private List<GameObject> m_AvailableInstances;

		private List<GameObject> m_UsedInstances;

		private int TotalCount
		{
			get
			{
				return this.m_AvailableInstances.Count + this.m_UsedInstances.Count;
			}
		}

		private BasicPoolOption PoolOption
		{
			get
			{
				return base.PoolOption as BasicPoolOption;
			}
		}

		protected override void FinalizePoolStorageContainers()
		{
			this.m_AvailableInstances = null;
			this.m_UsedInstances = null;
		}

		protected override void CreatePoolStorageContainers()
		{
			this.m_AvailableInstances = new List<GameObject>(this.StartQuantity);
			this.m_UsedInstances = new List<GameObject>(this.StartQuantity);
		}

		protected override void UnStore(GameObject aInstance)
		{
			this.m_UsedInstances.Add(aInstance);
			if (this.m_AvailableInstances.Contains(aInstance))
			{
				this.m_AvailableInstances.Remove(aInstance);
			}
		}

		protected override void Store(GameObject aInstance)
		{
			this.m_AvailableInstances.Add(aInstance);
			if (this.m_UsedInstances.Contains(aInstance))
			{
				this.m_UsedInstances.Remove(aInstance);
			}
		}

		protected override GameObject SelectInstance()
		{
			if (this.m_AvailableInstances.Count == 0)
			{
				// The name uses the count before creation: a prefab named Bullet with 4 owned
				// instances gives "Bullet[4] (extra)". Reading index Count-1 below needs the list
				// to be non-empty after this call.
				this.CreatePooledInstance(string.Format("{0}[{1}] (extra)", this.Prefab.name, this.TotalCount));
			}

			return m_AvailableInstances[m_AvailableInstances.Count-1];
		}

		protected override bool IsAvailable(GameObject aInstance)
		{
			return this.m_AvailableInstances.Contains(aInstance);
		}

		public override bool IsOwner(GameObject aInstance)
		{
			return this.m_UsedInstances.Contains(aInstance) || this.m_AvailableInstances.Contains(aInstance);
		}

		public override void RetreiveAllInstances()
		{
			// The loop ends only if each ReleaseInstance call removes the last used instance from
			// m_UsedInstances, as Store does.
			while (this.m_UsedInstances.Count > 0)
			{
				ReleaseInstance(this.m_UsedInstances[m_UsedInstances.Count-1]);
			}
		}
		
		protected override void ClearStorage ()
		{
			foreach (GameObject instance in m_UsedInstances)
			{
				Destroy(instance);
			}
			m_UsedInstances.Clear();

			foreach (GameObject instance in m_AvailableInstances)
			{
				Destroy(instance);
			}
			m_AvailableInstances.Clear();
		}

		public override bool HasSameOption (IPoolOption aPoolOption)
		{
			BasicPoolOption basicPoolOption = aPoolOption as BasicPoolOption;
			// A different option type yields null from the as cast, so the method returns false
			// without calling Equals.
			return (basicPoolOption != null) && PoolOption.Equals(basicPoolOption) && base.HasSameOption(aPoolOption);
		}
	}
}
