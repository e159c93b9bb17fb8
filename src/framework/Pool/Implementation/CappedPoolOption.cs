using UnityEngine;

//Class
namespace BelmeZa
{
	// Type for our target pool
	public class CappedPoolOption : PoolSkeletonOption, System.IEquatable<CappedPoolOption>
	{
		//Constructors
		public CappedPoolOption(System.Type aImplementation, bool aDeactivateGameObject, int aMaxInstantiatePerFrame, Vector3?
			aDeactivatedPosition)
			: base( aImplementation, aDeactivateGameObject, aMaxInstantiatePerFrame, aDeactivatedPosition ) {}

		//IEquatable<CappedPoolOption> implementation
		public bool Equals( CappedPoolOption aOther ) { return base.Equals( aOther ); }
	}
}
