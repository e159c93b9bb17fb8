/*
 * Extends the default positioning for a looping list. Once there are at least MaxDisplayCount
 * items, each rebuild of the visible set re-chains positions around the item nearest the
 * container, so items on both sides surround it. The visible-set rebuild and far-position lookups
 * both offset m_Indexing by that item's index and work with offsets relative to it. Afterwards
 * they reset the offset to 0, so the base class's plain index lookups keep working. Centre changes
 * and item resizes also rebuild the visible set here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    public class InfiniteListPositionningBehaviour : DefaultPositioningBehaviour
    {
        /// <summary>
        /// Chains about half the items after the nearest one and the rest before it. With 6 items,
        /// lDisplayedCount is 3: offsets 1..3 are each placed after the previous one. Because the
        /// count is even, offsets -1 and -2 are each placed before the next one, which covers all
        /// six items.
        /// </summary>
        protected void RefreshInfiniteLoop()
        {
            // There are too few items to fill the view, so the ordinary layout is kept.
            if (m_ItemList.Count < m_Config.MaxDisplayCount)
                return;

            var lMidIndex = ItemCloserToPosition(m_ItemContainer.LocalPosition).Index;
            var lDisplayedCount = Mathf.RoundToInt(m_ItemList.Count*0.5f);
            m_Indexing.New(m_ItemList.Count - 1, lMidIndex);

            for (int i = 1; i <= lDisplayedCount; ++i)
            {
                PositionItemFromPrevious(GetMetaData(i), GetMetaData(i - 1));
            }

            for (int lLast = m_ItemList.Count % 2 == 1 ? -(lDisplayedCount + 1) : -lDisplayedCount, i = -1; i > lLast; --i)
            {
                PositionItemFromNext(GetMetaData(i), GetMetaData(i + 1));
            }

            // Resets the offset so later GetMetaData calls see plain indices.
            m_Indexing.New(m_ItemList.Count - 1, 0);
        }

        protected override void CenterIndexChanged()
        {
            base.CenterIndexChanged();
            UpdateVisibleItems();
        }

        protected override void OnItemSizeChanged(int aIndex)
        {
            base.OnItemSizeChanged(aIndex);
            UpdateVisibleItems();
        }

        /// <summary>
        /// Rebuilds the shown set around the nearest item instead of using Begin..End. With
        /// MaxDisplayCount 6 and an even item count, offsets 0..3 and -1..-2 are shown, which is
        /// six items. The old display list is purged of anything not in the new set and then
        /// replaced by it.
        /// </summary>
        protected override void UpdateVisibleItems()
        {
            // An empty list has nothing to lay out or show.
            if (m_ItemList.Count <= 0)
                return;

            RefreshInfiniteLoop();

            var lMidIndex = ItemCloserToPosition(m_ItemContainer.LocalPosition).Index;
            var lDisplayedCount = Mathf.RoundToInt(m_Config.MaxDisplayCount*0.5f);

            //build a new list
            m_Indexing.New(m_ItemList.Count - 1, lMidIndex);
            var lVisibleItems = new List<IVirtualScrollItemMetaData>();
            for (var i = 0; i <= lDisplayedCount; ++i)
            {
                GetMetaData(i).ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Displayed);
                lVisibleItems.Add(GetMetaData(i));
            }

            for (int lLast = m_ItemList.Count % 2 == 1 ? -(lDisplayedCount + 1) : -lDisplayedCount, i = -1; i > lLast; --i)
            {
                GetMetaData(i).ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Displayed);
                lVisibleItems.Add(GetMetaData(i));
            }

            //remove old items
            for (var i = m_DisplayList.Count - 1; i >= 0; --i)
            {
                if (lVisibleItems.Contains(m_DisplayList[i]))
                    continue;

                m_DisplayList[i].ChangeState(VirtualScrollListEnum.EScrollItemInfoState.Hidden);
                m_DisplayList.RemoveAt(i);
            }

            //switch to new one
            m_DisplayList = lVisibleItems;

            //put back to normal
            m_Indexing.New(m_ItemList.Count - 1, 0);
        }

        /// <summary>
        /// Targets within MaxHeight of the container use the base full scan. Farther targets step
        /// outward from the item nearest the container, in a direction chosen by comparing y first
        /// and then x.
        /// </summary>
        public override Vector2 ItemPositionCloserTo(Vector2 aPosition)
        {
            if (Vector2.Distance(aPosition, m_ItemContainer.LocalPosition) < m_ItemContainer.MaxHeight)
            {
                return base.ItemPositionCloserTo(aPosition);
            }

            if (aPosition.y < m_ItemContainer.LocalPosition.y)
            {
                // Steps to lower offsets, placing each new rect at the last rect's y plus the new
                // item's height plus padding.
                return GetItemPosition(a => --a, a => a.y, (aAdjacent, aItemSize, aRect)
                    => new Rect
                    {
                        x = aRect.x,
                        y = aAdjacent + aItemSize + m_Config.PaddingBetweenItems,
                        width = aRect.width,
                        height = aItemSize
                    }, a => a.Height, a => Mathf.Abs(aPosition.y + a.y));
            }
            if (aPosition.y > m_ItemContainer.LocalPosition.y)
            {
                // Steps to higher offsets, placing each new rect at the last rect's y minus its
                // height minus padding.
                return GetItemPosition(a => ++a, a => a.y - a.height, (aAdjacent, aItemSize, aRect)
                    => new Rect
                    {
                        x = aRect.x,
                        y = aAdjacent - m_Config.PaddingBetweenItems,
                        width = aRect.width,
                        height = aItemSize
                    }, a => a.Height, a => Mathf.Abs(aPosition.y + a.y));
            }
            if (aPosition.x < m_ItemContainer.LocalPosition.x)
            {
                return GetItemPosition(a => ++a, a => a.x, (aAdjacent, aItemSize, aRect)
                    => new Rect
                    {
                        x = aAdjacent + aItemSize + m_Config.PaddingBetweenItems,
                        y = aRect.y,
                        width = aItemSize,
                        height = aRect.height
                    }, a => a.Width, a => Mathf.Abs(aPosition.x + a.x));
            }
            if (aPosition.x > m_ItemContainer.LocalPosition.x)
            {
                return GetItemPosition(a => --a, a => a.x - a.width, (aAdjacent, aItemSize, aRect)
                                                                          =>
                    new Rect
                    {
                        x = aAdjacent - m_Config.PaddingBetweenItems,
                        y = aRect.y,
                        width = aItemSize,
                        height = aRect.height
                    }, a => a.Width, a => Mathf.Abs(aPosition.x + a.x));
            }

            return base.ItemPositionCloserTo(aPosition);
        }

        //check shortest distance of [aPosition from item[n and item[n+1]]] until there's no improvement
        protected virtual Vector2 GetItemPosition(Func<int, int> aIndexUpdate, Func<Rect, float> aAdjacentValue,
            Func<float, float, Rect, Rect> aNewRect, Func<IVirtualScrollItemMetaData, float> aItemSize, Func<Rect, float> aDistance)
        {
            Vector2 lPosition;

            var lNextItem = 0;
            var lItem = ItemCloserToPosition(m_ItemContainer.LocalPosition);
            // Offsets index 0 to the nearest item, so aIndexUpdate can walk one step at a time
            // from it.
            m_Indexing.New(m_ItemList.Count - 1, lItem.Index);

            var previousDistance = float.MaxValue;
            var lastVerifiedRect = lItem.Bounds;
            while (true)
            {
                lNextItem = aIndexUpdate(lNextItem);
                var lAdjacentValue = aAdjacentValue(lastVerifiedRect);
                lItem = GetMetaData(lNextItem);
                var newRect = aNewRect(lAdjacentValue, aItemSize(lItem), lastVerifiedRect);
                var distance = aDistance(newRect);

                if (distance > previousDistance)
                {
                    lPosition = lastVerifiedRect.position;
                    break;
                }

                previousDistance = distance;
                lastVerifiedRect = newRect;
            }

            // Restores the plain mapping before returning, as the base lookups expect.
            m_Indexing.New(m_ItemList.Count - 1, 0);

            return lPosition;
        }
    }
}
