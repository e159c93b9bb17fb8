/*
 * Fixed-size pool that does not run dry: when no instance is available, it takes back the instance
 * that has been in use the longest and hands it out again. Like the capped pool, it keeps an
 * available list and a used list. UnStore appends to the used list, so index 0 holds the oldest
 * instance still handed out.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	[AddComponentMenu( "" )]
	// Cyclic pool
	public sealed class CyclingPool : PoolSkeleton
	{
		//Fields
		private List<GameObject> m_AvailableInstances;
		private List<GameObject> m_UsedInstances;

		//Properties
		private CyclingPoolOption PoolOption { get { return base.PoolOption as CyclingPoolOption; } }

		//Methods (IPool)
		public override bool IsOwner( GameObject aInstance )
		{
			return m_UsedInstances.Contains( aInstance ) || m_AvailableInstances.Contains( aInstance );
		}

		public override void RetreiveAllInstances()
		{
			while ( m_UsedInstances.Count > 0 )
			{
				ReleaseInstance( m_UsedInstances[m_UsedInstances.Count - 1] );
			}
		}

		protected override void ClearStorage()
		{
			foreach ( GameObject instance in m_UsedInstances )
			{
				Object.Destroy( instance );
			}
			m_UsedInstances.Clear();

			foreach ( GameObject instance in m_AvailableInstances )
			{
				Object.Destroy( instance );
			}
			m_AvailableInstances.Clear();
		}

		//Methods (PoolSkeleton)
		protected override void FinalizePoolStorageContainers()
		{
			m_AvailableInstances = null;
			m_UsedInstances = null;
		}

		protected override void CreatePoolStorageContainers()
		{
			m_AvailableInstances = new List<GameObject>( StartQuantity );
			m_UsedInstances = new List<GameObject>( StartQuantity );
		}

		protected override void UnStore( GameObject aInstance )
		{
			// Guarded so that moving an instance twice, or moving one that was never stored,
			// leaves both lists unchanged.
			if ( m_AvailableInstances.Contains( aInstance ) && !m_UsedInstances.Contains( aInstance ) )
			{
				m_AvailableInstances.Remove( aInstance );
				m_UsedInstances.Add( aInstance );
			}
		}

		protected override void Store( GameObject aInstance )
		{
			// The guard keeps an instance from appearing twice in the available list.
			if ( !m_AvailableInstances.Contains( aInstance ) )
			{
				if ( m_UsedInstances.Contains( aInstance ) ) { m_UsedInstances.Remove( aInstance ); }
				m_AvailableInstances.Add( aInstance );
			}
		}

		protected override GameObject SelectInstance()
		{
			// Returns null only when both lists are empty, such as before any instance has been
			// created or with a start quantity of zero.
			GameObject instance;
			// Take the last instance available in the storage.
			if ( m_AvailableInstances.Count > 0 ) { instance = m_AvailableInstances[m_AvailableInstances.Count - 1]; }
			else
			{
				// Take the first instance used in the storage.
				instance = m_UsedInstances.Count > 0 ? m_UsedInstances[0] : null;
				// Example with three instances: after A, B and C are taken, used is [A, B, C]. The
				// next request fires A's OnEnterPool and deactivates A, and Store moves it to the
				// available list. GetInstance then activates A, leaving used as [B, C, A]. A
				// caller still holding A sees it reused.
				if ( instance != null )
				{
					CallOnEnterPoolEvents( instance );
					DeactivatePoolableObject( instance );
				}
			}
			return instance;
		}

		protected override bool IsAvailable( GameObject aInstance )
		{
			return m_AvailableInstances.Contains( aInstance );
		}

		public override bool HasSameOption( IPoolOption aPoolOption )
		{
			CyclingPoolOption option = aPoolOption as CyclingPoolOption;
			return option != null && PoolOption.Equals( option ) && base.HasSameOption( aPoolOption );
		}
	}
}
