/*
 * Shared lifecycle for pools whose instances are created up front from a prefab and kept in
 * storage that the subclass owns. A pool is initialized once, with either a prefab GameObject or
 * an RData to load one. Load then instantiates StartQuantity copies over several frames. Every
 * path into storage goes through DeactivatePoolableObject, which calls Store, and every path out
 * goes through ActivatePoolableObject, which calls UnStore. Subclasses decide only which lists
 * exist, how instances move between them, and which instance SelectInstance hands out.
 */
using System.Collections;
using UnityEngine;

namespace BelmeZa
{
	[AddComponentMenu( "" )]
	public abstract class PoolSkeleton : MonoBehaviour, IPool
	{
		//Fields
		private RData m_PrefabRData;
		private int m_StartQuantity; // Quantity of pre-instantiated objects.
		private bool m_IsInitialized;
		private PoolSkeletonOption m_PoolOption;
		private GameObject m_Prefab;
		private bool m_Loaded;
		private InternalLogWrapper m_Log = Debug.GetInternalLogger( Debug.GenerateLoggerName( typeof( PoolSkeleton ), string.Empty ) );

		//Constructors
		protected PoolSkeleton()
		{ }

		//Properties
		protected  RData PrefabRData { get { return m_PrefabRData; } }
		/// <summary>
		/// Subclasses also use this as the initial capacity of their lists.
		/// </summary>
		protected int StartQuantity { get { return m_StartQuantity; } }

		protected PoolSkeletonOption PoolOption { get { return m_PoolOption; } }
		protected GameObject Prefab { get { return m_Prefab; } }

		protected bool IsInitialized { get { return m_IsInitialized; } }

		public virtual bool IsLoaded { get { return m_Loaded; } }

		//Methods (IPool)
		public void Init( RData aPrefabRData, int aStartQuantity, IPoolOption aPoolOption )
		{
			// The option is checked first. The pool counts as initialized only after storage
			// exists, so Load refuses to run if either check throws.
			InternalInit( aStartQuantity, aPoolOption );

			if ( RData.IsNullOrEmpty( aPrefabRData ) )
			{
				throw new System.ArgumentNullException( "aPrefabRData" );
			}
			m_PrefabRData = aPrefabRData;
			CreatePoolStorageContainers();
			m_IsInitialized = true;
		}

		public void Init( GameObject aOriginal, int aStartQuantity, IPoolOption aPoolOption )
		{
			InternalInit( aStartQuantity, aPoolOption );

			if ( aOriginal == null || ReferenceEquals( aOriginal, null ) ) { throw new System.ArgumentNullException( "aOriginal" ); }
			m_Prefab = aOriginal;
			CreatePoolStorageContainers();
			m_IsInitialized = true;
		}

		private void InternalInit( int aStartQuantity, IPoolOption aPoolOption )
		{
			if ( m_IsInitialized ) { throw new System.InvalidOperationException( "Pool is already initialized." ); }

			if ( aPoolOption == null ) { throw new System.ArgumentNullException( "aPoolOption" ); }

			m_Loaded = false;
			// Reset here, so only the RData overload leaves a value for LoadPrefab to load.
			m_PrefabRData = null;

			m_StartQuantity = aStartQuantity;
			// Any option that is not a PoolSkeletonOption is rejected, because loading and
			// activation read its fields.
			m_PoolOption = aPoolOption as PoolSkeletonOption;

			if ( m_PoolOption == null ) { throw new System.ArgumentException( string.Format( "aPoolOption is null or not of type {0}.", typeof( PoolSkeletonOption ) ) ); }
		}

		public abstract bool IsOwner( GameObject aInstance );

		public virtual Coroutine Load()
		{
			if ( !IsInitialized ) { throw new System.InvalidOperationException( "Pool need to be initialized before you can call Load." ); }

			return StartCoroutine( LoadPrefab() );
		}

		public abstract void RetreiveAllInstances();

