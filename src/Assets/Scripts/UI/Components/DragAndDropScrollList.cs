/*
 * Adds drag-and-drop reordering and selection to a UIScrollList. Each pooled
 * ScrollableRendererDrag gets a back-reference to the list and forwards drag start, move and stop
 * to ItemDragged, ItemMoved and ItemDropped. While a drag runs, ItemMoved sets an auto-scroll
 * velocity in mCameraTranslation, which LateUpdate applies through ScrollCamera. ItemMoved also
 * keeps a placeholder preview entry beside the child nearest the pointer. On drop, the selected
 * entries move to the preview slot and the placeholder is removed. Selection lives in
 * mSelectedItemList and is kept in step with the renderers' toggles, raising SelectionChanged as
 * it changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BelmeZa;


[Serializable]
[Obsolete("Use UI unity scrollList write in Igloo instead of DragAndDropScrollList script")]
public class DragAndDropScrollList : UIScrollList
{
	#region BACKUP GESTION multi selection
	#region BACKUP VARIABLE
	/// <summary>
	/// Lower bound for single-item preview slots: UpdateDropPreview needs the closest index above
	/// this value minus 2, and the preview goes one past that. So with 2, slots 0 and 1 never
	/// receive a preview.
	/// </summary>
	public int m_QtyIndexFreezeStart;
	public bool m_Multiselection;
	/// <summary>
	/// Minimum selection size: CanRemoveItemFromSelection refuses while the count is at or below
	/// it. AutoSelectOnInit pre-selects this many entries.
	/// </summary>
	public int m_QtyKeepSelection;

	public System.Action<List<object>> SelectionChanged;
	public System.Action<bool> MultiselectChanged;

	protected bool mIsDraggingItem;
	protected bool mIsDraggingMultipleItems;

	/// <summary>
	/// Set in ItemDragged and cleared at the end of ItemDropped. IsDraggedItemInRange and
	/// IsDraggedItemViewPort read its position, so they run only during a drag.
	/// </summary>
	protected ScrollableRendererDrag mDraggedItem;

	private BelmeZa.LogWrapper mLog = BelmeZa.Debug.GetLogger (typeof (DragAndDropScrollList));
	protected bool mMultiselectEnabled;

	/// <summary>
	/// Raised for the duration of InsertDropPreview so that UpdateDropPreview returns immediately
	/// if it is reached while the insert is still in progress.
	/// </summary>
	private bool m_IsInInsert;

	public bool m_ScrollOnlyWhenNearList = true;
	
	/// <summary>
	/// Fraction of the viewport length, measured from the nearer edge, inside which auto-scroll
	/// starts.
	/// </summary>
	public float m_ScrollDistanceThreshold = .25f;
	
	/// <summary>
	/// Top per-frame camera offset: ScrollCamera adds up to this much to the camera's local
	/// position each LateUpdate.
	/// </summary>
	public float m_MaxScrollSpeed = 20;
	
	/// <summary>
	/// Multiple of the viewport's cross-axis size that the dragged item may sit from the centre
	/// line and still scroll or drop.
	/// </summary>
	public float m_DropDistanceThreshold = 1.5f;
	
	/// <summary>
	/// Same kind of cross-axis multiple, used to decide whether the drop preview is shown.
	/// </summary>
	public float m_DisplayPreviewThreshold = 1;
	
	protected Vector3 mCameraTranslation = Vector3.zero;
	
	/// <summary>
	/// Its count doubles as the "preview exists" test in UpdateDropPreview and RemoveDropPreview.
	/// </summary>
	protected readonly List<DataModelScroll> mDropPreviewItemList = new List<DataModelScroll>();

	protected bool mIsDragEnabled = true;

	protected int mDraggedItemIndex = -1;

	/// <summary>
	/// Last result of FindClosestItemIndex. Reset to -1 when the preview is removed so the next
	/// move rebuilds it.
	/// </summary>
	protected int mClosestItemIndex = -1;

	/// <summary>
	/// Children index of the placeholder entry, or -1 when there is none.
	/// </summary>
	protected int currentPreviewIndex = -1;

	protected readonly List<object> mSelectedItemList = new List<object>();
	#endregion

	public bool IsMultiselectEnabled
	{
		get
		{
			return mMultiselectEnabled;
		}
		set
		{
			mMultiselectEnabled = value;
			// Going through UpdateMultiSelectionState trims the selection to one item when
			// multi-select is turned off, and raises MultiselectChanged.
			UpdateMultiSelectionState(mMultiselectEnabled);
		}
	}

	public bool IsDragEnabled
	{
		get
		{
			return mIsDragEnabled;
		}
	}

	public bool IsDragging
	{
		get
		{
			return mIsDraggingItem;
		}
	}
	
	public List<object> SelectedItemList
	{
		get
		{
			return mSelectedItemList;
		}
	}

	#region MULTI SELECTION METHODS
	[Obsolete("Use UI unity scrollList write in Igloo instead of DragAndDropScrollList script")]
	protected override void Start ()
	{
		base.Start ();
		// Applies the inspector flag through the property so the trimming and the event also
		// happen at start-up.
		IsMultiselectEnabled = m_Multiselection;
	}

	/// <summary>
	/// Losing focus mid-drag ends it as if released. RemoveDropPreview sets currentPreviewIndex to
	/// -1 first, so ItemDropped then skips the move and only resets drag state.
	/// </summary>
	void OnApplicationFocus (bool focusStatus)
	{
		if (!focusStatus) {
			RemoveDropPreview (currentPreviewIndex);

			if (mDraggedItem != null) {
				ItemDropped (mDraggedItem);
			}
		}
	}
    ///First version : scroll camera while insert on list
	protected void ScrollCamera()
	{
		// Zero means no auto-scroll is requested. ItemMoved and ItemDropped reset it.
		if(mCameraTranslation != Vector3.zero)
		{
			Vector2 camConstraint = CamBorderConstraint();
			Vector3 translation = m_CamTrans.localPosition + mCameraTranslation;
			Vector3 newPos = Vector3.zero;

			// Only the scroll axis moves, clamped by CamBorderConstraint. The vertical branch
			// passes the constraint's components in the opposite order.
			if(m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
				newPos = new Vector3(Mathf.Clamp(translation.x, camConstraint.x, camConstraint.y), m_CamTrans.localPosition.y, m_CamTrans.localPosition.z);
			else
				newPos = new Vector3(m_CamTrans.localPosition.x, Mathf.Clamp(translation.y, camConstraint.y, camConstraint.x), m_CamTrans.localPosition.z);

			m_CamTrans.localPosition = newPos;
		}
	}
    ///First version : scroll camera is calculate by distance on viewport
	protected void UpdateScroll(ScrollableRendererDrag aMovedItem, Vector3 aDelta)
	{
		Transform viewportTrans = null;

		float posItem = 0;
		float viewportSize = 0;
		float distanceToNearestViewport = 0;
		float normalizedSpeed = 0;
		float viewportCenterPos = 0;
		float threshold = 0;

		int signViewport = 0;

		// When every renderer fits and auto-freeze is on, no scrolling is computed.
		if (AllRenderCanBeDisplay () && m_AutoFreezeDrag)
						return;

		if(m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
		{
			viewportSize = m_Viewport.bottomRight.position.x - m_Viewport.topLeft.position.x;
			viewportCenterPos = m_Viewport.topLeft.position.x + viewportSize / 2;
			threshold = viewportSize * m_ScrollDistanceThreshold;
			
			posItem = aMovedItem.transform.position.x;
			
			// The half of the viewport the item is in picks the edge to scroll toward and the
			// sign. Example: viewport x from 0 to 10, threshold 0.25 gives a 2.5 zone. An item at
			// 9 is 1 from the right edge, so the speed is 1 - 0.4 = 0.6, giving +12 with the
			// default maximum of 20.
			if(posItem >= viewportCenterPos)
			{
				viewportTrans = m_Viewport.bottomRight;
				signViewport = 1;
				distanceToNearestViewport = viewportTrans.position.x - posItem;
			}
			else if(posItem < viewportCenterPos)
			{
				viewportTrans = m_Viewport.topLeft;
				signViewport = -1;
				distanceToNearestViewport = posItem - viewportTrans.position.x;
			}
			
			// An item past the edge counts as distance 0, which gives full speed.
			if(distanceToNearestViewport < 0)
				distanceToNearestViewport = 0;
			
			normalizedSpeed = 1 - Mathf.Clamp01(distanceToNearestViewport / threshold);
			
			if(normalizedSpeed > 0)
				mCameraTranslation = new Vector3(signViewport * (normalizedSpeed * m_MaxScrollSpeed), 0);
			else
				mCameraTranslation = Vector3.zero;
		}
		else
		{
			viewportSize = m_Viewport.topLeft.position.y - m_Viewport.bottomRight.position.y;
			viewportCenterPos = m_Viewport.topLeft.position.y - viewportSize / 2;
			threshold = viewportSize * m_ScrollDistanceThreshold;
			
			posItem = aMovedItem.transform.position.y;
			
			// In the vertical case the upper half scrolls toward topLeft with a positive y offset,
			// and the lower half toward bottomRight with a negative one.
			if(posItem >= viewportCenterPos)
			{
				viewportTrans = m_Viewport.topLeft;
				signViewport = 1;
				distanceToNearestViewport = viewportTrans.position.y - posItem;
			}
			else if(posItem < viewportCenterPos)
			{
				viewportTrans = m_Viewport.bottomRight;
				signViewport = -1;
				distanceToNearestViewport = posItem - viewportTrans.position.y;
			}
			
			if(distanceToNearestViewport < 0)
				distanceToNearestViewport = 0;
			
			normalizedSpeed = 1 - Mathf.Clamp01(distanceToNearestViewport / threshold);
			
			if(normalizedSpeed > 0)
				mCameraTranslation = new Vector3(0, signViewport * (normalizedSpeed * m_MaxScrollSpeed));
			else
				mCameraTranslation = Vector3.zero;
		}
	}

	/// <summary>
	/// Enables Drag
	/// </summary>
	public void EnableDrag()
	{
		// Only renderers attached now are updated. Renderers taken from the pool later read
		// IsDragEnabled in OnUnPool.
		for(int i = 0; i < Children.Count; i++)
		{
			ScrollableRendererDrag scrollRendererDrag = Children[i].m_Model as ScrollableRendererDrag;

			if(scrollRendererDrag != null)
				scrollRendererDrag.EnableDrag();
		}

		mIsDragEnabled = true;
	}

	/// <summary>
	/// Disables Drag.
	/// </summary>
	public void DisableDrag()
	{
		for(int i = 0; i < Children.Count; i++)
		{
			ScrollableRendererDrag scrollRendererDrag = Children[i].m_Model as ScrollableRendererDrag;

			if(scrollRendererDrag != null)
				scrollRendererDrag.DisableDrag();
		}

		mIsDragEnabled = false;
	}
	/// <summary>
	/// Raises the item dragged event.
	/// </summary>
	public virtual void ItemDragged(ScrollableRendererDrag aDraggedItem)
	{
		mLog.Debug("Item dragged");
		mIsDraggingItem = true;
		
		// Set for the whole drag. The CheckAutoFreezeDrag override skips the base check until
		// ItemDropped clears mIsDraggingItem.
		FreezeDrag = true;
		
		// Snaps the dragged renderer under the pointer in the viewport camera's world space.
		Vector3 touchWorldPos = m_Viewport.sourceCamera.ScreenToWorldPoint(Input.mousePosition);
		aDraggedItem.transform.position = touchWorldPos;
		mDraggedItem = aDraggedItem;

		// Requires a non-empty selection. DragStarted in the renderer selects its source entry
		// before calling here.
		mDraggedItemIndex = Children.FindIndex(x=>x.m_DataModel.m_InfoModel == mSelectedItemList[0]);
		HighlightDraggedItems (true);
	}

	protected void HighlightDraggedItems(bool aIsBeingDragged)
	{
		if (mSelectedItemList != null)
		{
			for (int i = 0; i < mSelectedItemList.Count; i++)
			{
				// Only entries that currently have a renderer are refreshed. Entries without one
				// get the highlight in OnUnPool while IsDragging is true.
				int itemIndex = Children.FindIndex (x => x.m_DataModel.m_InfoModel == mSelectedItemList [i]);

				if (m_Children [itemIndex].m_Model != null)
				{
					(m_Children [itemIndex].m_Model as ScrollableRendererDrag).Refresh (aIsBeingDragged ? ScrollableRendererDrag.State.Highlight : ScrollableRendererDrag.State.Normal);
				}
			}
		}
	}

	/// <summary>
	/// Raises the item moved event.
	/// </summary>
	public virtual void ItemMoved(ScrollableRendererDrag aMovedItem, Vector3 aDelta)
	{
		// With m_ScrollOnlyWhenNearList set, auto-scroll stops once the item leaves the drop
		// range.
		if (!m_ScrollOnlyWhenNearList || IsDraggedItemInRange ())
			UpdateScroll (aMovedItem, aDelta);
		else 
			mCameraTranslation = Vector3.zero;

		if(IsDraggedItemViewPort())
		{
			Vector3 touchPos = Input.mousePosition;
			touchPos = m_Cam.ScreenToWorldPoint(touchPos);
			
			int closestIndex = FindClosestItemIndex(touchPos);
			
			// The preview is touched only when the nearest slot changes, not on every pointer
			// move.
			if(mClosestItemIndex != closestIndex)
			{
				UpdateDropPreview(mClosestItemIndex, closestIndex);
				
				mClosestItemIndex = closestIndex;
			}
		}
		else
		{
			RemoveDropPreview(currentPreviewIndex);
		}
	}

	protected bool IsDraggedItemViewPort()
	{
		float distanceToRange = 0;
		float threshold = 0;

		Vector3 dragPos = mDraggedItem.transform.position;
		Vector3 viewportSize = m_Viewport.bottomRight.position - m_Viewport.topLeft.position;
		Vector3 center = m_Viewport.topLeft.position + viewportSize / 2;

		bool isOnSizeViewport = false;

		if(m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
		{
			// For a horizontal list, the cross-axis distance is checked against the height times
			// m_DisplayPreviewThreshold, and the item must also lie within half the width of the
			// centre.
			distanceToRange = Mathf.Abs(dragPos.y - center.y);
			// Abs is needed because the y component is negative when bottomRight sits below
			// topLeft.
			threshold = Mathf.Abs(viewportSize.y * m_DisplayPreviewThreshold);
			isOnSizeViewport = Mathf.Abs(dragPos.x - center.x) <= viewportSize.x/2;
		}
		else
		{
			distanceToRange = Mathf.Abs(dragPos.x - center.x);
			threshold = Mathf.Abs(viewportSize.x * m_DisplayPreviewThreshold);
			isOnSizeViewport = Mathf.Abs(dragPos.y - center.y) <= viewportSize.y/2;
		}

			return distanceToRange <= threshold && isOnSizeViewport;
	}

	protected bool IsDraggedItemInRange()
	{
		float distanceToRange = 0;
		float threshold = 0;
		
		Vector3 dragPos = mDraggedItem.transform.position;
		Vector3 viewportSize = m_Viewport.bottomRight.position - m_Viewport.topLeft.position;
		Vector3 center = m_Viewport.topLeft.position + viewportSize / 2;
		
		if(m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
		{
			distanceToRange = Mathf.Abs(dragPos.y - center.y);
			// Example: a viewport 2 high with the default 1.5 accepts items up to 3 units above or
			// below the centre line.
			threshold = Mathf.Abs(viewportSize.y * m_DropDistanceThreshold);
		}
		else
		{
			distanceToRange = Mathf.Abs(dragPos.x - center.x);
			threshold = Mathf.Abs(viewportSize.x * m_DropDistanceThreshold);
		}
		
		return distanceToRange <= threshold;
	}

	protected void InsertDropPreview(int aItemIndex)
	{
        m_IsInInsert = true;
		// An empty model that carries the dragged item's render data reference, inserted as a
		// placeholder.
		DataModelScroll dataModelPreview = new DataModelScroll();

		dataModelPreview.m_PanelScrollRef = mDraggedItem.m_RDataRef; 

		// The placeholder goes right after the closest item. For example, closest 3 puts the
		// preview at 4.
		InsertEntry(aItemIndex + 1, dataModelPreview);

		if(Children[aItemIndex + 1].m_Model != null)
		{
			ScrollableRendererDrag scrollRendererDrag = Children[aItemIndex + 1].m_Model as ScrollableRendererDrag;
			
			if(scrollRendererDrag != null)
				scrollRendererDrag.Refresh(ScrollableRendererDrag.State.Preview);
		}

		mDropPreviewItemList.Add (dataModelPreview);

		currentPreviewIndex = aItemIndex + 1;
        m_IsInInsert = false;
    }

	protected void RemoveDropPreview(int aItemIndex)
	{
		if (aItemIndex >= 0 &&  mDropPreviewItemList.Count > 0)
		{
			// An index equal to the child count is moved back by two before removal.
			int newPos = aItemIndex == m_Children.Count ? aItemIndex-2 : aItemIndex;
			mDropPreviewItemList.Clear ();
			RemoveNoChange(newPos);
			// The centre index is clamped again because the list just shrank by one.
			m_IndexCenter = Mathf.Clamp(m_IndexCenter, 0, Children.Count-1);
			mClosestItemIndex = -1;
			currentPreviewIndex = -1;
		}
	}

	protected void UpdateDropPreview(int aPreviousIndex, int aNewIndex)
	{
        if (m_IsInInsert)
        {
            return;
        }
        
        bool isMultiItemAndValid = IsMultiselectEnabled && mSelectedItemList.Count > 1;
        // Rejects slots next to the dragged item, where a drop would not change the order. With
        // the dragged item at 5 and no preview, closest 4 and 5 are refused. When the preview sits
        // before the dragged item, both bounds move up by one. Multi-item drags skip this test.
        bool canUpdatePreview = aNewIndex > (currentPreviewIndex > -1 && currentPreviewIndex < mDraggedItemIndex ? mDraggedItemIndex + 1 : mDraggedItemIndex);
        canUpdatePreview = canUpdatePreview || aNewIndex < (currentPreviewIndex > -1 && currentPreviewIndex < mDraggedItemIndex ? mDraggedItemIndex : mDraggedItemIndex - 1);
        // Enforces the m_QtyIndexFreezeStart floor.
        canUpdatePreview = canUpdatePreview && aNewIndex > m_QtyIndexFreezeStart - 2;

		if (isMultiItemAndValid ||  canUpdatePreview)
        {
            if (mDropPreviewItemList.Count < 1 || (currentPreviewIndex < IndexStart && currentPreviewIndex > IndexEnd))
            {
                mDropPreviewItemList.Clear();
                mLog.Debug("Not enough previews. Inserting them.");
                InsertDropPreview(aNewIndex);
            }
            else
            {
                // When moving toward lower indexes, the destination is one past the closest item.
                // When moving toward higher indexes, removing the preview first shifts items back,
                // so the closest index itself lands after that item. Example: preview 7 with
                // closest 3 goes to 4, and preview 2 with closest 5 goes to 5.
                int movValue = currentPreviewIndex - aNewIndex;
                if (aNewIndex != currentPreviewIndex)
                {
                    int destIndex = aNewIndex;
                    if (movValue > 0) { destIndex++; }
                    MoveEntry(currentPreviewIndex, destIndex);
                    currentPreviewIndex = destIndex;
                }
            }
        }
	}

	protected int FindClosestItemIndex(Vector3 aPosition)
	{
		int closestIndex = -1;
		ChildData currentIndex = null;
		
		float dragPosVal = m_DirectionScroll == UIScrollList.Arrangement.Horizontal ? aPosition.x : aPosition.y;
		
		// Scans only the displayed range and keeps the last child lying before the pointer. It
		// stops at the first child that does not, and returns -1 if the pointer is before the
		// first visible child.
		for(int i = IndexStart; i <= IndexEnd; i++)
		{
			if(i >= Children.Count)
				break;

			currentIndex = m_Children[i];
			// Vertical lists compare against each child's top edge, its centre plus its
			// half-height.
			float posVal = m_DirectionScroll == UIScrollList.Arrangement.Horizontal ? currentIndex.m_Model.transform.position.x : (currentIndex.m_Model.transform.position.y + currentIndex.m_Bounds.extents.y);

			if (CanUpdateClosetItem(posVal, dragPosVal))
			{
					closestIndex = i;
			}
			else{
				break;
			}
		}
		
		return closestIndex;
	}

	protected bool CanUpdateClosetItem(float aModelPos, float aPosition)
	{
		// In a horizontal list "before" means smaller x. In a vertical list it means larger y.
		return m_DirectionScroll == UIScrollList.Arrangement.Horizontal ? (aModelPos < aPosition) : (aModelPos > aPosition);
	}

	/// <summary>
	/// Raises the item dropped event.
	/// </summary>
	public virtual void ItemDropped(ScrollableRendererDrag aDroppedItem)
	{
		// Must be cleared before CheckAutoFreezeDrag, whose override ignores the base check during
		// a drag.
		mIsDraggingItem = false;
		
		CheckAutoFreezeDrag();
		
		mCameraTranslation = Vector3.zero;

        // Drops outside the range, or without a preview, only reset the state.
        if (IsDraggedItemInRange () && currentPreviewIndex >= 0)
        {
            if (!IsMultiselectEnabled || mSelectedItemList.Count <= 1)
            {
                int previewIndex = Mathf.Clamp(currentPreviewIndex, 0, Children.Count); 
                
                int draggedItemIndex = Children.FindIndex(x => x.m_DataModel.m_InfoModel == mSelectedItemList[0]);
                MoveEntry(draggedItemIndex, previewIndex);

                // Moving the item shifts the placeholder. Dragged 2 with preview 6: removing index
                // 2 pulls the preview to 5. Dragged 7 with preview 3: inserting at 3 pushes it to
                // 4.
                int insensitive = draggedItemIndex < currentPreviewIndex ?
                    -1 : 1;
                RemoveDropPreview(previewIndex + insensitive);
            }
            else
            {
                int previewIndex = Mathf.Clamp(currentPreviewIndex, 0, Children.Count); 

                List<int> itemIndexes = new List<int>();
                int indexRemove = previewIndex;
				
                foreach (object item in mSelectedItemList)
                {
	                int tmpIndex = Children.FindIndex(x => x.m_DataModel.m_InfoModel == item);  

                	// Each selected item after the preview is reinserted in front of it and pushes
                	// the placeholder back by one. Example: selection at 1 and 6 with preview 4
                	// moves the placeholder to 5.
                	if(previewIndex < tmpIndex)
						indexRemove++;

                    itemIndexes.Add(tmpIndex);
                }

                // MoveEntries sorts itemIndexes in place.
                MoveEntries(itemIndexes, previewIndex);
                RemoveDropPreview(indexRemove);
            }
        }
		
		HighlightDraggedItems (false);
		mDraggedItem = null;
	}

	public void SelectItemAt (int aItemIndex)
	{
		// With a renderer attached, toggling it lets the renderer's toggle handler call
		// SelectEntry. Without one, the model is selected directly.
		ScrollableRendererDrag scrollableRenderer = m_Children [aItemIndex].m_Model as ScrollableRendererDrag;

		if (scrollableRenderer == null)
		{
			object modelInfo = m_Children[aItemIndex].m_DataModel.m_InfoModel;
			SelectEntry (modelInfo);
		}
		else
		{
			scrollableRenderer.Select ();
		}

		if(SelectionChanged != null)
			SelectionChanged.Invoke(mSelectedItemList);
	}

	public void AddItemToSelection (object aItem)
	{
		// Duplicates are ignored, and the event fires only when something is added.
		if (!mSelectedItemList.Contains (aItem))
		{
			mSelectedItemList.Add (aItem);

			if(SelectionChanged != null)
				SelectionChanged.Invoke(mSelectedItemList);
		}
	}

	public bool CanRemoveItemFromSelection (object aItem)
	{
		// The item itself is not consulted, only the count.
		return mSelectedItemList.Count > m_QtyKeepSelection;
	}

	public void RemoveItemFromSelection (object aItem)
	{
		if (mSelectedItemList.Contains (aItem))
		{
			mSelectedItemList.Remove (aItem);
		}
	}

	public virtual void SelectEntry (object aObject)
	{
		// In single-select mode every previous selection is dropped first, walking from the end so
		// RemoveAt does not shift the entries still to visit.
		if (mSelectedItemList.Count > 0 && !mMultiselectEnabled)
		{
			UIToggle currentToggle = UIToggle.current;

			for (int i = mSelectedItemList.Count-1; i >= 0; i--)
			{
				ChildData selectedItemModel = FindData(mSelectedItemList[i], Children);
				// Removed from the list before Unselect, so the renderer's toggle handler finds it
				// gone and does not force the toggle back on.
				mSelectedItemList.RemoveAt(i);

				if(selectedItemModel != null && selectedItemModel.m_Model != null) {
					ScrollableRendererDrag renderer = (ScrollableRendererDrag)selectedItemModel.m_Model;
					if (UIToggle.current == null) {
						UIToggle.current = renderer.m_UiToggle;
					}
					renderer.Unselect();
					if (EventDelegate.IsValid(renderer.m_UiToggle.onChange)) {
						EventDelegate.Execute(renderer.m_UiToggle.onChange);
					}
				}
				mLog.Debug(" Unselect in SelectEntry ");
			}
			UIToggle.current = currentToggle;
		}

		mSelectedItemList.Add(aObject);

		if(SelectionChanged != null)
			SelectionChanged.Invoke(mSelectedItemList);
	}

	protected virtual ChildData FindData (object aObject, List<ChildData> aChildren)
	{
		ChildData dataFound = null;

		if(aChildren != null && aChildren.Count > 0)
		{
			foreach(ChildData data in aChildren)
			{
				// Matches by reference, not by Equals.
				if(data.m_DataModel.m_InfoModel == aObject)
				{
					return data;
				}
			}
		}

		return dataFound;
	}

	protected virtual void UpdateMultiSelectionState (bool aIsMultiSelection)
	{
		if (!aIsMultiSelection && mSelectedItemList.Count > 1)
		{
			// Keeps the most recent selection, the last in the list, and starts from the one
			// before it. Items with a renderer are unselected through their toggle. Items without
			// one are removed here.
			for (int i = mSelectedItemList.Count - 2; i >= 0; i--)
			{
				ChildData childData = FindData (mSelectedItemList [i], Children);

				if(childData != null && childData.m_Model != null)
				{
					(childData.m_Model as ScrollableRendererDrag).Unselect();
				}
				else
				{
					mSelectedItemList.RemoveAt(i);
				}
			}
		}

		if(MultiselectChanged != null)
			MultiselectChanged.Invoke(aIsMultiSelection);
	}
	#endregion
	#endregion
	#region CLONE FUNCTION
	protected override void LateUpdate ()
	{
		base.LateUpdate ();
		
		// Runs after the base update so the auto-scroll offset is applied on top of the frame's
		// normal movement.
		ScrollCamera();
	}

	/// <summary>
	/// Generates a poolable model.
	/// </summary>
	/// <returns>The model from pool.</returns>
	protected override ScrollableRenderer GeneratePoolModel(RData a_Model)
	{
		ScrollableRenderer model = base.GeneratePoolModel(a_Model);
		ScrollableRendererDrag modelDrag = model as ScrollableRendererDrag;
		// The back-reference lets the renderer forward drag events and query selection. It
		// requires pooled renderers to be ScrollableRendererDrag.
		modelDrag.m_ScrollList	= this;

		return modelDrag;
	}

	/// <summary>
	/// Gets a poolable model.
	/// </summary>
	/// <returns>The model from pool.</returns>
	protected override ScrollableRenderer GetModelFromPool(RData a_Model)
	{
		ScrollableRenderer model = base.GetModelFromPool(a_Model);
		ScrollableRendererDrag modelDrag = model as ScrollableRendererDrag;
		modelDrag.m_ScrollList	= this;

		return modelDrag;
	}

	protected override void CheckAutoFreezeDrag ()
	{
		// Suppressed while an item is being dragged so the list does not change its own drag
		// freeze mid-drag.
		if(!mIsDraggingItem)
		{
			base.CheckAutoFreezeDrag ();
		}
	}

	/// <summary>
	/// Ends the init scroll.
	/// </summary>
	protected override void EndInitScroll ()
	{
		// Selection is made before the base finishes initialising.
		AutoSelectOnInit ();

		base.EndInitScroll ();
	}

	protected virtual void AutoSelectOnInit ()
	{
		if (Children.Count > 0)
		{
			int endIndex = m_IndexInit + m_QtyKeepSelection;
			int lengthIndex = Children.Count - endIndex;
			// Moves the window back if it would run past the end. Example: 5 children, m_IndexInit
			// 4 and keep 3 give endIndex 7, lengthIndex -2 and a start of 2, so entries 2, 3 and 4
			// are selected.
			int initIndex = lengthIndex >= 0 ? m_IndexInit : Mathf.Clamp(m_IndexInit + lengthIndex, 0, m_IndexInit);

			for (int i = initIndex; i < endIndex; i++)
			{
				if(i < Children.Count)
				{
					if (Children[i].m_Model != null)
						Children[i].m_Model.GetComponent<ScrollableRendererDrag>().m_UiToggle.value = true;
					else
						SelectEntry (Children [i].m_DataModel.m_InfoModel);
				}
				else
					break;
			}
		}
	}
	#endregion
	#region FIX STATE GENERATE RENDERER BUG
	/// <summary>
	/// Moves the entry.
	/// </summary>
	protected virtual void MoveEntry(int a_IndexMove,int a_IndexDest)
	{
		// Returns when the destination is past the end of the list.
		if(a_IndexDest > Children.Count)
			return;

		// The moved entry takes the screen position its destination slot had. RefreshPosition then
		// re-lays out the others outward from it, before the scroll indexes and the renderers are
		// updated.
		Vector3 dataPos = m_Children[a_IndexDest].m_Position;

		ChildData data = m_Children [a_IndexMove];

		m_Children.RemoveAt (a_IndexMove);

		m_Children.Insert (a_IndexDest, data);

		m_Children[a_IndexDest].m_Position = dataPos;

		RefreshPosition(a_IndexDest);
			
		SetIndexesScroll();

		ResetModelUsing();
		
		RefreshPositionDisplay();
	}

	protected void RemoveNoChange (int a_IndexMove)
	{
		int indexMove = a_IndexMove;
		// Picks the neighbour that takes over the removed slot's position: the previous one when
		// the slot is before the centre, otherwise the one that moves into it.
		int indexRepos = a_IndexMove < IndexCenter ? Mathf.Clamp(a_IndexMove-1, 0, Children.Count-1) : Mathf.Clamp (a_IndexMove, 0, Children.Count - 1);

		Vector3 dataPos = m_Children [a_IndexMove].m_Position;

		if(m_Children[indexMove].m_Model != null)
			PushRendererOnPool (m_Children [a_IndexMove].m_Model);
		m_Children.RemoveAt (indexMove);
		
		// When the last entry was removed, the index steps back to stay in range.
		if(indexMove >= Children.Count)
		{
			indexMove--;
			indexRepos--;
		}

		m_Children[indexRepos].m_Position = dataPos;
		RefreshPosition(indexRepos);
		SetIndexesScroll();
		
		// Pulls the display window back one when its end reaches the child count.
		if(Children.Count > m_QtyMaxDisplay && IndexEnd == Children.Count)
			IndexStart--;
		
		ResetModelUsing();
		
		RefreshPositionDisplay();

		// Once everything fits, the alignment and freeze state are recomputed.
		if(AllRenderCanBeDisplay ())
		{
			SetAlignmentScroll();
			
			CheckAutoFreezeDrag();
		}
	}
	#endregion
	#region MOSAIC BUG
	protected virtual void ResetModelUsing()
	{
		// Scans the displayed range widened by HalfQtyTodisplay on each side. It releases
		// renderers outside IndexStart..IndexEnd and fills empty slots inside it from the pool.
		// Example: start 10, end 15 and half 3 give a scan of 7..18.
		int indexStart = Mathf.Clamp(IndexStart - HalfQtyTodisplay, 0, IndexStart);

		int indexEnd = Mathf.Clamp(IndexEnd + HalfQtyTodisplay, IndexEnd, Children.Count-1);

		for(int i = indexStart; i <= indexEnd; i++)
		{
			if(i < IndexStart || i > IndexEnd)
			{
				if(Children[i].m_Model != null)
				{
					RemoveItemInternal(i);
				}
			}
			else
			{
				if(Children[i].m_Model == null)
				{
					ScrollableRenderer model = GetModelIndexFromPool(i);
					AddItemInternal(i, model, i <= 0);
				}
			}
		}
	}

	protected virtual void SetIndexesScroll()
	{
		IndexCenter = GetCurrentIndexCenter ();
		// Centres the window on IndexCenter without letting it pass the end. Example: 20 children,
		// 6 shown and centre 18 give a start of clamp(15, 0, 14) = 14.
		int maxStartIndex = Children.Count > m_QtyMaxDisplay ? Children.Count - m_QtyMaxDisplay : 0;
		IndexStart = Mathf.Clamp(m_IndexCenter - m_QtyMaxDisplay / 2, 0, maxStartIndex);
		QtyToDisplay = Children.Count;
	}

	/// <summary>
	/// Refresh all data position in scrollView
	/// </summary>
	protected virtual void RefreshPosition (int aIndex)
	{
		// Neighbours are positioned from the anchor outward: earlier entries with true, later ones
		// with false. The anchor keeps its position.
		if(Children.Count <= 1)
			return;

		for(int i = aIndex - 1; i >= 0 ; i--)
		{
			if(i < m_Children.Count)
				m_Children[i].m_Position = RepositionVariableSize(i, true);
		}
		
		for(int i = aIndex + 1 ; i < m_Children.Count; i++)
		{
			m_Children[i].m_Position = RepositionVariableSize(i, false);
		}
	}

	protected virtual int GetCurrentIndexCenter ()
	{
		int result = 0;

		// Vertical lists negate y. The loop then counts children until one's border position
		// passes the camera.
		float camSize = m_DirectionScroll == UIScrollList.Arrangement.Horizontal ? m_CamTrans.localPosition.x : m_CamTrans.localPosition.y * -1f;

		for(int i =0; i < Children.Count; i++)
		{
			if(camSize < GetBorderPos(result).x)
				break;
			
			result++;
		}
		
		return result;
	}
	#endregion
	#region MULTI ITEM MOVE
	/// <summary>
	/// Moves the entries.
	/// </summary>
	protected virtual void MoveEntries(List<int> aEntriesMoved, int a_IndexDest)
	{
		if(a_IndexDest > Children.Count)
			return;

		List<int> indexEntries = aEntriesMoved;
		// Sorting lets removal go from the highest index down so the lower indexes stay valid.
		// Each removal before the destination moves the destination back one, and the block is
		// then inserted as a whole.
		indexEntries.Sort ();

		Vector3 dataPos = m_Children[a_IndexDest].m_Position;
		
		List<ChildData> datasMoved = new List<ChildData>();
		
		foreach(int entryIndex in indexEntries)
		{
			datasMoved.Add(m_Children [entryIndex]);
		}
		
		int destIndex = a_IndexDest;
		
		for(int i = aEntriesMoved.Count - 1; i >= 0; i--)
		{
			m_Children.RemoveAt (indexEntries[i]);
			
			if(a_IndexDest > indexEntries[i])
			{
				destIndex--;
			}
		}
		
		m_Children.InsertRange (destIndex, datasMoved);
		m_Children[destIndex].m_Position = dataPos;
		
		RefreshPosition(destIndex);
		SetIndexesScroll();
		ResetModelUsing();	
		
		RefreshPositionDisplay();
	}
	#endregion
}
