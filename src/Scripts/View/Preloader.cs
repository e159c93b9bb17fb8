/*
 * Lists a screen's assets and runs a preload step that, in this base form, calls back at once.
 * Unload drops the callback and removes each asset recorded in mLoadedRDataList from the generic
 * pool.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using BelmeZa;

using UnityEngine;

using Coroutine = UnityEngine.Coroutine;

public class Preloader : MonoBehaviour
{
	public List<RData> m_RDataToLoad;

	protected List<RData> mLoadedRDataList = new List<RData>();

	protected Action mPreloadCallback;

	public virtual List<RData> GetRDataToLoad()
	{
		return m_RDataToLoad.Clone();
	}

	public virtual Coroutine Preload(Action aPreloadCallback)
	{
		mPreloadCallback = aPreloadCallback;
		mLoadedRDataList.Clear();

		return MonoBehaviourExt.StartCoroutineAdvanced(this, PreloadCoroutine());
	}

	protected virtual IEnumerator PreloadCoroutine()
	{
		// The popup and slide-in managers wait until this callback runs, so any override that
		// loads more must still call it when done.
		mPreloadCallback();
		yield break;
	}

	public virtual Coroutine Unload()
	{
		mPreloadCallback = null;
		UnloadStoredRData();

		return MonoBehaviourExt.StartCoroutineAdvanced(this, UnloadCoroutine()); ;
	}

	protected virtual IEnumerator UnloadCoroutine()
	{
		yield break;
	}

	protected virtual void UnloadStoredRData()
	{
		for (int i = 0, iMax = mLoadedRDataList.Count; i < iMax; i++)
		{
			SlingoPoolManager.Instance.GenericPool.RemovePool(mLoadedRDataList[i]);
		}
		mLoadedRDataList.Clear();
	}
}
