/*
 * Keeps the census items of the type given at construction in a queue and loads their files
 * through a JSONLoader, with at most the set number in flight. Load builds a LoadingState that all
 * callbacks of the run share, and returns it as a cancel handle. LoadNext starts loads up to the
 * limit; each completion goes through OnItemLoaded, which reports the object and calls LoadNext
 * again. Read builds the object of the class the item names. It gives null when there is no data,
 * and also logs when the class or the conversion fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using com.garrarel.snowstorm.versioning.census;
using FullSerializer;

namespace com.garrarel.snowstorm.versioning.loaders
{
	/// <summary>
	/// Loads the files of the census items of one type, at most a given number at a time, each into an object
	/// of the class its item names.
	/// </summary>
	public class CensusItemLoader<T> where T : class
	{
		public interface ILoadingState
		{
			void Cancel();
		}
		
		private class LoadingState : ILoadingState
		{
			public Queue<CensusItem> mPending;
			public int mInProgress;
			public bool mIsCancelled;
			public JSONLoader mJSONLoader;
			public Action<ILoadingState> mOnComplete;
			public Action<CensusItem, T> mOnItemLoaded;
			
			public void Cancel()
			{
				mIsCancelled = true;
				// Loads already started still finish, but OnItemLoaded drops their results once
				// this flag is set.
				mPending.Clear();
			}
		}
		
		private readonly ushort mParallelism;
		private readonly string mCensusItemType;
		
		#region Constructors
		
		public CensusItemLoader(ushort aParallelism, string aCensusItemType)
		{
			// A parallelism of 0 becomes 1, so a run can always make progress.
			mParallelism = Math.Max((ushort)1, aParallelism);
			mCensusItemType = aCensusItemType;
		}
		
		#endregion
		
		#region Methods
		
		public ILoadingState Load(IEnumerable<CensusItem> aItems, JSONLoader aJSONLoader, Action<ILoadingState> aOnComplete, Action<CensusItem, T> aOnItemLoaded)
		{
			LoadingState state = new LoadingState();
			state.mPending = new Queue<CensusItem>(aItems.Where(i => i.CensusItemType == mCensusItemType));
			state.mJSONLoader = aJSONLoader;
			state.mOnComplete = aOnComplete;
			state.mOnItemLoaded = aOnItemLoaded;
			LoadNext(state);
			return state;
		}
		
		private void LoadNext(LoadingState aState)
		{
			// Fills the free slots. For example, with a parallelism of 2 and 5 items pending, 2
			// loads start, and each completion starts one more until the queue is empty.
			while (!aState.mIsCancelled && aState.mPending.Count > 0 && aState.mInProgress < mParallelism)
			{
				CensusItem item = aState.mPending.Dequeue();
				// Counted before LoadImpl, so that a callback which runs at once still finds the
				// count it decrements.
				aState.mInProgress++;
				LoadImpl(aState.mJSONLoader, item, loaded => OnItemLoaded(aState, item, loaded));
			}
			// With no matching items, this runs inside Load itself, so aOnComplete fires before
			// Load returns the state.
			if (!aState.mIsCancelled && aState.mPending.Count == 0 && aState.mInProgress == 0)
			{
				// Reusing the cancel flag means a later call can neither report completion again
				// nor start more loads.
				aState.mIsCancelled = true; // done: report once
				if (aState.mOnComplete != null)
				{
					aState.mOnComplete(aState);
				}
			}
		}
		
		private void OnItemLoaded(LoadingState aState, CensusItem aItem, T aLoaded)
		{
			// Decremented even when cancelled, so the count stays right for any code that reads
			// it.
			aState.mInProgress--;
			if (aState.mIsCancelled)
			{
				return;
			}
			if (aState.mOnItemLoaded != null)
			{
				aState.mOnItemLoaded(aItem, aLoaded);
			}
			LoadNext(aState);
		}
		
		/// <summary>
		/// Loads the file of one item; itemLoadComplete gets the object read, or null.
		/// </summary>
		protected virtual void LoadImpl(JSONLoader jsonLoader, CensusItem item, Action<T> itemLoadComplete)
		{
			// Missing or unreadable data passes through Read as null, so aOnItemLoaded is still
			// called for that item, with null.
			jsonLoader.Load(item.Path, data => itemLoadComplete(Read(item, data)));
		}
		
		private static T Read(CensusItem aItem, fsData aData)
		{
			if (aData == null)
			{
				return null;
			}
			// A name that is not assembly-qualified is only looked up in the calling assembly and
			// mscorlib.
			Type type = Type.GetType(aItem.CName);
			if (type == null || !typeof(T).IsAssignableFrom(type))
			{
				Debug.LogError("Census item " + aItem + " names no class of " + typeof(T).Name);
				return null;
			}
			object loaded = null;
			try
			{
				// AssertSuccess throws on a failed result, so the catch below handles conversion
				// failures too.
				new fsSerializer().TryDeserialize(aData, type, ref loaded).AssertSuccess();
			}
			catch (Exception e)
			{
				Debug.LogError("Census item " + aItem + " could not be read: " + e.Message);
				return null;
			}
			return (T)loaded;
		}
		
		#endregion
	}
}
