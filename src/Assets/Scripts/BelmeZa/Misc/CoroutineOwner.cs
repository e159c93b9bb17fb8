using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// The persistent object that runs the CoroutineEx which must outlive a scene change.
	/// </summary>
	public class CoroutineOwner : MonoBehaviour
	{
		/// <summary>
		/// Stops the coroutine of aDeclaringMonoBehaviour that this owner runs.
		/// </summary>
		public void RemoveCoroutine(MonoBehaviour aDeclaringMonoBehaviour, CoroutineExBase aCoroutine)
		{
			if(aCoroutine.m_Coroutine != null)
			{
				StopCoroutine(aCoroutine.m_Coroutine);
			}
		}
	}
}
