/*
 * Extends an NGUI drag-and-drop item so that a drag can be forwarded to another item, can start
 * from a copy of the object, and raises C# events. OnDragStart filters the gesture first: it
 * ignores touch id -2, disabled items, items already holding a touch, frozen scroll-list entries
 * and moves that break the restriction. With cloneOnDrag, the copy takes over the touch and is
 * marked with its origin. When mDragAndDropSource is set, each callback passes straight to that
 * item. DragStarted fires after the base start, and DragStopped fires before the base release.
 */
using System;
using UnityEngine;

public class DragAndDropItem : UIDragDropItem
{
    /// <summary>
    /// When set, Start makes this the transform the base class moves, so dragging this item moves
    /// another object.
    /// </summary>
    public Transform mTarget;
    /// <summary>
    /// When set, each drag callback here is passed to this item and does nothing locally.
    /// </summary>
    public DragAndDropItem mDragAndDropSource;
    private DragAndDropItem mClonedFrom;

    public DragAndDropItem ClonedFrom
    {
        get { return mClonedFrom; }
        private set
        {
            if (mClonedFrom != value)
            {
                mClonedFrom = value;
            }
        }
    }

    /// <summary>
    /// True only on copies made in OnDragStart, which sets mClonedFrom directly.
    /// </summary>
    public bool IsClone
    {
        get { return ClonedFrom != null; }
    }

    protected override void Start()
    {
        base.Start();
        if (mTarget != null)
        {
            mTrans = mTarget;
        }
    }

    protected override void OnDragStart()
    {
        // protect against double event with unity overriding touch id.
        if (UICamera.currentTouchID == -2)
        {
            return;
        }
        // A mTouchID other than int.MinValue means OnDragDropStart already recorded a touch, so a
        // second start is ignored.
        if (!enabled || mTouchID != int.MinValue)
        {
            return;
        }

        if (mDragAndDropSource != null)
        {
            mDragAndDropSource.OnDragStart();
            return;
        }
        else
        {
            //On conserve la base de unity pour le drag
            ScrollableRendererDrag l_Scrollrenderer = GetComponent<ScrollableRendererDrag>();

            if (l_Scrollrenderer != null)
            {
                object l_modelScroll = l_Scrollrenderer.DataModel;
                int l_indexChildren = l_Scrollrenderer.m_ScrollList.FindIndexInChildren(l_modelScroll);

                // A negative index means the model wasn't found; with m_QtyIndexFreezeStart = 2,
                // entries 0 and 1 can't be dragged.
                if (l_indexChildren < 0 || l_indexChildren < l_Scrollrenderer.m_ScrollList.m_QtyIndexFreezeStart)
                {
                    return;
                }
            }
        }

        if (restriction != Restriction.None)
        {
            if (restriction == Restriction.Horizontal)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                // Horizontal drags start only if sideways motion is at least the vertical motion,
                // so a delta of (3,5) is rejected.
                if (Mathf.Abs(totalDelta.x) < Mathf.Abs(totalDelta.y))
                {
                    return;
                }
            }
            else if (restriction == Restriction.Vertical)
            {
                Vector2 totalDelta2 = UICamera.currentTouch.totalDelta;
                if (Mathf.Abs(totalDelta2.x) > Mathf.Abs(totalDelta2.y))
                {
                    return;
                }
            }
            else if (restriction == Restriction.PressAndHold && mPressTime + pressAndHoldDelay > RealTime.time)
            {
                return;
            }
        }

        if (cloneOnDrag)
        {
            GameObject go = NGUITools.AddChild(transform.parent.gameObject, gameObject);
            go.transform.localPosition = transform.localPosition;
            go.transform.localRotation = transform.localRotation;
            go.transform.localScale = transform.localScale;

            UIButtonColor bc = go.GetComponent<UIButtonColor>();
            if (bc != null) bc.defaultColor = GetComponent<UIButtonColor>().defaultColor;

            // The touch now drags the copy, so later move and release events go to it instead of
            // this item.
            UICamera.currentTouch.dragged = go;

            ScrollableRendererDrag sR = go.GetComponent<ScrollableRendererDrag>();
            if (sR != null && sR.UIDragCameras != null)
            {
                for (int i = 0; i < sR.UIDragCameras.Length; i++)
                {
                    Destroy(sR.UIDragCameras[i]);
                }
            }

            // With a ScrollableRendererDrag, the copy marked is the item it references. Start is
            // called directly so mTarget is applied before the drag begins.
            DragAndDropItem l_clone = sR != null ? sR.m_DragAndDropItem : go.GetComponent<DragAndDropItem>();
            l_clone.mClonedFrom = this;
            l_clone.Start();
            l_clone.OnDragDropStart();
        }
        else
        {
            OnDragDropStart();
        }

    }

    protected override void OnDragDropStart()
    {
        if (UICamera.currentTouchID == -2)
        {
            return;
        }
        // Stores the touch id that the mTouchID check in OnDragStart reads.
        mTouchID = UICamera.currentTouchID;

        if (mDragAndDropSource != null)
        {
            mDragAndDropSource.OnDragDropStart();
            return;
        }

        base.OnDragDropStart();

        if (DragStarted != null)
        {
            DragStarted();
        }
    }

    protected override void OnDragDropMove(Vector3 delta)
    {
        if (UICamera.currentTouchID == -2)
        {
            return;
        }
        if (mDragAndDropSource != null)
        {
            mDragAndDropSource.OnDragDropMove(delta);
            return;
        }

        base.OnDragDropMove(delta);

        if (DragMoved != null)
        {
            DragMoved(delta);
        }
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        // protect against double event with unity overriding touch id.
        if (UICamera.currentTouchID == -2)
        {
            return;
        }
        if (mDragAndDropSource != null)
        {
            mDragAndDropSource.OnDragDropRelease(surface);
            return;
        }

        if (DragStopped != null)
        {
            DragStopped();
        }

        base.OnDragDropRelease(surface);
    }

    public event Action DragStarted;
    public event Action<Vector3> DragMoved;
    public event Action DragStopped;
}
