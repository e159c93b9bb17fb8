using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Front of a virtual scroll list: the entries and the events of their items.
	/// </summary>
	public interface IVirtualScrollList
	{
		event Action<IVirtualScrollList> Ready;
		event Action<IVirtualScrollItemMetaData> ItemUnpooled;
		event Action<IVirtualScrollItemMetaData> ItemPooled;
		event Action<GameObject> RendererInstanciated;

		bool IsReady { get; }
		int Count { get; }

		Coroutine PreloadRData(List<RData> aAvailableRData);
		IVirtualScrollItemMetaData GetItemAt(int aIndex);
		void AddItem(IVirtualScrollEntry aModel);
		void AddItemAt(IVirtualScrollEntry aModel, int aIndex);
		void RemoveItem(IVirtualScrollEntry aModel);
		void RemoveItemAt(int aIndex);
		T GetListComponent<T>() where T : class, IVirtualScrollListComponent;
	}
}
