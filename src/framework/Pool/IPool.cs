using UnityEngine;

namespace BelmeZa
{
	// A pool of instances of one prefab, created ahead of time and handed out/taken back (see PoolSkeleton).
	public interface IPool
	{
		//Properties
		bool IsLoaded { get; }

		//Methods
		void Init( RData aPrefabRData, int aStartQuantity, IPoolOption aPoolOption );
		void Init( GameObject aOriginal, int aStartQuantity, IPoolOption aPoolOption );
		Coroutine Load();

		bool IsOwner( GameObject aInstance );
		GameObject GetInstance( bool aResetTransformValues, Transform aParent );
		GameObject GetInstance( Vector3 aPosition, Quaternion aRotation, Vector3 aScale, Transform aParent = null );
		void ReleaseInstance( GameObject aInstance );

		void Clear();
		void RetreiveAllInstances();
		bool HasSameOption( IPoolOption aPoolOption );
	}
}
