/*
 * Serves as the base for scroll behaviours of a virtual scroll list. Init pulls the item
 * container, the scroller and the list controller out of the config. The entry and object lookups
 * search the list for an index and hand it to the subclass's ScrollTo(int). Edge and vector
 * targets go straight to the scroller. Subclasses decide how an index, a float position or a
 * percent becomes a scroll.
 */
using UnityEngine;

namespace BelmeZa
{
    public abstract class AbstractScrollBehaviour : AbstractScrolllistBehaviour, IScrollBehaviour,
        IVirtualScrollListComponent
    {
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IVirtualScrollerController m_Scroller;
        protected IVirtualScrollListController m_ItemList;

        [Init]
        public override void Init(IVirtualScrollListConfig aConfig)
        {
            base.Init(aConfig);
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();
            m_ItemList = m_Config.ScrollList<IVirtualScrollListController>();
        }

        protected override void OnDestroy()
        {
            m_ItemContainer = null;
            m_Scroller = null;
            m_ItemList = null;
            base.OnDestroy();
        }

        #region IVirtualScrollListComponent_implementation

        /// <summary>
        /// Scans the list from index 0 and scrolls to the first item whose Entry matches aModel. If
        /// no item matches, nothing happens.
        /// </summary>
        public virtual void ScrollTo(IVirtualScrollEntry aModel)
        {
            for (int i = 0, j = m_ItemList.Count; i < j; ++i)
            {
                if (m_ItemList[i].Entry != aModel)
                {
                    continue;
                }

                ScrollTo(i);
                break;
            }
        }

        /// <summary>
        /// Uses the same search as ScrollTo(IVirtualScrollEntry), but compares each item's Data
        /// with aObject.
        /// </summary>
        public virtual void ScrollToObject(object aObject)
        {
            for (int i = 0, j = m_ItemList.Count; i < j; ++i)
            {
                if (m_ItemList[i].Data != aObject)
                {
                    continue;
                }

                ScrollTo(i);
                break;
            }
        }

        /// <summary>
        /// Forwards with aImmediate set to false, so callers that don't care about timing get the
        /// two-argument path.
        /// </summary>
        public virtual void ScrollTo(VirtualScrollListEnum.EScrollTo aValue)
        {
            ScrollTo(false, aValue);
        }

        public virtual void ScrollTo(Vector3 aValue)
        {
            ScrollTo(false, aValue);
        }

        public virtual void ScrollTo(bool aImmediate, Vector3 aValue)
        {
            m_Scroller.ScrollTo(aValue);
        }

        public virtual void ScrollTo(bool aImmediate, VirtualScrollListEnum.EScrollTo aValue)
        {
            m_Scroller.ScrollTo(aValue);
        }
        #endregion //IVirtualScrollListComponent_implementation

        /// <summary>
        /// Implemented by subclasses; both lookup overloads above end here once they have found an
        /// index.
        /// </summary>
        public abstract void ScrollTo(int aIndex);
        public abstract void ScrollTo(float aPosition);
        public abstract void ScrollToPercent(float aPercent);
    }
}
