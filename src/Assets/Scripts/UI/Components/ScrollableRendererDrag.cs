using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List item renderer for a DragAndDropScrollList. It can be dragged, and its UIToggle shows and
/// edits whether its DataModel is in the list's selection.
/// </summary>
public class ScrollableRendererDrag : ScrollableRenderer 
{
	public enum State
	{
		Normal,
		Highlight,
		Drag,
		Preview
	}

	public DragAndDropItem m_DragAndDropItem;
	public UIToggle m_UiToggle;

	[HideInInspector]
	public DragAndDropScrollList m_ScrollList;

	protected State mStateItem;

	protected DragAndDropItem[] m_DragAndDropItems;

	#region PROPERTIES
	/// <summary>
	/// Gets the items.
	/// </summary>
	/// <value>The items.</value>
	public DragAndDropItem[] DragAndDropItems
	{
		get{ 
			// Filled once on first access. Children added later are not seen here until
			// DragAndDropItemsRefresh runs the lookup again.
			if(m_DragAndDropItems == null)
				m_DragAndDropItems = GetComponentsInChildren<DragAndDropItem>();
			return m_DragAndDropItems;
		}
	}

	/// <summary>
	/// Gets the items refresh.
	/// </summary>
	/// <value>The items refresh.</value>
	public DragAndDropItem[] DragAndDropItemsRefresh
	{
		get
		{ 
			m_DragAndDropItems = GetComponentsInChildren<DragAndDropItem>();
			return m_DragAndDropItems;
		}
	}
	#endregion

	#region MONOBEHAVIOUR METHODS
	/// <summary>
	/// Raises the pool event.
	/// </summary>
	public override void OnPool ()
	{
		base.OnPool ();

		// Pairs with the Add in OnUnPool, so a pooled instance never reacts to toggle changes and
		// the handler is never registered twice.
		EventDelegate.Remove (m_UiToggle.onChange, OnSelectionChanged);
	}

	/// <summary>
	/// Raises the un pool event.
	/// </summary>
	/// <param name="aDataModel">A new data.</param>
	public override void OnUnPool (object aDataModel)
	{
		base.OnUnPool (aDataModel);

		bool isSelected = IsSelected (aDataModel);

		if (m_ScrollList != null)
		{
			// The toggle is set before the handler is attached, so restoring the selection state
			// on unpool does not go through OnSelectionChanged.
			m_UiToggle.value = isSelected;
			EventDelegate.Add (m_UiToggle.onChange, OnSelectionChanged);
		}

		// An already-selected item reused while a drag is in progress starts highlighted.
		if (m_ScrollList != null && m_ScrollList.IsDragging && isSelected)
		{
			Refresh (State.Highlight);
		}

		if (m_ScrollList != null)
			m_DragAndDropItem.enabled = m_ScrollList.IsDragEnabled;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
    protected override void Awake()
	{
        base.Awake();

		m_DragAndDropItem.DragStarted += DragStarted;
		m_DragAndDropItem.DragMoved += DragMoved;
		m_DragAndDropItem.DragStopped += DragStopped;
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	protected override void OnDestroy ()
	{
		m_DragAndDropItem.DragStarted -= DragStarted;
		m_DragAndDropItem.DragMoved -= DragMoved;
		m_DragAndDropItem.DragStopped -= DragStopped;
		base.OnDestroy ();
	}
	#endregion
	#region STATE METHODS
	public virtual void Refresh(State aStateItem)
	{
		mStateItem = aStateItem;
	}
	#endregion
	#region DRAG ENABLE MANAGEMENT
	/// <summary>
	/// Enables the drag.
	/// </summary>
	public void EnableDrag()
	{
		m_DragAndDropItem.enabled = true;
	}

	/// <summary>
	/// Disables the drag.
	/// </summary>
	public void DisableDrag()
	{
		m_DragAndDropItem.enabled = false;
	}
	#endregion
	#region DRAG AND DROP METHODS
	/// <summary>
	/// Raises the drag started event.
	/// </summary>
	protected virtual void DragStarted()
	{
		// If the dragged item was not selected yet, the item it was cloned from is selected first,
		// so the drag always carries a selected entry.
		if(!m_ScrollList.SelectedItemList.Contains(DataModel))
		{
			m_DragAndDropItem.ClonedFrom.GetComponent<ScrollableRendererDrag>().Select();
		}

		Refresh(State.Drag);
		m_ScrollList.ItemDragged(this);
	}

	/// <summary>
	/// Raises the drag moved event.
	/// </summary>
	protected virtual void DragMoved(Vector3 aDelta)
	{
		m_ScrollList.ItemMoved(this, aDelta);
	}

	/// <summary>
	/// Raises the drag stopped event.
	/// </summary>
	protected virtual void DragStopped()
	{
		m_ScrollList.ItemDropped(this);
	}
	#endregion
	#region SELECTION METHODS
	/// <summary>
	/// Raises the selection event.
	/// </summary>
	protected virtual void OnSelectionChanged()
	{		
		// Only the original item, never its drag clone, changes the list's selection, and nothing
		// happens while no list is attached.
		if(!m_DragAndDropItem.IsClone && m_ScrollList != null)
		{
			if(m_UiToggle.value && !m_ScrollList.SelectedItemList.Contains(DataModel))
			{
				if(!m_ScrollList.IsDragging)
				{
					m_ScrollList.SelectEntry(DataModel);
				}
				else
				{
					// New selections are refused while dragging, so the toggle is switched back
					// off.
					m_UiToggle.value = false;
				}
			}

			if (!m_UiToggle.value)
			{
				if (m_ScrollList.CanRemoveItemFromSelection (DataModel))
				{
					m_ScrollList.RemoveItemFromSelection (DataModel);
				}
				else if (m_ScrollList.SelectedItemList.Contains (DataModel))
				{
					// The list refused the removal, so the toggle is turned back on.
					// UIToggle.current points at this toggle during the assignment and is cleared
					// right after.
					UIToggle.current = m_UiToggle;
					m_UiToggle.value = true;
					UIToggle.current = null;
				}
			}
		}
	}

	public void Select ()
	{
		m_UiToggle.value = true;
	}

	public void Unselect ()
	{
		m_UiToggle.value = false;
	}

	/// <summary>
	/// With no list attached, nothing counts as selected.
	/// </summary>
	public bool IsSelected (object aDataModel)
	{
		if (m_ScrollList != null)
		{
			return m_ScrollList.SelectedItemList.Contains (aDataModel);
		}
		else
		{
			return false;
		}
	}
	#endregion
}
