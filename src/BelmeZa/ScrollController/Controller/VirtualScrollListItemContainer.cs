/*
 * Keeps the list's moving content: Init takes the list controller from the config, bounds are
 * computed over every entry of that controller rather than only over the displayed children, and
 * the scroller moves the content through TranslateTo. Displayed items enter through AddChild and
 * are placed under this transform once their meta data has a target. Each LateUpdate recomputes
 * the bounds and raises BoundChanged when they differ from the last ones reported. Init must run
 * before LateUpdate does any work, since the children list stays null until then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    /// <summary>
    /// The moving content of the scroll list. Its bounds are those of all the entries of the list (in its local space),
    /// the displayed items are its children, and the scroller moves it.
    /// </summary>
    public class VirtualScrollListItemContainer : UnityBehaviour, IVirtualScrollListItemContainer
    {
        protected IVirtualScrollListConfig m_Config;
        protected IVirtualScrollListController m_ItemList;
        protected List<IVirtualScrollItemMetaData> m_Children;
        /// <summary>
        /// Bounds last reported; set in Init so that the first LateUpdate fires only if the bounds
        /// changed after Init.
        /// </summary>
        protected Rect m_LastBounds;

        #region Implement IVirtualScrollListItemContainer

        public event Action BoundChanged;

        public event Action PositionChanged;

        public event Action StopMovingRequested;

        public virtual Vector3 LocalPosition
        {
            get { return transform.localPosition; }
        }

        public virtual float MaxTop
        {
            get { return Bounds.yMax; }
        }

        public virtual float MaxBottom
        {
            get { return Bounds.yMin; }
        }

        public virtual float MaxLeft
        {
            get { return Bounds.xMin; }
        }

        public virtual float MaxRight
        {
            get { return Bounds.xMax; }
        }

        public virtual float MaxHeight
        {
            get { return Bounds.height; }
        }

        public virtual float MaxWidth
        {
            get { return Bounds.width; }
        }

        /// <summary>
        /// Edge in the parent's space: a container at local y -200 with MaxTop 0 gives CurrentTop
        /// -200.
        /// </summary>
        public virtual float CurrentTop
        {
            get { return LocalPosition.y + MaxTop; }
        }

        public virtual float CurrentBottom
        {
            get { return LocalPosition.y + MaxBottom; }
        }

        public virtual float CurrentLeft
        {
            get { return LocalPosition.x + MaxLeft; }
        }

        public virtual float CurrentRight
        {
            get { return LocalPosition.x + MaxRight; }
        }

        /// <summary>
        /// Duplicates are ignored; a target set later is placed through the event, and one already
        /// set is placed at once.
        /// </summary>
        public virtual void AddChild(IVirtualScrollItemMetaData aMetaData)
        {
            if (m_Children.Contains(aMetaData))
                return;

            m_Children.Add(aMetaData);
            aMetaData.OnTargetSet += ChildOnTargetSet;
            if (aMetaData.Target.IsNotNull())
                ChildOnTargetSet(aMetaData);
        }

        /// <summary>
        /// Only unsubscribes: the target keeps its parent and position.
        /// </summary>
        public virtual void RemoveChild(IVirtualScrollItemMetaData aMetaData)
        {
            if (!m_Children.Remove(aMetaData))
                return;

            aMetaData.OnTargetSet -= ChildOnTargetSet;
        }

        /// <summary>
        /// Raising PositionChanged only on a real move keeps listeners from reacting to a repeated
        /// position.
        /// </summary>
        public virtual void TranslateTo(Vector3 aPosition)
        {
            if (transform.localPosition == aPosition)
                return;

            transform.localPosition = aPosition;
            PositionChanged.SafeInvoke();
        }

        /// <summary>
        /// Moves nothing itself; whatever listens to StopMovingRequested decides how to stop.
        /// </summary>
        public virtual void StopMoving()
        {
            StopMovingRequested.SafeInvoke();
        }

        #endregion

        #region Implement IVirtualScrollListComponent

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
            m_ItemList = m_Config.ScrollList<IVirtualScrollListController>();
            m_Children = new List<IVirtualScrollItemMetaData>();
            m_LastBounds = Bounds;
        }

        #endregion

        /// <summary>
        /// Bounds of all the entries of the list, in the local space of the container.
        /// </summary>
        protected virtual Rect Bounds
        {
            get
            {
                // With no entries the bounds are an empty Rect at the origin.
                if (m_ItemList.IsNull() || m_ItemList.Count == 0)
                    return new Rect();

                // Starting from the opposite extremes lets the first entry set all four edges.
                float lLeft = float.MaxValue;
                float lRight = float.MinValue;
                float lTop = float.MinValue;
                float lBottom = float.MaxValue;
                for (int i = 0, iMax = m_ItemList.Count; i < iMax; ++i)
                {
                    IVirtualScrollItemMetaData lMetaData = m_ItemList[i];
                    lLeft = Mathf.Min(lLeft, lMetaData.Left);
                    lRight = Mathf.Max(lRight, lMetaData.Right);
                    lTop = Mathf.Max(lTop, lMetaData.Top);
                    lBottom = Mathf.Min(lBottom, lMetaData.Bottom);
                }

                // Rect takes the bottom as y: entries (left 0, right 100, top 0, bottom -50) and
                // (0, 100, -50, -120) give x 0, y -120, width 100, height 120.
                return new Rect(lLeft, lBottom, lRight - lLeft, lTop - lBottom);
            }
        }

        protected virtual void ChildOnTargetSet(IVirtualScrollItemMetaData aMetaData)
        {
            // Parenting first means the position is applied in this container's local space.
            aMetaData.Target.SetParent(transform);
            aMetaData.Target.UpdatePosition(aMetaData.Position);
        }

        /// <summary>
        /// The entries are laid out during the frame: tell once per frame when their bounds changed.
        /// </summary>
        protected virtual void LateUpdate()
        {
            // Guards frames before Init and after OnDestroy.
            if (m_Children.IsNull())
                return;

            Rect lBounds = Bounds;
            if (lBounds == m_LastBounds)
                return;

            m_LastBounds = lBounds;
            BoundChanged.SafeInvoke();
        }

        protected override void OnDestroy()
        {
            // Unsubscribing keeps meta data that outlives this component from calling back into
            // it.
            if (m_Children.IsNotNull())
            {
                for (int i = 0; i < m_Children.Count; ++i)
                    m_Children[i].OnTargetSet -= ChildOnTargetSet;
            }

            BoundChanged = null;
            PositionChanged = null;
            StopMovingRequested = null;
            m_Children = null;
            m_ItemList = null;
            m_Config = null;
            base.OnDestroy();
        }
    }
}
