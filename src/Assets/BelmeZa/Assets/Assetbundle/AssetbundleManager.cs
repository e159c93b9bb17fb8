/*
 * Holds an in-flight WWW bundle download with a request count that starts at 1. CloseBundle
 * unloads a successfully loaded bundle while keeping the objects already loaded from it, then
 * disposes the request.
 */
using System.Security.Cryptography;
using ObreVik;
using UnityEngine;

namespace BelmeZa
{
	// In process while loading the file
	internal class OpenedBundle
	{
		public WWW m_Bundle;
		public int m_Request;

		public OpenedBundle(WWW aBundle)
		{
			m_Bundle = aBundle;
			m_Request = 1;
		}

		public void CloseBundle()
		{
			if(m_Bundle != null)
			{
				if(m_Bundle.isDone && string.IsNullOrEmpty(m_Bundle.error) && m_Bundle.assetBundle != null)
				{
					m_Bundle.assetBundle.Unload(false);
				}
				m_Bundle.Dispose();
			}
		}
	}
}
