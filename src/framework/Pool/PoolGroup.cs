/*
 * Named container of pools keyed by arbitrary ids, each pool living as a component on its own
 * child GameObject. Init must run first because it creates the dictionary. AddPool creates the
 * pool component of the type named by its option and initializes it. Load then runs each pool's
 * loading coroutine in turn and invokes a callback. After that, instances are requested and
 * released by id through the owning pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	[AddComponentMenu( "" )]
	public class PoolGroup : MonoBehaviour
	{
		//Events and delegates
		private System.Action<PoolGroup> m_Callback;

		//Fields
		private readonly InternalLogWrapper m_Log = Debug.GetInternalLogger( Debug.GenerateLoggerName( typeof( PoolGroup ), string.Empty ) );
		private Dictionary<object, IPool> m_ObjectPools;

		private bool m_LoadIsRunning;
		private string m_Name;

		//Properties
		public string Name { get { return m_Name; } }
		/// <summary>
		/// True only when every pool reports itself loaded; a group with no pools counts as loaded.
		/// </summary>
		public bool IsLoaded
		{
			get
			{
				foreach ( IPool pool in m_ObjectPools.Values ) { if ( !pool.IsLoaded ) { return false; } }
				return true;
			}
		}

		//Methods
		internal void Init( string aName )
		{
			m_Name = aName;
			m_Callback = null;
			m_ObjectPools = new Dictionary<object, IPool>();
		}

		private void OnDestroy()
		{
			m_Name = null;
			m_ObjectPools.Clear();
			m_ObjectPools = null;
			m_Callback = null;
		}

		//Pool management
		public IPool AddPool( GameObject aOriginal, object aPoolId, int aStartQuantity = 10, IPoolOption aPoolOption = null )
		{
			// The == test uses Unity's overloaded null check, which also catches destroyed
			// objects; ReferenceEquals catches a plain null reference.
			if ( aOriginal == null || ReferenceEquals( aOriginal, null ) ) { throw new System.ArgumentNullException( "aOriginal" ); }

			// aPoolOption is passed by ref so that a null option is replaced by the default before
			// Init receives it. A null result means a pool with this id and equal options already
			// exists; that existing pool is not returned.
			var newObjectPool = InternalCreateAndAddPool( aPoolId, aStartQuantity, ref aPoolOption );
			if ( newObjectPool != null ) { newObjectPool.Init( aOriginal, aStartQuantity, aPoolOption ); }

			return newObjectPool;
		}

		public IPool AddPool( RData aPrefab, int aStartQuantity = 10, IPoolOption aPoolOption = null )
		{
			if ( RData.IsNullOrEmpty( aPrefab ) ) { throw new System.ArgumentNullException( "aPrefab" ); }

			// The RData itself serves as the pool id for this overload.
			var newObjectPool = InternalCreateAndAddPool( aPrefab, aStartQuantity, ref aPoolOption );
			if ( newObjectPool != null ) { newObjectPool.Init( aPrefab, aStartQuantity, aPoolOption ); }

			return newObjectPool;
		}

		public void RemovePool( object aPoolId )
		{
			if ( aPoolId == null ) { throw new System.ArgumentNullException( "aPoolId" ); }

			IPool pool;
			if ( !GetPool( aPoolId, out pool ) )
			{
				throw new System.ArgumentException( string.Format( "The PoolGroup doesn't contain a pool with id: {0}",
					aPoolId ) );
			}
			// Remove from dictionary
			m_ObjectPools.Remove( aPoolId );

			// Destroy manager
			pool.Clear();
			// Destroys the pool's own child GameObject; Clear has already destroyed the pooled
			// instances.
			Destroy( ( (MonoBehaviour) pool ).gameObject );
		}

		public bool HasPool( object aPoolId ) { return m_ObjectPools.ContainsKey( aPoolId ); }
		public bool GetPool( object aPoolId, out IPool aPool ) { return m_ObjectPools.TryGetValue( aPoolId, out aPool ); }

		public Coroutine Load( System.Action<PoolGroup> aCallback = null )
		{
			// Only one load may run at a time, because the callback field and the running flag are
			// shared with LoadPools.
			if ( m_LoadIsRunning ) { throw new System.Exception( "Load() is already running. You do not call Load() while it is running." ); }

			// When everything is already loaded, the callback runs synchronously and the returned
			// value is null rather than a coroutine.
			if ( IsLoaded )
			{
				if ( aCallback != null ) { aCallback( this ); }
				return null;
			}

			m_Callback = aCallback;
			m_LoadIsRunning = true;
			return StartCoroutine( LoadPools() );
		}

		private IEnumerator LoadPools()
		{
			foreach ( KeyValuePair<object, IPool> poolKeyValue in m_ObjectPools )
			{
				// Yielding each pool's coroutine waits for it to finish, so pools load one after
				// another. Adding or removing pools while this runs changes the dictionary being
				// enumerated, which throws.
				yield return poolKeyValue.Value.Load();
			}
			m_LoadIsRunning = false;

			// The callback fires even when a pool failed to load its prefab, so IsLoaded can still
			// be false inside it.
			if ( m_Callback != null ) { m_Callback( this ); }
		}
		//Access pools
		public GameObject GetInstance( object aPoolId ) { return GetInstance( aPoolId, null ); }
		/// <summary>
		/// A zero scale makes the instance keep its current local scale.
		/// </summary>
		public GameObject GetInstance( object aPoolId, Transform aParent ) { return GetInstance( aPoolId, Vector3.zero, Quaternion.identity, Vector3.zero, aParent ); }
		public GameObject GetInstance( object aPoolId, bool aResetTransformValues, Transform aParent )
		{
			IPool pool;
			if ( !GetPool( aPoolId, out pool ) ) { throw new System.ArgumentException( string.Format( "The PoolGroup doesn't contain a pool with id: {0}", aPoolId ) ); }
			return pool.GetInstance( aResetTransformValues, aParent );
		}

		public GameObject GetInstance( object aPoolId, Vector3 aPosition, Quaternion aRotation, Transform aParent = null )
		{
			return GetInstance( aPoolId, aPosition, aRotation, Vector3.zero, aParent );
		}

		public GameObject GetInstance( object aPoolId, Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent = null )
		{
			IPool pool;
			if ( !GetPool( aPoolId, out pool ) ) { throw new System.ArgumentException( string.Format( "The PoolGroup doesn't contain a pool with id: {0}", aPoolId ) ); }
			return pool.GetInstance( aPosition, aRotation, aScale, aParent );
		}

		public void ReleaseInstance( GameObject aInstance )
		{
			// Linear search over all pools. An instance that no pool owns is silently ignored,
			// whereas the overload taking an id throws.
			foreach ( IPool pool in m_ObjectPools.Values )
			{
				if ( pool.IsOwner( aInstance ) )
				{
					pool.ReleaseInstance( aInstance );
					break;
				}
			}
		}

		public void ReleaseInstance( object aPoolId, GameObject aInstance )
		{
			IPool pool = null;
			if ( !GetPool( aPoolId, out pool ) ) { throw new System.ArgumentException( string.Format( "The PoolGroup doesn't contain a pool with id: {0}", aPoolId ) ); }
			pool.ReleaseInstance( aInstance );
		}

		// MaintainPool methods
		public void Clear()
		{
			// Pools stay registered after clearing; the null check covers calls made after
			// OnDestroy.
			if ( m_ObjectPools != null )
			{
				foreach ( IPool pool in m_ObjectPools.Values ) { pool.Clear(); }
			}
		}

		public void RetreiveAllInstances( object aPoolId )
		{
			IPool aPool = null;
			if ( !GetPool( aPoolId, out aPool ) ) { throw new System.ArgumentException( string.Format( "The PoolGroup doesn't contain a pool with id: {0}", aPoolId ) ); }

			aPool.RetreiveAllInstances();
		}

		public void RetreiveAllInstances()
		{
			if ( m_ObjectPools != null )
			{
				foreach ( IPool pool in m_ObjectPools.Values ) { pool.RetreiveAllInstances(); }
			}
		}

		public void RemoveAllPools()
		{
			foreach ( IPool pool in m_ObjectPools.Values )
			{
				pool.Clear();
				Destroy( ( (MonoBehaviour) pool ).gameObject );
			}
			m_ObjectPools.Clear();
		}

		//Methods (utility)
		protected IPool InternalCreateAndAddPool( object aPoolId, int aStartQuantity, ref IPoolOption aPoolOption )
		{
			if ( aPoolId == null ) { throw new System.ArgumentNullException( "aPoolId" ); }

			aPoolOption = aPoolOption ?? EPoolType.DefaultPool.PoolOption;

			IPool newObjectPool = InternalCreatePool( aPoolId, aStartQuantity, aPoolOption );

			if ( newObjectPool != null ) { m_ObjectPools.Add( aPoolId, newObjectPool ); }

			return newObjectPool;
		}

		protected IPool InternalCreatePool( object aPoolId, int aStartQuantity, IPoolOption aPoolOption )
		{
			if ( HasPool( aPoolId ) )
			{
				// A second AddPool with the same id is allowed only with equal options, and in
				// that case it creates nothing.
				if ( !m_ObjectPools[aPoolId].HasSameOption( aPoolOption ) )
				{
					throw new System.ArgumentException( string.Format( "The PoolGroup already contains a pool with id: {0} with different options.", aPoolId ) );
				}
				else
				{
					m_Log.Warn( string.Format( "The PoolGroup already contains a pool with id: {0} with the same options.",
						aPoolId ), this );
					return null;
				}
			}

			// The component must be a MonoBehaviour because RemovePool and RemoveAllPools cast it
			// back to reach its GameObject.
			if ( !typeof( MonoBehaviour ).IsAssignableFrom( aPoolOption.GetImplementationType() ) )
			{ throw new System.InvalidOperationException( string.Format( "Pool type must extends MonoBehaviour. Type: {0}", aPoolOption.GetImplementationType() ) ); }

			var gmObj = new GameObject( aPoolId.ToString() );
			gmObj.transform.ChangeParent( transform, true );
			// The cast fails if the implementation type does not implement IPool.
			return (IPool) gmObj.AddComponent( aPoolOption.GetImplementationType() );
		}
	}
}
