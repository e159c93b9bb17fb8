/*
 * Lays out the items of a virtual scroll list along the configured fill direction and tracks which
 * window of indices is shown. Item-added, item-removed and item-resized events all funnel into
 * Reposition(int, bool, bool). That method rebuilds the indexing, chains each item's position off
 * its neighbour outward from the centre index, updates the index bounds and restores the scroller
 * anchor. Container moves re-select the centre item. Update then applies the flagged bounds once
 * per frame, showing items inside Begin..End and hiding the rest. Every index lookup goes through
 * m_Indexing, which subclasses can offset via IndexingOffset.
 */
using System;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

namespace BelmeZa
{
    public class DefaultPositioningBehaviour : AbstractScrolllistBehaviour, IPositioningBehaviour, IVirtualScrollListComponent
    {
        //behaviour
        protected IVirtualScrollListController m_ItemList;

        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IScrollBehaviour m_ScrollBehaviour;
        protected IVirtualScrollerController m_Scroller;

        //enabling virtual list
        protected VirtualScrollIndexBounds m_ScrollIndexBounds;

        /// <summary>
        /// Maps a logical index to a slot in m_ItemList. GetMetaData reads every item through it,
        /// so RefreshIndexing must rebuild it whenever the item count changes.
        /// </summary>
        protected VirtualScrollListIndex m_Indexing;
        /// <summary>
        /// Holds the items currently set to Displayed; each one is set to Hidden as it leaves this
        /// list.
        /// </summary>
        protected List<IVirtualScrollItemMetaData> m_DisplayList;

        public event Action PositioningChanged;

        public event Action<int, int> OnCenterIndexChanged;

        [Init]
        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);

            m_ItemList = m_Config.ScrollList<IVirtualScrollListController>();
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();
            // New items are positioned, and get their SizeChanged subscription, through
            // Reposition(IVirtualScrollItemMetaData).
            m_ItemList.ItemAdded += Reposition;
            m_ItemList.ItemRemoved += OnItemRemoved;
            m_ItemContainer.PositionChanged += OnItemContainerPositionChanged;

