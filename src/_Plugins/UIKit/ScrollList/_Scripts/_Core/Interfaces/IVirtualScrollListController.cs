using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Holds the meta data of every entry of the list and pools the items displayed for them.
	/// </summary>
	public interface IVirtualScrollListController : IVirtualScrollListComponent
	{
		event Action<IVirtualScrollItemMetaData> ItemAdded;
		event Action<IVirtualScrollItemMetaData> ItemRemoved;
		event Action<IVirtualScrollItemMetaData> ItemUnpooled;
		event Action<IVirtualScrollItemMetaData> ItemPooled;
		event Action<GameObject> RendererInstanciated;

		IVirtualScrollItemMetaData this[int aIndex] { get; }
		int Count { get; }

		IVirtualScrollItemMetaData GetItemAt(int aIndex);
		void AddItem(IVirtualScrollEntry aModel);
		void AddItemAt(IVirtualScrollEntry aModel, int aIndex);
		void RemoveItem(IVirtualScrollEntry aModel);
		void RemoveItemAt(int aIndex);
		Coroutine PreloadRData(List<RData> aAvailableRData);
	}
}
