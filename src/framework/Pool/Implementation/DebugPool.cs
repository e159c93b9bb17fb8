/*
 * Non-reusing pool: every request instantiates a fresh copy of the prefab, and releasing that copy
 * destroys it. Only handed-out copies are tracked, in a single list. Store ignores instances that
 * are not in that list, so a newly created copy stays untracked until activation calls UnStore.
 */
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

// Debug pool.
// Creates a new extra instance on every request and destroys it when released.
public class DebugPool : PoolSkeleton
{
	//Fields
	private List<GameObject> m_UsedInstances;

	//Methods (IPool)
	public override bool IsOwner( GameObject aInstance ) { return m_UsedInstances.Contains( aInstance ); }
	public override void RetreiveAllInstances()
	{
		while ( m_UsedInstances.Count > 0 ) { ReleaseInstance( m_UsedInstances[m_UsedInstances.Count - 1] ); }
	}

	//Methods (PoolSkeleton)
	protected override void ClearStorage()
	{
		foreach ( GameObject instance in m_UsedInstances ) { Destroy( instance ); }
		m_UsedInstances.Clear();
	}

	protected override void FinalizePoolStorageContainers() { m_UsedInstances = null; }
	protected override void CreatePoolStorageContainers() { m_UsedInstances = new List<GameObject>( StartQuantity ); }

	protected override void Store( GameObject aInstance )
	{
		if ( m_UsedInstances.Contains( aInstance ) )
		{
			m_UsedInstances.Remove( aInstance );
			Destroy( aInstance );
		}
	}

	protected override void UnStore( GameObject aInstance ) { m_UsedInstances.Add( aInstance ); }
	protected override GameObject SelectInstance()
	{
		return CreatePooledInstance( string.Format( "{0} (extra)", Prefab.name ) );
	}

	/// <summary>
	/// Always false, so the already-released check never fires. A second release of the same
	/// instance fails the ownership check instead, because Store has already removed it.
	/// </summary>
	protected override bool IsAvailable( GameObject aInstance ) { return false; }
}
