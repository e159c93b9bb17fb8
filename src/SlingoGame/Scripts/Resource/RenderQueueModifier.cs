/*
 * Keeps the renderers under this object drawn just in front of or behind an NGUI widget. Each
 * FixedUpdate it sets their material render queue relative to the widget's draw call. A static
 * helper sets the sorting layer on sprite renderers.
 */
using UnityEngine;

public class RenderQueueModifier : MonoBehaviour
{
	public UIWidget m_relativeWidget;

	public RenderQueueModifierID m_renderModifierType;

	private Renderer[] _renderers;

	private int _lastQueue;

	public void Init(UIWidget widgetToSortRelativeTo, RenderQueueModifierID renderModifier)
	{
		this.m_relativeWidget = widgetToSortRelativeTo;
		this.m_renderModifierType = renderModifier;
	}

	private void Start()
	{
		// Collected once, so renderers added as children later are not updated.
		this._renderers = base.GetComponentsInChildren<Renderer>();
	}

	private void FixedUpdate()
	{
		if (this.m_relativeWidget == null || this.m_relativeWidget.drawCall == null)
		{
			return;
		}
		int renderQueue = this.m_relativeWidget.drawCall.renderQueue;
		// FRONT adds one to the draw call's queue and any other type subtracts one, so a queue of
		// 3000 becomes 3001 or 2999; materials are only rewritten when this result changes.
		renderQueue += ((this.m_renderModifierType == RenderQueueModifierID.FRONT) ? 1 : -1);
		if (this._lastQueue != renderQueue)
		{
			this._lastQueue = renderQueue;
			Renderer[] renderers = this._renderers;
			for (int i = 0; i < renderers.Length; i++)
			{
				Renderer renderer = renderers[i];
				renderer.material.renderQueue = this._lastQueue;
			}
		}
	}

	public static void SetSortingLayerOnAll(GameObject root, string sortingLayerName)
	{
		SpriteRenderer[] componentsInChildren = root.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			SpriteRenderer spriteRenderer = componentsInChildren[i];
			spriteRenderer.sortingLayerName = sortingLayerName;
		}
	}
}
