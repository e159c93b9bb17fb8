/*
 * Sends each resource or level request for an RData either to an asset bundle or to Unity's
 * Resources and scene loading. The choice depends on whether the owning ResourcesLoader maps that
 * RData to a bundle key in _resourcesInfos, so an unmapped RData falls back to Resources.Load or
 * LoadLevelAsync.
 */
using System.Collections;

using ObreVik;
using UnityEngine;

namespace BelmeZa
{
	public partial class ResourcesLoader
	{
		internal class InternalLoader : MonoBehaviour, IDataLoader
		{
			private ResourcesLoader	m_ResourcesLoader;

			public void	Init(ResourcesLoader aLoader)
			{
				m_ResourcesLoader = aLoader;
			}

			public MonoBehaviour GetInstance()
			{
				return this;
			}
			
			public IEnumerator LoadResources(RData aData)
			{
				if(m_ResourcesLoader._resourcesInfos.ContainsKey(aData))
				{
					// The bundle coroutine runs on this component, and waiting on
					// routine.coroutine first means Value holds the loaded asset before it is
					// yielded as the final result.
					Coroutine<Object> routine = this.StartCoroutine<Object>(m_ResourcesLoader.LoadDataFromBundle(aData));
					yield return routine.coroutine;
					
					yield return routine.Value;
				}
				else
				{
					yield return Resources.Load(aData.ResourcesName, aData.type);
				}
			}
			
			public IEnumerator LoadLevel(RData aData)
			{
				if (m_ResourcesLoader._resourcesInfos.ContainsKey(aData))
				{
					yield return this.StartCoroutineAdvanced(m_ResourcesLoader.LoadStreamedLevel(aData));
				}
				else
				{
					yield return Application.LoadLevelAsync(aData.name);
				}
			}
			
			public Object GetResources(RData aData)
			{
				if(m_ResourcesLoader._resourcesInfos.ContainsKey(aData))
				{
					return m_ResourcesLoader.GetDataFromBundle(aData);
				}
				
				return Resources.Load(aData.ResourcesName, aData.type);
			}
			
			/// <summary>
			/// Unmapped data counts as available because it comes from Resources; mapped data is
			/// available only while its bundle entry is marked Valid.
			/// </summary>
			public bool IsAvailable(RData aData, out string aErrorMessage)
			{
				bool isInCache = m_ResourcesLoader._resourcesInfos.ContainsKey(aData);
				
				if(!isInCache)
				{
					aErrorMessage = null;
					return true;
				}
				
				bool isAvailable = m_ResourcesLoader._bundlesInfo[m_ResourcesLoader._resourcesInfos[aData]].Valid;
				
				if(isAvailable)
				{
					aErrorMessage = null;
					return true;
				}
				else
				{
					aErrorMessage = string.Format("The Data {0} is not yet available, did you check for updates and download the Assetbundle {1} ?", aData, m_ResourcesLoader._resourcesInfos[aData]);
				}
				
				return false;
			}
		}
	}
}
