/*
 * Fixed-capacity pool: only the instances created while loading are ever handed out, and
 * GetInstance returns null once all of them are in use. Each instance sits in one of two lists,
 * available or used. The base class moves instances between them by calling Store when it
 * deactivates an instance (at creation or release) and UnStore when it activates one for a caller.
 * Available instances are reused last-in first-out, because Store appends and SelectInstance reads
 * the end.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	[AddComponentMenu( "" )]
	public sealed class CappedPool : PoolSkeleton
	{
		//Fields
		private List<GameObject> m_AvailableInstances;
		private List<GameObject> m_UsedInstances;

		//Properties
		private CappedPoolOption PoolOption { get { return base.PoolOption as CappedPoolOption; } }

		//Methods (IPool)
		public override bool IsOwner( GameObject aInstance )
		{
			return m_UsedInstances.Contains( aInstance ) || m_AvailableInstances.Contains( aInstance );
		}

		public override void RetreiveAllInstances()
		{
			// Each release ends in Store, which removes the instance from m_UsedInstances, so the
			// count drops by one per pass and the loop ends.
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
			m_UsedInstances.Add( aInstance );
			if ( m_AvailableInstances.Contains( aInstance ) )
			{
				m_AvailableInstances.Remove( aInstance );
			}
		}

		protected override void Store( GameObject aInstance )
		{
			m_AvailableInstances.Add( aInstance );
			if ( m_UsedInstances.Contains( aInstance ) )
			{
				m_UsedInstances.Remove( aInstance );
			}
		}

		protected override GameObject SelectInstance()
		{
			// Returns null when every instance is in use; nothing here creates new instances,
			// which is what caps the pool at the number created during loading.
			GameObject instance = null;
			// Take the last instance available in the storage.
			if ( m_AvailableInstances.Count > 0 ) { instance = m_AvailableInstances[m_AvailableInstances.Count - 1]; }
			return instance;
		}

		protected override bool IsAvailable( GameObject aInstance )
		{
			return m_AvailableInstances.Contains( aInstance );
		}

		public override bool HasSameOption( IPoolOption aPoolOption )
		{
			CappedPoolOption option = aPoolOption as CappedPoolOption;
			// Requires this exact option type, so a CappedPool never matches a CyclingPoolOption
			// even when all their fields are equal.
			return option != null && PoolOption.Equals( option ) && base.HasSameOption( aPoolOption );
		}
	}
}
