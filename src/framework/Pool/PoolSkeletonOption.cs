/*
 * Settings read by the pool base class and by PoolGroup: the component type to create, whether
 * stored instances are deactivated, the per-frame instantiation limit and an optional parking
 * position.
 */
using UnityEngine;

namespace BelmeZa
{
	public class PoolSkeletonOption : IPoolOption, System.IEquatable<PoolSkeletonOption>
	{
		//Properties
		public System.Type Implementation { get; protected set; }
		public bool DeactivateGameObject { get; protected set; }
		public int MaxInstantiatePerFrame { get; protected set; }
		public Vector3? DeactivatedPosition { get; protected set; }

		//Constructors
		public PoolSkeletonOption(System.Type aImplementation, bool aDeactivateGameObject, int aMaxInstantiatePerFrame, Vector3? aDeactivatedPosition)
		{
			// A limit below 1 is rejected because LoadPrefab takes a modulo by it.
			if ( aMaxInstantiatePerFrame < 1 ) { throw new System.ArgumentOutOfRangeException( "aMaxInstantiatePerFrame", "Must be 1 or higher." ); }
			Implementation = aImplementation;
			DeactivateGameObject = aDeactivateGameObject;
			MaxInstantiatePerFrame = aMaxInstantiatePerFrame;
			DeactivatedPosition = aDeactivatedPosition;
		}

		//IEquatable<PoolSkeletonOption> implementation
		public bool Equals( PoolSkeletonOption aOther )
		{
			// All four values must match; the nullable position compares equal when both values
			// are null and unequal when only one is.
			return Implementation.Equals( aOther.Implementation ) &&
				DeactivateGameObject == aOther.DeactivateGameObject &&
				MaxInstantiatePerFrame == aOther.MaxInstantiatePerFrame &&
				DeactivatedPosition == aOther.DeactivatedPosition;
		}

		public System.Type GetImplementationType() { return Implementation; }
	}
}
