/*
 * This Unity component displays one visible row. The list lends it metadata through UnPool, which
 * also resizes the RectTransform to the metadata's size, and takes it back through Pool, which
 * clears the metadata. Positions arrive through UpdatePosition as local positions under the parent
 * set by SetParent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    public class VirtualScrollItem : UnityBehaviour, IVirtualScrollItem, IDestroyable
    {
        /// <summary>
        /// The field is public so it can be set per item; IsDraggable only exposes it for reading.
        /// </summary>
        public bool m_IsDraggable;

        protected virtual RectTransform RectTransform
        {
            // The cast throws if this GameObject has a plain Transform instead of a RectTransform.
            get { return (RectTransform)transform; }
        }

        protected override void OnDestroy()
        {
            Destroy();
            base.OnDestroy();
        }

        public void Destroy()
        {
            MetaData = null;
        }

        #region IVirtualScrollItem implementation

        public IVirtualScrollItemMetaData MetaData { get; private set; }

        public virtual Vector2 Size
        {
            get { return new Vector2(RectTransform.rect.width, RectTransform.rect.height); }
        }

        public virtual void UpdatePosition(Vector2 aPosition)
        {
            // Assigning a Vector2 to localPosition sets z to 0.
            transform.localPosition = aPosition;
        }

        public virtual bool IsDraggable
        {
            get { return m_IsDraggable; }
        }

        public virtual void Pool()
        {
            MetaData = null;
        }

        public virtual void UnPool(IVirtualScrollItemMetaData aMetaData)
        {
            MetaData = aMetaData;
            // sizeDelta equals the rect size only when the anchors coincide; otherwise Size reads
            // back a different value.
            RectTransform.sizeDelta = aMetaData.Size;
        }

        public virtual void SetParent(Transform aParent)
        {
            // Passing false keeps the local position, rotation and scale instead of preserving
            // world placement.
            transform.SetParent(aParent, false);
        }
        #endregion
    }
}
