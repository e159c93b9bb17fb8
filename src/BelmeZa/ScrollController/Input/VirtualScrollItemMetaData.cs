/*
 * Each record holds the layout of one entry in the virtual list. It owns a Rect whose position is
 * the item's center and whose size is the item's size, and it derives edges and half-sizes from
 * that Rect. SetTarget can attach an item component: it unpools the item with this record and
 * raises OnTargetSet, and later position changes are pushed to the attached item. SizeChanged is
 * raised with Index on every size update, and StateChanged is raised only when the state actually
 * changes.
 */
using System;
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollItemMetaData : IVirtualScrollItemMetaData, IDestroyable
    {
        /// <summary>
        /// Rect is a struct, so Bounds returns a copy; changes must go through m_Bounds directly,
        /// as SetPosition and UpdateSize do.
        /// </summary>
        private Rect m_Bounds;

        #region Implementation of IVirtualScrollItemMetaData

        public event Action<int> SizeChanged;

        public event Action<IVirtualScrollItemMetaData> StateChanged;

        public event Action<IVirtualScrollItemMetaData> OnTargetSet;

        public virtual IVirtualScrollItem Target { get; private set; }

        public virtual IVirtualScrollEntry Entry { get; set; }

        public void ChangeState(VirtualScrollListEnum.EScrollItemInfoState aState)
        {
            if (State == aState)
                return;//Avoid unnecessary state change

            State = aState;
            StateChanged.SafeInvoke(this);
        }

        public virtual Rect Bounds
        {
            get { return m_Bounds; }
        }

        public virtual int Index { get; set; }

        public virtual VirtualScrollListEnum.EScrollItemInfoState State { get; private set; }

        #endregion

        /// <summary>
        /// This overload raises SizeChanged, while the two-argument Init leaves the size at zero
        /// and raises nothing.
        /// </summary>
        public virtual void Init(Vector2 aSize, IVirtualScrollEntry aEntry, int aIndex)
        {
            Entry = aEntry;
            // Resetting to an empty Rect makes a reused record drop its previous position and size
            // before the new size is applied.
            m_Bounds = new Rect();
            Index = aIndex;
            UpdateSize(aSize);
        }

        public void Destroy()
        {
            OnTargetSet = null;
            SizeChanged = null;
            // Destroying the record also destroys the attached item before dropping the reference.
            if (Target.IsNotNull())
                Target.Destroy();
            Target = null;
            Entry = null;
        }

        public virtual void Init(IVirtualScrollEntry aEntry, int aIndex)
        {
            Entry = aEntry;
            m_Bounds = new Rect();
            Index = aIndex;
        }

        #region Implementation of IVirtualItemHolder

        public virtual void SetTarget(IVirtualScrollItem aTarget)
        {
            // Passing null detaches the current item without notifying it or raising OnTargetSet.
            Target = aTarget;
            if (Target.IsNull())
                return;
            // UnPool runs before OnTargetSet, so listeners see the item already bound to this
            // record and sized.
            Target.UnPool(this);
            OnTargetSet.SafeInvoke(this);
        }

        public virtual void SetX(float aX)
        {
            // SetX keeps the current y and still pushes the whole position to the target.
            SetPosition(aX, Bounds.position.y);
        }

        public virtual void SetY(float aY)
        {
            SetPosition(Bounds.position.x, aY);
        }

        public virtual void SetPosition(float aX, float aY)
        {
            m_Bounds.position = new Vector2(aX, aY);
            // Without a target, only the stored bounds change; SetTarget does not push the stored
            // position to a newly attached item.
            if (Target.IsNotNull())
                Target.UpdatePosition(Bounds.position);
        }

        public virtual void UpdateSize(Vector2 aSize)
        {
            m_Bounds.size = aSize;
            // SizeChanged carries Index, so Index must be set before the first size update, as
            // Init does.
            SizeChanged.SafeInvoke(Index);
        }

        #endregion

        #region Computation

        public virtual Vector2 Size
        {
            get { return Bounds.size; }
        }

        public virtual Vector2 Position
        {
            get { return Bounds.position; }
        }

        public virtual float Width
        {
            get { return Size.x; }
        }

        public virtual float HalfWidth
        {
            get { return Width * 0.5f; }
        }

        public virtual float Height
        {
            get { return Size.y; }
        }

        public virtual float HalfHeight
        {
            get { return Height * 0.5f; }
        }

        /// <summary>
        /// Edges assume the position is the center. Example: size (100, 40) at (50, -20) gives Left
        /// 0, Right 100, Top 0 and Bottom -40.
        /// </summary>
        public virtual float Left
        {
            get { return Bounds.position.x - HalfWidth; }
        }

        public virtual float Right
        {
            get { return Bounds.position.x + HalfWidth; }
        }

        public virtual float Top
        {
            get { return Bounds.position.y + HalfHeight; }
        }

        public virtual float Bottom
        {
            get { return Bounds.position.y - HalfHeight; }
        }

        public virtual object Data
        {
            // This throws a NullReferenceException when Entry is null, for example after Destroy.
            get { return Entry.Data; }
        }
        #endregion
    }
}