		public virtual GameObject GetInstance()
		{
			return GetInstance( Vector3.zero, Quaternion.identity, Vector3.zero, null );
		}

		public virtual GameObject GetInstance( Transform aParent )
		{
			return GetInstance( Vector3.zero, Quaternion.identity, Vector3.zero, aParent );
		}

		public GameObject GetInstance( bool aResetTransformValues, Transform aParent )
		{
			// With a reset, the instance gets a zero local position, identity rotation and its
			// current scale. Without one, the position is still zeroed, but the current scale and
			// rotation are passed through.
			if ( aResetTransformValues ) { return GetInstance( aParent ); }
			else
			{
				var instance = SelectInstance();
				if ( instance != null )
				{
					// We do not want to change the current local scale
					ActivatePoolableObject( instance, Vector3.zero, instance.transform.localScale, instance.transform.rotation, aParent );
					CallOnExitPoolEvents( instance );
				}
				return instance;
			}
		}

		public virtual GameObject GetInstance( Vector3 aPosition, Quaternion aRotation, Transform aParent = null )
		{
			return GetInstance( aPosition, aRotation, Vector3.zero, aParent );
		}

		public virtual GameObject GetInstance( Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent = null )
		{
			// SelectInstance may return null, for example from a capped pool with nothing left;
			// the caller then gets null and no events fire.
			GameObject instance = SelectInstance();
			if ( instance != null )
			{
				// Activation comes before OnExitPool, so handlers see the object already placed
				// and parented.
				ActivatePoolableObject( instance, aPosition, aScale, aRotation, aParent );
				CallOnExitPoolEvents( instance );
			}
			return instance;
		}

		public virtual void ReleaseInstance( GameObject aInstance )
		{
			if ( !IsOwner( aInstance ) ) { throw new System.ArgumentException( "aInstance is not owned by this pool." ); }
			if ( IsAvailable( aInstance ) ) { throw new System.ArgumentException( "aInstance is already released." ); }
			// OnEnterPool runs before deactivation, so handlers run while the object is still
			// active and under its caller's parent.
			CallOnEnterPoolEvents( aInstance );
			DeactivatePoolableObject( aInstance );
		}

		public virtual void Clear()
		{
			ClearStorage();
			ClearPrefab();
		}

		public virtual bool HasSameOption( IPoolOption aPoolOption )
		{
			PoolSkeletonOption option = aPoolOption as PoolSkeletonOption;
			return option != null && PoolOption.Equals( option );
		}

		//Methods (Pool implementation)
		protected abstract void ClearStorage();

		//Methods (PoolSkeleton)
		protected abstract void FinalizePoolStorageContainers();
		protected abstract void CreatePoolStorageContainers();

		protected abstract void UnStore( GameObject aInstance );
		protected abstract void Store( GameObject aInstance );

		protected abstract GameObject SelectInstance();
		protected abstract bool IsAvailable( GameObject aInstance );

		private void OnDestroy()
		{
			// Drops references only; the instances are not destroyed here.
			FinalizePoolStorageContainers();
			m_PrefabRData = null;

			m_PoolOption = null;
			m_Prefab = null;
		}