            // Starts with Mid at -1, so the first SetMid call with any index of 0 or more counts
            // as a move and flags an update.
            m_ScrollIndexBounds = new VirtualScrollIndexBounds(m_Config.MaxDisplayCount);
            m_DisplayList = new List<IVirtualScrollItemMetaData>();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Checks each reference before unsubscribing its handlers, then clears it.
            if (m_ItemList.IsNotNull())
            {
                m_ItemList.ItemAdded -= Reposition;
                m_ItemList.ItemRemoved -= OnItemRemoved;
            }
            m_ItemList = null;
            if (m_ItemContainer.IsNotNull())
            {
                m_ItemContainer.PositionChanged -= OnItemContainerPositionChanged;
            }
            m_ItemContainer = null;
        }

        /// <summary>
        /// Unity calls this every frame, but it only recomputes the visible items after SetMaxEnd
        /// or SetMid has flagged the bounds.
        /// </summary>
        protected virtual void Update()
        {
            if (m_ScrollIndexBounds.NeedUpdate)
            {
                UpdateVirtualIndexes();
            }
        }

        protected virtual void OnItemRemoved(IVirtualScrollItemMetaData aMetaData)
        {
            // Lays out the remaining items from the removed index first. Only then is the metadata
            // detached and, if it was shown, hidden and dropped from m_DisplayList.
            Reposition(aMetaData.Index, true, false);
            aMetaData.SizeChanged -= OnItemSizeChanged;
            var lDisplayedIndex = m_DisplayList.IndexOf(aMetaData);
            if (lDisplayedIndex != -1)
            {
                m_DisplayList[lDisplayedIndex].ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Hidden);
                m_DisplayList.RemoveAt(lDisplayedIndex);
            }
        }

        /// <summary>
        /// Handles ItemAdded: lays out from the new item's index, then listens to its size so later
        /// resizes re-run the layout.
        /// </summary>
        protected virtual void Reposition(IVirtualScrollItemMetaData aMetaData)
        {
            Reposition(aMetaData.Index);
            aMetaData.SizeChanged += OnItemSizeChanged;
        }

        /// <summary>
        /// A resize re-runs the layout with aIsItemResize set, so a centre item keeps its own
        /// position instead of taking the next item's.
        /// </summary>
        protected virtual void OnItemSizeChanged(int aIndex)
        {
            Reposition(aIndex, false, true);
        }

        protected virtual void Reposition(int aIndex)
        {
            Reposition(aIndex, false, false);
        }

        /// <summary>
        /// Core layout pass. Removing past the last item only shrinks the bounds. An in-range index
        /// re-chains items outward from the centre index, each placed from its neighbour nearer the
        /// centre.
        /// </summary>
        protected virtual void Reposition(int aIndex, bool aIsRemove, bool aIsItemResize)
        {
            // Indexing must match the current count before any GetMetaData call below.
            RefreshIndexing();
            // Reads the anchor before anything moves, so Refresh can return to the same edge or
            // custom position afterwards.
            var lLastScrollerPosition = m_Scroller.CurrentScrollAnchor;

            // The removed item was the last one, so no remaining item needs moving; only the
            // bounds and the centre follow the new count.
            if (aIndex >= m_ItemList.Count && aIsRemove)
            {
                //Reposition from element after last element
                m_ScrollIndexBounds.SetMaxEnd(m_ItemList.Count);
                RefreshIndexing();
                UpdateMidIndex();
            }
            else if (aIndex < m_ItemList.Count)
            {
                // A single item has no neighbour to chain from, so it is placed at the start edge
                // directly.
                if (aIndex == 0 && m_ItemList.Count == 1)
                {
                    //first element
                    PositionFirstItem();
                }
                else if (aIndex == m_ScrollIndexBounds.Mid && !aIsRemove)
                {
                    //Element added at center, line itself as previous
                    var lIndex = aIndex;
                    GetMetaData(aIndex).Index = lIndex;
                    // An insert at the centre takes the position of the item after the centre,
                    // clamped to the last index: for example, Mid 4 with 5 items gives Min(5, 4) =
                    // 4. A resize skips the clamp, so lIndex stays aIndex and the item keeps its
                    // own position.
                    if (!aIsItemResize)
                    {
                        lIndex = Mathf.Min(m_ScrollIndexBounds.Mid + 1, m_ItemList.Count - 1);
                    }
                    GetMetaData(aIndex).SetPosition(GetMetaData(lIndex).Position.x, GetMetaData(lIndex).Position.y);
                }

                //sync index data
                for (int iSync = 0; iSync < m_ItemList.Count; iSync++)
                {
                    m_ItemList[iSync].Index = iSync;
                }

                // Only the side of the centre that contains the changed index is re-chained; the
                // centre item stays where it is and anchors the layout. When aIndex equals Mid,
                // both sides are redone.
                if (aIndex < m_ScrollIndexBounds.Mid)
                {
                    //Reposition before center
                    var lIndex = aIsRemove ? m_ScrollIndexBounds.Mid - 2 : m_ScrollIndexBounds.Mid - 1;
                    // Walks toward index 0, so each item is placed from a neighbour that has
                    // already been positioned.
                    for (var i = lIndex; i >= 0; --i)
                    {
                        PositionItemFromNext(GetMetaData(i));
                    }
                }
                else if (aIndex > m_ScrollIndexBounds.Mid)
                {
                    //Reposition after center
                    for (var i = m_ScrollIndexBounds.Mid + 1; i <= m_Indexing.Max; ++i)
                    {
                        PositionItemFromPrevious(GetMetaData(i));
                    }
                }
                else
                {
                    //Reposition around center
                    for (var i = m_ScrollIndexBounds.Mid - 1; i >= 0; --i)
                    {
                        PositionItemFromNext(GetMetaData(i));
                    }

                    for (var i = m_ScrollIndexBounds.Mid + 1; i <= m_Indexing.Max; ++i)
                    {
                        PositionItemFromPrevious(GetMetaData(i));
                    }
                }

                // Bounds, indexing and centre are refreshed after the positions settle, because
                // UpdateMidIndex measures distances to the new positions.
                m_ScrollIndexBounds.SetMaxEnd(m_ItemList.Count);
                RefreshIndexing();
                UpdateMidIndex();
            }

            // Listeners hear of the change before the scroller is moved back to its former anchor.
            DispatchChangedEvent();

            Refresh(lLastScrollerPosition);
        }

        /// <summary>
        /// Whenever the container moves, the nearest item becomes Mid, which flags the bounds for
        /// the next Update.
        /// </summary>
        protected virtual void OnItemContainerPositionChanged()
        {
            //if RefreshInfiniteLoop in UpdateVisibleItems, this position is changed, need to find the new mid
            UpdateMidIndex();
        }

        protected virtual void UpdateMidIndex()
        {
            // On an empty list no item is found, and Mid falls back to 0.
            var lItemCloser = ItemCloserToPosition(m_ItemContainer.LocalPosition);
            m_ScrollIndexBounds.SetMid(lItemCloser.IsNull() ? 0 : lItemCloser.Index);
        }

        protected virtual void UpdateVirtualIndexes()
        {
            //virtual list indexes to use
            if (m_ScrollIndexBounds.MidIndexChanged)
            {
                // This must run before Updated, which copies Mid into PreviousMid and would make
                // MidIndexChanged false.
                CenterIndexChanged();
            }

            m_ScrollIndexBounds.Updated();
            // Reapplies the item count so End stays within the list; SetMaxEnd returns early if
            // the count has not changed.
            m_ScrollIndexBounds.SetMaxEnd(m_ItemList.Count);

            UpdateVisibleItems();
        }

        protected virtual void UpdateVisibleItems()
        {
            // Marks every index in Begin..End-1 as Displayed and adds it to m_DisplayList once.
            for (int i = m_ScrollIndexBounds.Begin; i < m_ScrollIndexBounds.End; i++)
            {
                GetMetaData(i).ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Displayed);
                if (!m_DisplayList.Contains(GetMetaData(i)))
                {
                    m_DisplayList.Add(GetMetaData(i));
                }
            }

            //remove hidden items
            for (var i = m_DisplayList.Count - 1; i >= 0; --i)
            {
                // An item leaves when its current Index falls outside the bounds, for example
                // after SetMid has moved Begin past it.
                if (!m_ScrollIndexBounds.Contains(m_DisplayList[i].Index))
                {
                    m_DisplayList[i].ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Hidden);
                    m_DisplayList.RemoveAt(i);
                }
            }
        }

        protected virtual void CenterIndexChanged()
        {
            OnCenterIndexChanged.SafeInvoke(m_ScrollIndexBounds.PreviousMid, m_ScrollIndexBounds.Mid);
        }

        protected virtual void DispatchChangedEvent()
        {
            PositioningChanged.SafeInvoke();
        }

        /// <summary>
        /// Scans every item using ItemDistanceFromTarget. A strictly smaller distance is needed to
        /// replace the best so far, so on a tie the lower index wins. Returns null for an empty
        /// list.
        /// </summary>
        public virtual IVirtualScrollItemMetaData ItemCloserToPosition(Vector2 aPosition)
        {
            var lCloserDistance = float.MaxValue;
            IVirtualScrollItemMetaData lCloserThanEver = null;
            for (int i = 0, iMax = m_ItemList.Count; i < iMax; ++i)
            {
                var lDistance = ItemDistanceFromTarget(aPosition, GetMetaData(i).Position);
                if (!(lDistance < lCloserDistance))
                {
                    continue;
                }
                lCloserDistance = lDistance;
                lCloserThanEver = GetMetaData(i);
            }
            return lCloserThanEver;
        }

        public virtual Vector2 ItemPositionCloserTo(Vector2 aPosition)
        {
            return ItemCloserToPosition(aPosition).Position;
        }

        /// <summary>
        /// Places item 0 directly from its own size and then scrolls immediately to the matching
        /// edge. For TopToBottom with a half height of 30, its centre goes to y = -30.
        /// </summary>
        protected virtual void PositionFirstItem()
        {
            switch (m_Config.FillDirection)
            {
                case VirtualScrollListEnum.EFillDirection.TopToBottom:
                    GetMetaData(0).SetY(-GetMetaData(0).HalfHeight);
                    m_ScrollBehaviour.ScrollTo(true, VirtualScrollListEnum.EScrollTo.Top);
                    break;
                case VirtualScrollListEnum.EFillDirection.BottomToTop:
                    GetMetaData(0).SetY(-GetMetaData(0).HalfHeight);
                    m_ScrollBehaviour.ScrollTo(true, VirtualScrollListEnum.EScrollTo.Bottom);
                    break;
                case VirtualScrollListEnum.EFillDirection.LeftToRight:
                    GetMetaData(0).SetX(GetMetaData(0).HalfWidth);
                    m_ScrollBehaviour.ScrollTo(true, VirtualScrollListEnum.EScrollTo.Left);
                    break;
                case VirtualScrollListEnum.EFillDirection.RightToLeft:
                    GetMetaData(0).SetX(-GetMetaData(0).HalfWidth);
                    m_ScrollBehaviour.ScrollTo(true, VirtualScrollListEnum.EScrollTo.Right);
                    break;
                default:
                    Debug.LogWarning(string.Format("AbstractPositioningBehaviour::PositionFirstItem -- Unsupported {0}: {1}", typeof(VirtualScrollListEnum.EFillDirection).Name, m_Config.FillDirection), gameObject);
                    break;
            }
        }

        /// <summary>
        /// Places aTarget against the item at the next index; used while walking from the centre
        /// toward index 0.
        /// </summary>
        protected virtual void PositionItemFromNext(IVirtualScrollItemMetaData aTarget)
        {
            PositionItemFromNext(aTarget, GetNextMetaData(aTarget.Index));
        }

        /// <summary>
        /// Moves aTarget along the fill axis so it sits one padding away from aAdjacent. For
        /// TopToBottom with an adjacent Top of -100, a half height of 20 and padding of 5, the
        /// target's y becomes -100 + 20 + 5 = -75. A null neighbour is treated as an edge at 0.
        /// </summary>
        protected virtual void PositionItemFromNext(IVirtualScrollItemMetaData aTarget,
            IVirtualScrollItemMetaData aAdjacent)
        {
            switch (m_Config.FillDirection)
            {
                case VirtualScrollListEnum.EFillDirection.TopToBottom:
                {
                    var lAdjacent = aAdjacent.IsNotNull() ? aAdjacent.Top : 0f;
                    aTarget.SetY(lAdjacent + aTarget.HalfHeight + m_Config.PaddingBetweenItems);
                    break;
                }
                case VirtualScrollListEnum.EFillDirection.BottomToTop:
                {
                    var lAdjacent = aAdjacent.IsNotNull() ? aAdjacent.Bottom : 0f;
                    aTarget.SetY(lAdjacent - aTarget.HalfHeight - m_Config.PaddingBetweenItems);
                    break;
                }
                case VirtualScrollListEnum.EFillDirection.LeftToRight:
                {
                    var lAdjacent = aAdjacent.IsNotNull() ? aAdjacent.Left : 0f;
                    aTarget.SetX(lAdjacent - aTarget.HalfWidth - m_Config.PaddingBetweenItems);
                    break;
                }
                case VirtualScrollListEnum.EFillDirection.RightToLeft:
                {
                    var lAdjacent = aAdjacent.IsNotNull() ? aAdjacent.Right : 0f;
                    aTarget.SetX(lAdjacent + aTarget.HalfWidth + m_Config.PaddingBetweenItems);
                    break;
                }
                default:
                    Debug.LogWarning(string.Format("AbstractPositioningBehaviour::RepositionBeforeCenter -- Unsupported {0}: {1}", typeof(VirtualScrollListEnum.EFillDirection).Name, m_Config.FillDirection), gameObject);
                    break;
            }
        }

        /// <summary>
        /// Places aTarget against the item at the previous index; used while walking from the
        /// centre toward the last index.
        /// </summary>
        protected virtual void PositionItemFromPrevious(IVirtualScrollItemMetaData aTarget)
        {
            PositionItemFromPrevious(aTarget, GetPreviousMetaData(aTarget.Index));
        }

        /// <summary>
        /// Mirrors PositionItemFromNext. For TopToBottom with an adjacent Bottom of -140, a half
        /// height of 20 and padding of 5, the target's y becomes -140 - 20 - 5 = -165.
        /// </summary>
        protected virtual void PositionItemFromPrevious(IVirtualScrollItemMetaData aTarget,
            IVirtualScrollItemMetaData aAdjacent)
        {
            switch (m_Config.FillDirection)
            {
                case VirtualScrollListEnum.EFillDirection.TopToBottom:
                {
                    var lAdjacent = aAdjacent.IsNotNull() ? aAdjacent.Bottom : 0f;
                    aTarget.SetY(lAdjacent - aTarget.HalfHeight - m_Config.PaddingBetweenItems);
                    break;
                }
                case VirtualScrollListEnum.EFillDirection.BottomToTop:
                {
                    var lAdjacent = aAdjacent.IsNotNull() ? aAdjacent.Top : 0f;
                    aTarget.SetY(lAdjacent + aTarget.HalfHeight + m_Config.PaddingBetweenItems);
                    break;
                }
                case VirtualScrollListEnum.EFillDirection.LeftToRight:
                {
                    var lAdjacent = aAdjacent.IsNotNull() ? aAdjacent.Right : 0f;
                    aTarget.SetX(lAdjacent + aTarget.HalfWidth + m_Config.PaddingBetweenItems);
                    break;
                }
                case VirtualScrollListEnum.EFillDirection.RightToLeft:
                {
                    var lAdjacent = aAdjacent.IsNotNull() ? aAdjacent.Left : 0f;
                    aTarget.SetX(lAdjacent - aTarget.HalfWidth - m_Config.PaddingBetweenItems);
                    break;
                }
                default:
                    Debug.LogWarning(string.Format("AbstractPositioningBehaviour::RepositionAfterCenter -- Unsupported {0}: {1}", typeof(VirtualScrollListEnum.EFillDirection).Name, m_Config.FillDirection), gameObject);
                    break;
            }
        }

        /// <summary>
        /// Adds the container and item coordinates on the fill axis: a container y of 200 and an
        /// item y of -200 give a distance of 0. Any fill direction not listed yields
        /// float.MaxValue.
        /// </summary>
        protected virtual float ItemDistanceFromTarget(Vector3 aContainerPosition, Vector2 aItemPosition)
        {
            switch (m_Config.FillDirection)
            {
                case VirtualScrollListEnum.EFillDirection.TopToBottom:
                case VirtualScrollListEnum.EFillDirection.BottomToTop:
                    return Mathf.Abs(aContainerPosition.y + aItemPosition.y);
                case VirtualScrollListEnum.EFillDirection.LeftToRight:
                case VirtualScrollListEnum.EFillDirection.RightToLeft:
                    return Mathf.Abs(aContainerPosition.x + aItemPosition.x);
            }

            return float.MaxValue;
        }

        /// <summary>
        /// Restores the anchor recorded before the layout pass. A Custom anchor re-scrolls to the
        /// container's current position. An edge anchor re-snaps immediately only when it lies on
        /// the fill axis (Top/Bottom for vertical fills, Left/Right for horizontal ones). Any other
        /// anchor leaves the scroller alone.
        /// </summary>
        protected virtual void Refresh(VirtualScrollListEnum.EScrollTo aPreviousScrollerPosition)
        {
            if (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Custom)
            {
                m_ScrollBehaviour.ScrollTo(m_ItemContainer.LocalPosition);
                return;
            }

            if (aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Top && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.TopToBottom ||
                aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Bottom &&
                m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.BottomToTop ||
                aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Left && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.LeftToRight ||
                aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Right && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.RightToLeft ||
                aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Bottom && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.TopToBottom ||
                aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Top && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.BottomToTop ||
                aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Right && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.LeftToRight ||
                aPreviousScrollerPosition == VirtualScrollListEnum.EScrollTo.Left && m_Config.FillDirection == VirtualScrollListEnum.EFillDirection.RightToLeft)
            {
                m_ScrollBehaviour.ScrollTo(true, aPreviousScrollerPosition);
            }
        }

        /// <summary>
        /// Every positional lookup passes through m_Indexing, so an offset set on it changes which
        /// list item an index addresses.
        /// </summary>
        protected virtual IVirtualScrollItemMetaData GetMetaData(int aIndex)
        {
            return m_ItemList[m_Indexing[aIndex]];
        }

        protected virtual IVirtualScrollItemMetaData GetPreviousMetaData(int aIndex)
        {
            return GetMetaData(aIndex - 1);
        }

        protected virtual IVirtualScrollItemMetaData GetNextMetaData(int aIndex)
        {
            return GetMetaData(aIndex + 1);
        }

        /// <summary>
        /// Builds the index map for indices 0..Count-1 with IndexingOffset, reusing the existing
        /// map once it has been created.
        /// </summary>
        protected virtual void RefreshIndexing()
        {
            if (m_Indexing.IsNull())
            {
                m_Indexing = new VirtualScrollListIndex(m_ItemList.Count - 1, IndexingOffset);
            }
            else
            {
                m_Indexing.New(m_ItemList.Count - 1, IndexingOffset);
            }
        }

        public virtual int BeginIndex { get { return m_ScrollIndexBounds.Begin; } }
        public virtual int MidIndex { get { return m_ScrollIndexBounds.Mid; } }
        
        public virtual int EndIndex { get { return m_ScrollIndexBounds.End; } }

        /// <summary>
        /// Offset passed to every RefreshIndexing call; 0 here, and subclasses can override it.
        /// </summary>
        protected virtual int IndexingOffset { get { return 0; } }
    }
}
