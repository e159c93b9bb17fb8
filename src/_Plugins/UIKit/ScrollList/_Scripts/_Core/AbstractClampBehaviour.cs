using UnityEngine;

namespace BelmeZa
{
	/// <summary>
	/// Abstract behaviour that restrict the possible item container movements
	/// </summary>
	public abstract class AbstractClampBehaviour : AbstractScrolllistBehaviour, IClampBehaviour
	{
		[Tooltip("If checked, the process will not be run on the X coordinate")]
		public bool m_LockX; //Flag used to disable clamp on x axis

		[Tooltip("If checked, the process will not be run on the Y coordinate")]
		public bool m_LockY;//Flag used to disable clamp on y axis

		protected IVirtualScrollListItemContainer m_ItemContainer;
		protected IScrollBehaviour m_ScrollBehaviour;
		protected IScrollListViewport m_Viewport;

		/// <summary>
		/// Initializes the ease behaviour.
		/// </summary>
		/// <param name="aConfig">Info.</param>
		public override void Init(IVirtualScrollListConfig aConfig)
		{
			// base.Init has to run first, because it sets m_Config and the next three lines read
			// from it.
			base.Init(aConfig);
			m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
			m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();
			m_Viewport = m_Config.ViewPort<IScrollListViewport>();
		}

		protected override void OnDestroy()
		{
			m_ItemContainer = null;
			m_ScrollBehaviour = null;
			m_Viewport = null;
			base.OnDestroy();
		}

		/// <summary>
		/// Clamp aValue
		/// </summary>
		/// <param name="aValue">value (Expected to be a local position)</param>
		/// <returns>the clamped vector3 value</returns>
		public virtual Vector3 Clamp(Vector3 aValue)
		{
			return Clamp_Internal(aValue);
		}

		/// <summary>
		/// internal method to clamp
		/// </summary>
		/// <param name="aValue">value</param>
		/// <returns>the clamped vector3 value</returns>
		protected virtual Vector3 Clamp_Internal(Vector3 aValue)
		{
			float tClampedValue;

			// Each axis is clamped on its own. A locked axis passes through unchanged.
			if (!m_LockY)
			{
				//If Item container height is smaller than the viewport, make sure we can go back and forth freely.
				if (m_Viewport.Height > m_ItemContainer.MaxHeight)
				{
					// Worked example: viewport Top 100 and Bottom -100, container MaxTop 50 and
					// MaxBottom -50. That gives vMinY 50 and vMaxY -50, so y ends up in [-50, 50].
					float vMinY = m_Viewport.Top - m_ItemContainer.MaxTop;
					float vMaxY = m_Viewport.Bottom - m_ItemContainer.MaxBottom;
					aValue.y = Mathf.Clamp(aValue.y, vMaxY, vMinY);
				}
				//Otherwise, bound it's movements to avoid showing the void
				else
				{
					// Worked example: viewport Top 100 and Bottom -100, container MaxTop 300 and
					// MaxBottom -300. The lower bound is -200 and the upper bound is 200. The
					// second check runs last, so it wins if the two bounds cross.
					tClampedValue = -(m_ItemContainer.MaxTop - m_Viewport.Top);
					if (aValue.y < tClampedValue)
						aValue.y = tClampedValue;

					tClampedValue = -(m_ItemContainer.MaxBottom - m_Viewport.Bottom);
					if (aValue.y > tClampedValue)
						aValue.y = tClampedValue;
				}
			}

			if (!m_LockX)
			{
				//If Item container width is smaller than the viewport, make sure we can go back and forth freely.
				if (m_Viewport.Width > m_ItemContainer.MaxWidth)
				{
					float tXMin = m_Viewport.Left - m_ItemContainer.MaxLeft;
					float tXMax = m_Viewport.Right - m_ItemContainer.MaxRight;
					aValue.x = Mathf.Clamp(aValue.x, tXMin, tXMax);
				}
				//Otherwise, bound it's movements to avoid showing the void
				else
				{
					// The first bound caps x from above and the second caps it from below. The
					// second check runs last, so it wins if they cross.
					tClampedValue = -(m_ItemContainer.MaxLeft - m_Viewport.Left);
					if (aValue.x > tClampedValue)
						aValue.x = tClampedValue;

					tClampedValue = -(m_ItemContainer.MaxRight - m_Viewport.Right);
					if (aValue.x < tClampedValue)
						aValue.x = tClampedValue;
				}
			}

			return aValue;
		}

		/// <summary>
		/// Clamps <paramref name="aValue"/> if clamping would change it
		/// </summary>
		/// <param name="aValue">value</param>
		/// <returns>true if the clamped value differs from <paramref name="aValue"/></returns>
		public virtual bool ClampIfRequired(ref Vector3 aValue)
		{
			// This goes through the virtual Clamp, so an override that returns its input unchanged
			// makes this return false. Differences within Unity's Vector3 equality tolerance count
			// as unchanged.
			Vector3 clampedValue = Clamp(aValue);
			bool tChanged = clampedValue != aValue;
			aValue = clampedValue;
			return tChanged;
		}
	}

	/// <summary>
	/// Default clamping behaviour. This behaviour just push the vector without clamping it.
	/// </summary>
	/// <seealso cref="BelmeZa.AbstractClampBehaviour" />
	public class DisabledClampingBehaviour : AbstractClampBehaviour
	{
		/// <summary>
		/// m_Config and the cached references stay null here. Clamp is overridden, so
		/// Clamp_Internal, which reads them, is never reached through Clamp.
		/// </summary>
		public override void Init(IVirtualScrollListConfig aConfig)
		{
			//Avoid base implementation as it relates directly to init.
		}

		public override Vector3 Clamp(Vector3 aValue)
		{
			return aValue;
		}
	}
}
