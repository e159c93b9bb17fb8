/*
 * Keeps items in a dictionary under a primary key computed by the selector given at construction.
 * Each item is also filed in any number of secondary keys, each of which groups the items by
 * another computed value. Upsert is the only way in: it replaces the item with the same primary
 * key and moves it between groups, so the secondary lookups follow the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace allalor.common.caching
{
	/// <summary>
	/// Items kept by a key read from each item, with secondary keys that group the items by another value.
	/// </summary>
	public class Cache<TItem, TKey>
	{
		private readonly Func<TItem, TKey> mKeySelector;
		private readonly Dictionary<TKey, TItem> mItems = new Dictionary<TKey, TItem>();
		private readonly List<ISecondaryKey> mSecondaryKeys = new List<ISecondaryKey>();

		/// <summary>
		/// Untyped view of SecondaryKey, so that one list can hold keys whose grouping values have
		/// different types.
		/// </summary>
		private interface ISecondaryKey
		{
			void Add(TItem aItem);
			void Remove(TItem aItem);
			void Clear();
		}

		/// <summary>
		/// The items grouped by another value read from each item.
		/// </summary>
		public class SecondaryKey<TSecondaryKey> : ISecondaryKey
		{
			private readonly Func<TItem, TSecondaryKey> mSelector;
			private readonly Dictionary<TSecondaryKey, List<TItem>> mGroups = new Dictionary<TSecondaryKey, List<TItem>>();

			internal SecondaryKey(Func<TItem, TSecondaryKey> aSelector)
			{
				mSelector = aSelector;
			}

			public IEnumerable<TItem> this[TSecondaryKey aKey]
			{
				get
				{
					List<TItem> group;
					// Returns a copy, so callers cannot change the group; a value with no group
					// gives an empty list instead of throwing.
					return mGroups.TryGetValue(aKey, out group) ? group.ToList() : new List<TItem>();
				}
			}

			void ISecondaryKey.Add(TItem aItem)
			{
				TSecondaryKey key = mSelector(aItem);
				List<TItem> group;
				if (!mGroups.TryGetValue(key, out group))
				{
					group = new List<TItem>();
					mGroups.Add(key, group);
				}
				group.Add(aItem);
			}

			void ISecondaryKey.Remove(TItem aItem)
			{
				List<TItem> group;
				// Finds the group by running the selector on the item now, so the item is only
				// removed if the selector still gives the value it gave on Add; a group left empty
				// stays in the dictionary.
				if (mGroups.TryGetValue(mSelector(aItem), out group))
				{
					group.Remove(aItem);
				}
			}

			void ISecondaryKey.Clear()
			{
				mGroups.Clear();
			}
		}

		public Cache(Func<TItem, TKey> aKeySelector)
		{
			mKeySelector = aKeySelector;
		}

		public int Count
		{
			get { return mItems.Count; }
		}

		public TItem this[TKey aKey]
		{
			get
			{
				TItem item;
				// A missing key gives default(TItem), null for reference types, instead of
				// throwing.
				return mItems.TryGetValue(aKey, out item) ? item : default(TItem);
			}
		}

		public SecondaryKey<TSecondaryKey> AddSecondaryKey<TSecondaryKey>(Func<TItem, TSecondaryKey> aSelector)
		{
			SecondaryKey<TSecondaryKey> key = new SecondaryKey<TSecondaryKey>(aSelector);
			// The items already kept are filed at once, so a key added late is as complete as one
			// added first.
			foreach (TItem item in mItems.Values)
			{
				((ISecondaryKey)key).Add(item);
			}
			mSecondaryKeys.Add(key);
			return key;
		}

		/// <summary>
		/// Adds the items, replacing those already kept under the same key.
		/// </summary>
		public void Upsert(IEnumerable<TItem> aItems)
		{
			foreach (TItem item in aItems)
			{
				TKey key = mKeySelector(item);
				TItem old;
				// The old item leaves every group before the new one joins. For example, if key 5
				// moves from group "a" to group "b", the old item leaves "a" and the new item
				// joins "b", so no group keeps a stale copy.
				if (mItems.TryGetValue(key, out old))
				{
					mSecondaryKeys.ForEach(k => k.Remove(old));
				}
				mItems[key] = item;
				mSecondaryKeys.ForEach(k => k.Add(item));
			}
		}

		/// <summary>
		/// Registered secondary keys are kept and only emptied, so they refill on the next Upsert.
		/// </summary>
		public void Clear()
		{
			mItems.Clear();
			mSecondaryKeys.ForEach(k => k.Clear());
		}
	}
}