		// Instantiate the pool of gameobject to be used with pooling.
		private IEnumerator LoadPrefab()
		{
			// Calling Load again after a successful load does nothing.
			if ( IsLoaded ) { yield break; }

			//load the target prefab
			if ( m_PrefabRData != null )
			{
				// Waits for the asset, keeps the loaded object as the prefab, then calls Dispose
				// on the RData.
				yield return m_PrefabRData.Load();
				m_Prefab = (GameObject)m_PrefabRData.target;
				m_PrefabRData.Dispose();
			}
			// Throw warn if prefab is null
			if ( m_Prefab == null )
			{
				// m_Loaded stays false, so IsLoaded keeps reporting the pool as not loaded.
				m_Log.WarnFormat( string.Format( "{0}::LoadPrefab -- RData target failed to load or GameObject used is null [{1}]", GetType(), m_PrefabRData ) );
				yield break;
			}
			// Instantiate each gameobject and store it in the pool.
			for ( int i = 0; i < m_StartQuantity; i++ )
			{
				CreatePooledInstance( string.Format( "{0}[{1}]", m_Prefab.name, i ) );

				// Yields a frame after every MaxInstantiatePerFrame copies. With 10 copies and a
				// limit of 4, it yields after the 4th and the 8th and creates the last 2 in the
				// third frame. The option constructor keeps the limit at 1 or more, so the modulo
				// never divides by zero.
				if ( ( i + 1 ) % m_PoolOption.MaxInstantiatePerFrame == 0 ) { yield return null; }
			}

			m_Loaded = true;
		}

		protected virtual GameObject CreatePooledInstance( string aName )
		{
			// New copies go through DeactivatePoolableObject and so enter storage via Store.
			GameObject instance = Instantiate( m_Prefab );
			DontDestroyOnLoad( instance );
			instance.name = aName;
			DeactivatePoolableObject( instance );
			return instance;
		}

		private void ClearPrefab()
		{
			m_PrefabRData = null;
			m_Prefab = null;
		}

		// Set the Instantiated GameObject parent.
		protected void ActivatePoolableObject( GameObject aPoolableObject, Vector3 aPosition, Vector3 aScale, Quaternion aRotation, Transform aParent )
		{
			// Local scale is saved before reparenting and restored afterwards, so the move does
			// not change it. A zero aScale then means keep that scale.
			Vector3 scale = aPoolableObject.transform.localScale;
			aPoolableObject.ChangeParent( aParent, true );
			aPoolableObject.transform.localScale = scale;

			// Reactivates only when the option deactivates pooled objects; otherwise instances
			// stay active while stored.
			if ( m_PoolOption.DeactivateGameObject ) { aPoolableObject.SetActive( true ); }
			aPoolableObject.transform.localPosition = aPosition;
			aPoolableObject.transform.localRotation = aRotation;

			if ( aScale != Vector3.zero ) { aPoolableObject.transform.localScale = aScale; }

			UnStore( aPoolableObject );//Remove from the pool.
		}

		protected void CallOnEnterPoolEvents( GameObject aGmObj )
		{
			// Each component on this GameObject that implements IPoolableObject gets the call;
			// child objects are not searched.
			Component[] poolableComponents = aGmObj.GetComponents( typeof( IPoolableObject ) );
			for ( int i = 0, length = poolableComponents.Length; i < length; ++i )
			{
				IPoolableObject poolable = (IPoolableObject) poolableComponents[i];
				poolable.OnEnterPool();
			}
		}

		protected void CallOnExitPoolEvents( GameObject aGmObj )
		{
			Component[] poolableComponents = aGmObj.GetComponents( typeof( IPoolableObject ) );
			for ( int i = 0, length = poolableComponents.Length; i < length; ++i )
			{
				IPoolableObject poolable = (IPoolableObject) poolableComponents[i];
				poolable.OnExitPool();
			}
		}

		// Deactivate the GameObject and set it to stay together with the Object Pool.
		protected void DeactivatePoolableObject( GameObject aPoolableObject )
		{
			if ( m_PoolOption.DeactivateGameObject ) { aPoolableObject.SetActive( false ); }
			Vector3 scale = aPoolableObject.transform.localScale;
			ExtensionMethod.ChangeParent( aPoolableObject.transform, transform, true );
			aPoolableObject.transform.localScale = scale;
			// DeactivatedPosition is a world position, applied after parenting the instance under
			// the pool.
			if ( m_PoolOption.DeactivatedPosition != null ) { aPoolableObject.transform.position = (Vector3) m_PoolOption.DeactivatedPosition; }

			Store( aPoolableObject );//Re-add to the pool.
		}
	}
}
