/*
 * Registers each requested resource with the generic pool at one instance apiece, then loads the
 * pool and reports completion through the preload callback once loading finishes; unloading does
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BelmeZa;

public class CreditsSlideInPreLoader : Preloader
{
    public CreditsSlideInPreLoader() : base()
    {
    }
    
	protected override IEnumerator PreloadCoroutine()
    {
        for (int i = 0; i < m_RDataToLoad.Count; i++)
        {
            System.Object asset = m_RDataToLoad[ i ];

            // Every entry must be an RData, since the cast throws otherwise.
            SlingoPoolManager.Instance.GenericPool.AddPool( (RData)asset, 1, EPoolType.DefaultPool.PoolOption );
            mLoadedRDataList.Add(m_RDataToLoad[ i ]);
        }
        
        SlingoPoolManager.Instance.GenericPool.Load(OnPoolLoaded);
        yield break;
    }
	
	private void OnPoolLoaded( PoolGroup aPoolGroup )
	{
        if( mPreloadCallback != null )
        {
            mPreloadCallback();
        }
	}
	
	protected override IEnumerator UnloadCoroutine()
    {
        yield break;
    }
}
