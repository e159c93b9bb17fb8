/*
 * Base for components that take scroll input from Unity's event system and pass it on to
 * listeners. Subclasses implement OnScroll and call DispatchScrollEvent, which drops input until
 * Init has set Enabled.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
	public abstract class AbstractMouseWheelController : UnityBehaviour, IMouseWheelController, IScrollHandler
	{
		public event Action<Vector2>	Scroll;
		public event Action				PostScroll;

		protected IVirtualScrollListConfig	m_Config;

		#region API 

		public bool IsScrolling { get; protected set; }

		public bool Enabled { get; set; }

		public virtual void Init(IVirtualScrollListConfig aConfig)
		{
			m_Config = aConfig;
			Enabled = true;
		}

		public abstract void OnScroll(PointerEventData aEventData);

		protected override void OnDestroy()
		{
			PostScroll = null;
			Scroll = null;

			m_Config = null;

			base.OnDestroy();
		}

		protected virtual void DispatchScrollEvent(Vector2 aDelta)
		{
			if (!Enabled)
				return;

			// IsScrolling is true only while the Scroll handlers run, so they can tell a
			// wheel-driven change from any other. PostScroll fires after the flag is reset.
			IsScrolling = true;
			Scroll.SafeInvoke(aDelta);
			IsScrolling = false;
			PostScroll.SafeInvoke();
		}

		#endregion API
	}
}
