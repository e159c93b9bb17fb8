using UnityEngine;

//Class
namespace BelmeZa
{
	// Type for our target pool
	public class CyclingPoolOption : PoolSkeletonOption, System.IEquatable<CyclingPoolOption>
	{
		//Constructors
		public CyclingPoolOption(System.Type aImplementation, bool aDeactivateGameObject, int aMaxInstantiatePerFrame, Vector3?
			aDeactivatedPosition)
			: base( aImplementation, aDeactivateGameObject, aMaxInstantiatePerFrame, aDeactivatedPosition ) {}

		//IEquatable<CyclingPoolOption> implementation
		public bool Equals( CyclingPoolOption aOther ) { return base.Equals( aOther ); }
	}
}
