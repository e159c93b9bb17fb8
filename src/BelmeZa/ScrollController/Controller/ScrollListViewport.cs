/*
 * This viewport reads the mask's RectTransform and exposes its edges and size, shrunk by the
 * configured paddings, in the rect's local coordinates. Init must run before any edge or size
 * property is read, because those properties dereference the config and rect that Init stores.
 * Start sets IsReady and raises Ready once, so listeners can wait until Unity has started the
 * component.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    public class ScrollListViewport : UnityBehaviour, IScrollListViewport, IVirtualScrollListComponent
    {
        protected IVirtualScrollListConfig m_Config;
        protected RectTransform m_RectTransformRef;

        #region Implement IScrollListViewport

        public event Action Ready;

        public virtual bool IsReady { get; private set; }

        #endregion

        #region Implement IVirtualScrollListComponent

        public virtual void Init(IVirtualScrollListConfig aConfig)
        {
            m_Config = aConfig;
            // The explicit cast throws if the configured mask transform is not a RectTransform.
            m_RectTransformRef = (RectTransform)m_Config.MaskTransform;
        }

        protected override void OnDestroy()
        {
            // Clearing the event drops the references this component holds to its subscribers.
            Ready = null;
            m_Config = null;
            m_RectTransformRef = null;
            base.OnDestroy();
        }

        public virtual float Top
        {
            get { return m_RectTransformRef.rect.yMax - m_Config.PaddingTop; }
        }

        public virtual float Bottom
        {
            get { return m_RectTransformRef.rect.yMin + m_Config.PaddingBottom; }
        }

        public virtual float Left
        {
            get { return m_RectTransformRef.rect.xMin + m_Config.PaddingLeft; }
        }

        public virtual float Right
        {
            get { return m_RectTransformRef.rect.xMax - m_Config.PaddingRight; }
        }

        public virtual float Height
        {
            // Example: a rect height of 500 with top padding 20 and bottom padding 30 gives 450,
            // which equals Top minus Bottom.
            get { return m_RectTransformRef.rect.height - (m_Config.PaddingTop + m_Config.PaddingBottom); }
        }

        public virtual float Width
        {
            get { return m_RectTransformRef.rect.width - (m_Config.PaddingLeft + m_Config.PaddingRight); }
        }

        public virtual Vector2 Center
        {
            // Center ignores padding, so with unequal paddings it is not the midpoint of
            // Left/Right or Top/Bottom.
            get { return m_RectTransformRef.rect.center; }
        }

        #endregion

        public virtual void Start()
        {
            IsReady = true;
            // Subscribers added after Start never receive Ready and must check IsReady instead.
            if (Ready != null)
                Ready();
        }
    }
}
