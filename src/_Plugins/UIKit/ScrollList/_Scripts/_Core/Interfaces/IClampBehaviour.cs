using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Restricts the positions the item container can take.
	/// </summary>
	public interface IClampBehaviour : IVirtualScrollListComponent
	{
		Vector3 Clamp(Vector3 aValue);
		bool ClampIfRequired(ref Vector3 aValue);
	}
}
