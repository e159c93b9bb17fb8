// Stand-in for NGUI's UIDrawCall: the batch a panel draws widgets with; here it carries the render queue.
using UnityEngine;

public class UIDrawCall
{
	internal UIPanel m_Panel;
	internal int m_Depth;

	// The queue this batch draws in: the panel's first queue plus its rank among the panel's depths.
	public int renderQueue { get { return m_Panel.RenderQueueFor(m_Depth); } }
}
