/*
 * Deprecated abstract base that declares the full surface of a virtual scroll list controller.
 * That surface covers events for items added, removed, pooled and unpooled and for renderer
 * instantiation, indexed access and a count, adding and removing by model or index, and
 * configuration and preloading. Every member is abstract or a bare event, so a subclass supplies
 * all of the behaviour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Any reference to this type produces a warning that carries this message and names the
	/// replacement controller and positioning script.
	/// </summary>
	[Obsolete("Use DefaultVirtualScrollListController instead with a DefaultPositioningBehaviour script too")]
	public abstract class AbstractVirtualScrollList<T> : UnityBehaviour, IVirtualScrollListController
		where T : class, IVirtualScrollItemMetaData, new()
	{
		#region API

		// From IVirtualScrollListController
		public event Action<IVirtualScrollItemMetaData>			ItemAdded;
		public event Action<IVirtualScrollItemMetaData>			ItemRemoved;

		public event Action<IVirtualScrollItemMetaData>			ItemUnpooled;
		public event Action<IVirtualScrollItemMetaData>			ItemPooled;

		public event Action<GameObject>							RendererInstanciated;

		public abstract IVirtualScrollItemMetaData this[int aIndex] { get; }

		public abstract int Count { get; }

		public abstract IVirtualScrollItemMetaData GetItemAt(int aIndex);

		public abstract void AddItem(IVirtualScrollEntry aModel);

		public abstract void AddItemAt(IVirtualScrollEntry aModel, int aIndex);

		public abstract void RemoveItem(IVirtualScrollEntry aModel);

		public abstract void RemoveItemAt(int aIndex);

		// From IVirtualScrollListComponent
		public abstract void Init(IVirtualScrollListConfig aConfig);

		public abstract Coroutine PreloadRData(List<RData> aAvailableRData);

		#endregion API
	}
}
