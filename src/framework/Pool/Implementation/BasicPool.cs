using UnityEngine;

//Class
namespace BelmeZa
{
	// Basic type for our pool
	public class BasicPoolOption : PoolSkeletonOption, System.IEquatable<BasicPoolOption>
	{
		//Constructors
		public BasicPoolOption(System.Type aImplementation, bool aDeactivateGameObject, int aMaxInstantiatePerFrame, Vector3?
			aDeactivatedPosition)
			: base( aImplementation, aDeactivateGameObject, aMaxInstantiatePerFrame, aDeactivatedPosition ) {}

		//IEquatable<BasicPoolOption> implementation
		public bool Equals( BasicPoolOption aOther ) { return base.Equals( aOther ); }
	}
}
