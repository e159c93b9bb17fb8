using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static BelmeZa.VirtualScrollListEnum;
using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Abstract controller for scrolllist.
	/// Ex: Grid/ List / Circle etc
	/// </summary>
	public abstract class AbstractVirtualScrollListController<T> : UnityBehaviour, IVirtualScrollListController where T : class, IVirtualScrollItemMetaData, new()
	{
		protected const string POOL_GAMEOBJECT_NAME = "Pool";
		protected IVirtualScrollListConfig m_Config;

		protected IPositioningBehaviour m_PositioningBehaviour;
		protected IVirtualScrollListItemContainer m_ItemContainer;
		/// <summary>
		/// Used meta data for each model of the Itemprovider
		/// Count == Size of the entire list
		/// </summary>
		protected List<T> m_ItemMetaDataList;
		/// <summary>
		/// Cache each width and height bound by RData
		/// </summary>
		protected Dictionary<RData, Vector2> m_EntrySizeByRData;
		/// <summary>
		/// Lists entries that are waiting for a RDATA to be loaded
		/// </summary>
		protected Dictionary<RData, List<T>> m_PendingRDataLoading;
		/// <summary>
		/// Pooled target
		/// </summary>
		protected Dictionary<RData, List<IVirtualScrollItem>> m_PooledItem;
		/// <summary>
		/// List MetaInfo being currently unpooled while waiting to it's RData to load. One Entry per MetaInfo
		/// </summary>
		protected Dictionary<IVirtualScrollItemMetaData, bool> m_UnpoolStack;
		/// <summary>
		/// Where pooled items goes when pooled
		/// </summary>
		protected GameObject m_PoolContainer;

		public event Action<IVirtualScrollItemMetaData> ItemAdded;
		public event Action<IVirtualScrollItemMetaData> ItemRemoved;
		public event Action<IVirtualScrollItemMetaData> ItemUnpooled;
		public event Action<IVirtualScrollItemMetaData> ItemPooled;
		// Triggered each time a new renderer is instanciated for the first time (Goes to the pool but not unpooled yet)
		public event Action<GameObject> RendererInstanciated;

		/// <summary>
		/// Gets the element at <paramref name="aIndex"/>
		/// </summary>
		/// <param name="aIndex">index</param>
		/// <returns></returns>
		public IVirtualScrollItemMetaData this[int aIndex]
		{
			get { return m_ItemMetaDataList[aIndex]; }
		}

		/// <summary>
		/// Gets the amount of entries in the list.
		/// </summary>
		public int Count
		{
			get { return m_ItemMetaDataList.Count; }
		}

		/// <summary>
		/// Gets the element at <paramref name="aIndex"/>
		/// </summary>
		/// <param name="aIndex">index</param>
		/// <returns></returns>
		public IVirtualScrollItemMetaData GetItemAt(int aIndex)
		{
			return m_ItemMetaDataList[aIndex];
		}

		/// <summary>
		/// Adds a new item at the end of the list
		/// </summary>
		/// <param name="aModel">model to bind</param>
		public void AddItem(IVirtualScrollEntry aModel)
		{
			AddItemAt(aModel, m_ItemMetaDataList.Count);
		}

		/// <summary>
		/// Adds a new item at <paramref name="aIndex"/>.
		/// Auto clamps if <paramref name="aIndex"/> is over Count range.
		/// </summary>
		/// <param name="aModel">model to bind</param>
		/// <param name="aIndex">Index</param>
		public void AddItemAt(IVirtualScrollEntry aModel, int aIndex)
		{
			//Clamp index between [0, m_ItemMetaDataList.Count]
			aIndex = Math.Max(0, Math.Min(aIndex, m_ItemMetaDataList.Count));

			// With a cached size for the RData, the entry starts sized. Otherwise it is queued and
			// gets UpdateSize once its RData finishes loading.
			T tNewScrollListEntry = new T();
			if (m_EntrySizeByRData.ContainsKey(aModel.RData))
				tNewScrollListEntry.Init(m_EntrySizeByRData[aModel.RData], aModel, aIndex);
			else
			{
				tNewScrollListEntry.Init(aModel, aIndex);
				LoadEntryRData(tNewScrollListEntry);
			}
			// StateChanged drives showing and pooling through MetaStateChanged. Subscribing before
			// the insert means listeners of ItemAdded see a wired entry.
			tNewScrollListEntry.StateChanged += MetaStateChanged;
			m_ItemMetaDataList.Insert(aIndex, tNewScrollListEntry);
			ItemAdded.SafeInvoke(tNewScrollListEntry);
		}

		/// <summary>
		/// Removes the specified item from the list.
		/// </summary>
		/// <param name="aModel">IVirtualScrollEntry to remove.</param>
		public void RemoveItem(IVirtualScrollEntry aModel)
		{
			// The list is walked backwards so RemoveAt never shifts entries not yet visited. Every
			// entry bound to aModel is removed, not only the first.
			for (int i = m_ItemMetaDataList.Count - 1; i >= 0; i--)
			{
				if (m_ItemMetaDataList[i].Entry != aModel)
					continue;

				T tScrollListInfo = m_ItemMetaDataList[i];
				m_ItemMetaDataList.RemoveAt(i);
				ItemRemoved.SafeInvoke(tScrollListInfo);
			}
		}

		/// <summary>
		/// Removes entry at the specified <paramref name="aIndex"/>.
		/// Does nothing if <paramref name="aIndex"/> &lt; 0 or &gt; list count.
		/// </summary>
		/// <param name="aIndex">index to remove</param>
		public void RemoveItemAt(int aIndex)
		{
			// This matches each entry's stored Index, not its list position. Every match is
			// removed, and nothing happens when none matches.
			for (int i = m_ItemMetaDataList.Count - 1; i >= 0; i--)
			{
				if (m_ItemMetaDataList[i].Index != aIndex)
					continue;

				T tScrollListInfo = m_ItemMetaDataList[i];
				m_ItemMetaDataList.RemoveAt(i);
				ItemRemoved.SafeInvoke(tScrollListInfo);
				tScrollListInfo.StateChanged -= MetaStateChanged;
			}
		}

		/// <summary>
		/// Preload all given RDATA
		/// </summary>
		public Coroutine PreloadRData(List<RData> aAvailableRData)
		{
			// The RData are loaded one after another, each waiting for the previous one to finish.
			return StartCoroutineAdvanced(LoadEntryRData(aAvailableRData));
		}

		/// <summary>
		/// Initializes the ease behaviour.
		/// </summary>
		/// <param name="aConfig">Info.</param>
		public void Init(IVirtualScrollListConfig aConfig)
		{
			// Init must run before any other member, since it creates every collection. The pool
			// object is inactive and sits under the mask, so pooled renderers are hidden.
			m_Config = aConfig;
			m_PositioningBehaviour = m_Config.GetBehaviour<IPositioningBehaviour>();
			m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
			m_ItemMetaDataList = new List<T>();
			m_EntrySizeByRData = new Dictionary<RData, Vector2>();
			m_PendingRDataLoading = new Dictionary<RData, List<T>>();
			m_PooledItem = new Dictionary<RData, List<IVirtualScrollItem>>();
			m_UnpoolStack = new Dictionary<IVirtualScrollItemMetaData, bool>();
			m_PoolContainer = new GameObject(POOL_GAMEOBJECT_NAME);
			m_PoolContainer.transform.SetParent(m_Config.MaskTransform);
			m_PoolContainer.SetActive(false);
		}

		#region LOAD RDATA

		/// <summary>
		/// Prepare reserved space for a specific RData.
		/// Add the given RData to a waiting list that will update when the item finish to load
		/// </summary>
		/// <param name="aItem">Meta</param>
		protected virtual void LoadEntryRData(T aItem)
		{
			//If already loading
			if (m_PendingRDataLoading.ContainsKey(aItem.Entry.RData))
				m_PendingRDataLoading[aItem.Entry.RData].Add(aItem);//Add to pending list
			else
			{
				//Init dictionary with one item;
				m_PendingRDataLoading[aItem.Entry.RData] = new List<T> { aItem };
				//Load
				StartCoroutineAdvanced(LoadEntryRData(aItem.Entry.RData));
			}
		}

		protected IEnumerator LoadEntryRData(List<RData> aRData)
		{
			foreach (RData tRData in aRData)
			{
				yield return StartCoroutineAdvanced(LoadEntryRData(tRData));
			}
		}

		/// <summary>
		/// The RData is disposed on every exit path once loading has been attempted, including both
		/// throws.
		/// </summary>
		protected IEnumerator LoadEntryRData(RData aRData)
		{
			yield return aRData.Load();
			if (!(aRData.target is GameObject))
			{
				aRData.Dispose();
				throw new NullReferenceException("VirtualScrollList::AddSizeReference -- Fail to load " + aRData + "\rTarget is null or not a GameObject.");
			}
			GameObject tRoot = (GameObject)aRData.target;

			IVirtualScrollItem tScrollListItem = tRoot.GetComponent(typeof(IVirtualScrollItem)) as IVirtualScrollItem;
			if (tScrollListItem == null)
			{
				aRData.Dispose();
				throw new MissingComponentException("VirtualScrollList::AddSizeReference -- Missing " + typeof(IVirtualScrollItem).Name + " on " + aRData + " root");
			}
			Vector2 tSize = tScrollListItem.Size;
			// The size is read from the loaded target, so it is cached before Dispose.
			m_EntrySizeByRData[aRData] = tSize;

			aRData.Dispose();

			//If any items are waiting to be updated, do it.
			if (!m_PendingRDataLoading.ContainsKey(aRData))
				yield break;

			for (int i = 0; i < m_PendingRDataLoading[aRData].Count; i++)
			{
				m_PendingRDataLoading[aRData][i].UpdateSize(tSize);
			}

			// After the key is removed, later entries with this RData find the cached size in
			// AddItemAt instead of queueing.
			m_PendingRDataLoading[aRData].Clear();
			m_PendingRDataLoading.Remove(aRData);
		}

		#endregion

		#region POOLING SYSTEM

		/// <summary>
		/// The Loading state does not touch renderers. Only Displayed and Hidden move items in and
		/// out of the pool.
		/// </summary>
		protected virtual void MetaStateChanged(IVirtualScrollItemMetaData aMetaData)
		{
			switch (aMetaData.State)
			{
				case EScrollItemInfoState.Displayed:
					ShowItem(aMetaData);
					break;
				case EScrollItemInfoState.Hidden:
					HideItem(aMetaData);
					break;
				case EScrollItemInfoState.Loading:
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// m_UnpoolStack holds a meta only while its RData loads. This stops a second overlapping
		/// Unpool from instantiating another renderer for the same meta.
		/// </summary>
		protected virtual IEnumerator Unpool(IVirtualScrollItemMetaData aMetaData)
		{
			//Pretty sure it shouldn't be possible.
			//It means that a GameObject has been unpooled twice to fulfill the meta
			//And then, since it's unpooled twice, metadata state will always be overwritted by the second unpooled item.
			if (m_UnpoolStack.ContainsKey(aMetaData))
				yield break;

			if (!m_PooledItem.ContainsKey(aMetaData.Entry.RData))
				m_PooledItem.Add(aMetaData.Entry.RData, new List<IVirtualScrollItem>());

			IVirtualScrollItem tTarget;
			// With an empty pool a new renderer is loaded and instantiated. Otherwise the first
			// pooled one is reused.
			if (m_PooledItem[aMetaData.Entry.RData].Count <= 0)
			{
				m_UnpoolStack.Add(aMetaData, true);
				yield return aMetaData.Entry.RData.Load();
				// The state can change during the load yield, so it is checked again before
				// instantiating.
				m_UnpoolStack.Remove(aMetaData);
				// If the item has become hidden while waiting for the RData to load, abord mission
				if (aMetaData.State != EScrollItemInfoState.Displayed)
				{
					HideItem(aMetaData);
					yield break;
				}

				//Instanciate new target
				GameObject tRoot = Instantiate(aMetaData.Entry.RData.target) as GameObject;

				if (tRoot == null)
				{
					aMetaData.Entry.RData.Dispose();
					HideItem(aMetaData);
					throw new NullReferenceException(string.Format("Failed to instanciate Scroll item[{0}] ", aMetaData.Entry.RData));
				}

				//Code execution passing this point = Need to create a new instance of the gameobject

				tTarget = tRoot.GetComponent(typeof(IVirtualScrollItem)) as IVirtualScrollItem;
				if (tTarget == null)
				{
					HideItem(aMetaData);
					throw new MissingComponentException(string.Format("Scroll item[{0}] doesn't have componenet extending {1} at it's root.",
																	  tRoot.name, typeof(IVirtualScrollItem).Name));
				}

				RendererInstanciated.SafeInvoke(tRoot);
				// The loaded source is released only after the clone exists and has been checked.
				aMetaData.Entry.RData.Dispose();
			}
			//Instead of instanciating new target, do so from the pool
			else
			{
				tTarget = m_PooledItem[aMetaData.Entry.RData][0];
				m_PooledItem[aMetaData.Entry.RData].RemoveAt(0);
			}

			//If last check failed, state changed while item was initializing
			if (aMetaData.State == EScrollItemInfoState.Hidden)
			{
				HideItem(aMetaData);
				yield break;
			}

			// Listeners of ItemUnpooled run before the target is attached.
			ItemUnpooled.SafeInvoke(aMetaData);
			aMetaData.SetTarget(tTarget);
		}

		protected virtual void ShowItem(IVirtualScrollItemMetaData aMetaData)
		{
			m_ItemContainer.AddChild(aMetaData);
			// Unity runs a coroutine synchronously up to its first yield, so a pooled renderer is
			// attached before ShowItem returns.
			StartCoroutine(Unpool(aMetaData));
		}

		protected virtual void HideItem(IVirtualScrollItemMetaData aMetaData)
		{
			// Unpool also calls this for aborted loads when no target exists yet. PoolObject
			// handles a null Target.
			m_ItemContainer.RemoveChild(aMetaData);
			PoolObject(aMetaData);
		}

		protected virtual void PoolObject(IVirtualScrollItemMetaData aMetaData)
		{
			if (!m_PooledItem.ContainsKey(aMetaData.Entry.RData))
				m_PooledItem.Add(aMetaData.Entry.RData, new List<IVirtualScrollItem>());

			// Without a target nothing goes into the pool, but ItemPooled still fires and the
			// target is cleared.
			if (aMetaData.Target.IsNotNull())
			{
				aMetaData.Target.Pool();
				m_PooledItem[aMetaData.Entry.RData].Add(aMetaData.Target);
				aMetaData.Target.SetParent(m_PoolContainer.transform);
			}

			ItemPooled.SafeInvoke(aMetaData);
			//Dereference item
			aMetaData.SetTarget(null);
		}

		#endregion POOLING SYSTEM
	}
}
