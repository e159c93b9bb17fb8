/*
 * Base for scroll list behaviours: Init keeps the shared config for subclasses, and OnDestroy
 * clears it.
 */
using UnityEngine;

namespace BelmeZa
{
	public class AbstractScrolllistBehaviour : UnityBehaviour
	{
		protected IVirtualScrollListConfig m_Config;

		/// <summary>
		/// Overrides call this first, since they read m_Config right after, as the clamp behaviour
		/// does.
		/// </summary>
		public virtual void Init(IVirtualScrollListConfig aConfig)
		{
			m_Config = aConfig;
		}

		protected override void OnDestroy()
		{
			m_Config = null;
			base.OnDestroy();
		}
	}
}
