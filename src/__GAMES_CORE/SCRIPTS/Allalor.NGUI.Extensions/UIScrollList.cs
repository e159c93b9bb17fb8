/*
 * Shows a long list of data entries in an NGUI view by moving a dedicated camera over a strip of
 * items. Only a window of renderer objects is kept alive, and these are recycled from per-template
 * pools. InitScrollList stores the entries and starts PoolModel, which fills the pools and copies
 * each template's bounds to its entries. PoolModel then hands over to InitProgressive, which lays
 * out positions and attaches renderers over several frames before EndInitScroll raises the
 * completion event. After initialization, each LateUpdate finds the entry nearest the camera and
 * slides the window with AddEndModel or AddBeginModel. AddEntry, InsertEntry, RemoveEntry and
 * Clear edit the list later, and two flags keep the scrollbar and camera from echoing each other.
 */
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Items follow one another along one axis: rightward for Horizontal, downward (decreasing local y)
/// for Vertical, with the cross-axis placement taken from m_PostionInView. Only entries from
/// IndexStart to IndexEnd hold a renderer. Every other entry keeps just its data, bounds and
/// computed position.
/// </summary>
[AddComponentMenu("NGUI/Interaction/UIScrollList"), Serializable]
public class UIScrollList : UIWidgetContainer
{
    /// <summary>
    /// Size of the renderer window. Add and remove paths set it to the entry count, and the
    /// QtyToDisplay setter clamps it to m_QtyMaxDisplay.
    /// </summary>
    protected int m_QtyToDisplay;
    [HideInInspector]
    public int m_Columns;
    /// <summary>
    /// Entry the list should show first after initialization, already clamped into the list range
    /// by InitScrollList.
    /// </summary>
    protected int m_IndexInit;
    [HideInInspector]
    public int m_Lines;
    protected int m_IndexStart;
    /// <summary>
    /// How close, in entries, the center may come to a window edge before a renderer is recycled to
    /// the other edge. It is half the requested display quantity, so 9 gives 4.
    /// </summary>
    protected int m_BufferIndex;
    /// <summary>
    /// Upper limit for the window size, taken from a_QtyToDisplay in InitScrollList. AddEntry and
    /// InsertEntry also grow a template pool only while its count is below this value.
    /// </summary>
    protected int m_QtyMaxDisplay;
    /// <summary>
    /// Entry whose span along the scroll axis contains the camera position. RefreshPosition derives
    /// every other entry's position outward from this one.
    /// </summary>
    protected int m_IndexCenter;
    /// <summary>
    /// Spring speed for the scroll to m_IndexInit at the end of initialization. Zero means the
    /// window is built directly around that entry with no animation.
    /// </summary>
    protected float m_VelocityScrollToInit;
    protected float m_InitPositionCam = float.NaN;
    protected Vector2 m_SizeScrollList = Vector2.zero;
    protected Vector2 m_SizeViewPort = Vector2.zero;
    protected Vector3 m_LastCamPos = Vector3.zero;
    protected bool m_InitDone;
    protected bool m_InitScrollDone;
    protected bool m_InitScrollStart;
    /// <summary>
    /// Set just before code writes the scrollbar value, so the onChange callback that follows does
    /// not move the camera back. OnChangeValueScrollBar clears it when it swallows that callback.
    /// </summary>
    protected bool m_IgnoreScrollbarEvent;
    /// <summary>
    /// Set while the user drives the scrollbar, so camera moves during that drag do not write back
    /// into the scrollbar. The scrollbar's drag-finished event clears it.
    /// </summary>
    protected bool m_IgnoreScrollUpdate;
    /// <summary>
    /// True only while Clear runs; RefreshPositionDisplay stops moving renderers while it is set.
    /// </summary>
    protected bool m_ClearProcessActive;
    protected bool m_IgnoreConstraint;
    /// <summary>
    /// Every data entry in list order, whether or not it currently has a renderer.
    /// </summary>
    protected List<UIScrollList.ChildData> m_Children = new List<UIScrollList.ChildData>();
    /// <summary>
    /// Renderer pools keyed by template. Each pool holds inactive renderers parked under
    /// m_PoolTrans, plus the bounds that all entries of that template use for layout.
    /// </summary>
    protected Dictionary<RData, UIScrollList.PoolData> m_PoolModel = new Dictionary<RData, UIScrollList.PoolData>();
    /// <summary>
    /// Cross-axis offset as a fraction of the viewport size, read by SetPosition. For example, 0.1
    /// in a 600 unit tall view moves horizontally scrolled items 60 units.
    /// </summary>
    public float m_OffsetPosition;
    public bool m_KeepWithinPanel;
    public bool m_CenterOnChild;
    public bool m_AllowLayerAlteration;
    /// <summary>
    /// Drag scale given to the camera's drag component on the scroll axis only; Awake leaves the
    /// other axis at zero.
    /// </summary>
    public float m_VelocityScroll = 1f;
    public bool m_HideInactive = true;
    public Camera m_Cam;
    public UIScrollBar m_ScrollBar;
    public UIWidget m_OptionalGuideRef;
    public UIDragScrollCamera m_SwapDragScrollObject;
    public UIScrollList.Arrangement m_DirectionScroll;
    public UIScrollList.Direction m_PostionInView;
    public UIScrollList.Alignment m_Alignment;
    public UIScrollList.ShowCondition m_ShowScrollBars;
    public bool m_AutoFreezeDrag = true;
    public Vector2 m_Padding = Vector2.zero;
    /// <summary>
    /// Renderers PoolModel instantiates before waiting a frame. With 10 here and 10 renderers per
    /// template, it waits once, after the tenth.
    /// </summary>
    public int m_ItemsPooledPerFrame = 10;
    /// <summary>
    /// Pacing for InitProgressive, counted on absolute entry indexes: it waits a frame whenever the
    /// index plus one is a multiple of this value.
    /// </summary>
    public int m_ItemsListedPerFrame = 10;
    protected RData m_DatasPanel;
    protected UIPanel m_Panel;
    protected SpringPosition m_SpringPosition;
    protected UIDraggableScrollCamera m_DraggableCam;
    protected UIViewport m_Viewport;
    protected Transform m_CamTrans;
    /// <summary>
    /// Container for idle renderers, created by Awake as a sibling of the list under its parent, so
    /// parked renderers do not move with the list.
    /// </summary>
    protected Transform m_PoolTrans;
    protected Transform m_Trans;
    protected Action m_OnEndInitScroll;
    /// <summary>
    /// Callback from the latest InitScrollList call, kept so the next call can unsubscribe it
    /// before subscribing its own.
    /// </summary>
    private Action m_CallbackEndInit;
    protected Action<int> m_OnCenterIndexChanged;
    protected UIScreen m_MyScreen;
    protected UIRoot m_Root;
    /// <summary>
    /// Camera culling mask saved while InitScrollList blanks it (when m_AllowLayerAlteration is
    /// set); EndInitScroll restores it.
    /// </summary>
    protected LayerMask m_LayerMaskCam;
    private LogWrapper mLog = BelmeZa.Debug.GetLogger(typeof(UIScrollList));

    public event Action OnEndInitScroll
    {
        add
        {
            this.m_OnEndInitScroll = this.m_OnEndInitScroll + value;
        }
        remove
        {
            this.m_OnEndInitScroll = this.m_OnEndInitScroll - value;
        }
    }

    public event Action<int> OnCenterIndexChanged
    {
        add
        {
            this.m_OnCenterIndexChanged = this.m_OnCenterIndexChanged + value;
        }
        remove
        {
            this.m_OnCenterIndexChanged = this.m_OnCenterIndexChanged - value;
        }
    }

    public bool InitDone
    {
        get
        {
            return this.m_InitDone;
        }
    }

    /// <summary>
    /// Forwards to the camera's drag component found in Awake. Writing the current value does
    /// nothing.
    /// </summary>
    public bool FreezeDrag
    {
        get
        {
            return this.m_DraggableCam.FreezeDrag;
        }
        set
        {
            if (value == this.m_DraggableCam.FreezeDrag)
            {
                return;
            }
            this.m_DraggableCam.FreezeDrag = value;
        }
    }

    /// <summary>
    /// The getter and setter go through virtual GetIndexCenter and SetIndexCenter, so subclasses
    /// can redirect both. Setting the current value is skipped.
    /// </summary>
    public int IndexCenter
    {
        get
        {
            return this.GetIndexCenter();
        }
        set
        {
            if (value == this.m_IndexCenter)
            {
                return;
            }
            this.SetIndexCenter(value);
        }
    }

    /// <summary>
    /// Reads the cached size from the last RefreshValueDimensions, which SetScrollbars calls, not a
    /// fresh measurement.
    /// </summary>
    public float SizePixelScroll
    {
        get
        {
            return (this.m_DirectionScroll != UIScrollList.Arrangement.Horizontal ? this.m_SizeScrollList.y : this.m_SizeScrollList.x);
        }
    }

    public float SizePixelView
    {
        get
        {
            return (this.m_DirectionScroll != UIScrollList.Arrangement.Horizontal ? this.m_SizeViewPort.y : this.m_SizeViewPort.x);
        }
    }

    public List<UIScrollList.ChildData> Children
    {
        get
        {
            return this.m_Children;
        }
    }

    /// <summary>
    /// First entry inside the renderer window, or null when the list is empty.
    /// </summary>
    public UIScrollList.ChildData FirstRenderer
    {
        get
        {
            UIScrollList.ChildData result = null;
            if (this.Children.Count > 0)
            {
                result = this.Children[this.IndexStart];
            }
            return result;
        }
    }

    /// <summary>
    /// Last entry of the whole list, or null when the list is empty. It has a renderer only when
    /// the window reaches the list's end.
    /// </summary>
    public UIScrollList.ChildData LastRenderer
    {
        get
        {
            UIScrollList.ChildData result = null;
            if (this.Children.Count > 0)
            {
                result = this.Children[this.Children.Count - 1];
            }
            return result;
        }
    }

    /// <summary>
    /// Spacing between items along x. Unless the root uses fixed-size scaling, m_Padding.x is a
    /// fraction of the viewport camera's pixel height: 0.02 at 1080 pixels gives 21.6. Without a
    /// viewport the padding is 0.
    /// </summary>
    public float PaddingX
    {
        get
        {
            if (this.m_Viewport != null)
            {
                if (this.Root.scalingStyle != UIRoot.Scaling.FixedSize)
                {
                    return this.m_Padding.x * this.m_Viewport.sourceCamera.pixelHeight;
                }
                return this.m_Padding.x;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Same rule as PaddingX for the y spacing, also scaled by the camera's pixel height rather
    /// than its width.
    /// </summary>
    public float PaddingY
    {
        get
        {
            if (this.m_Viewport != null)
            {
                if (this.Root.scalingStyle != UIRoot.Scaling.FixedSize)
                {
                    return this.m_Padding.y * this.m_Viewport.sourceCamera.pixelHeight;
                }
                return this.m_Padding.y;
            }
            return 0f;
        }
    }

    /// <summary>
    /// Fetched lazily from the camera. The scroll methods read it only after SpringPosition.Begin
    /// has run, and that call adds the component when it is missing.
    /// </summary>
    protected SpringPosition SpringPos
    {
        get
        {
            if (this.m_SpringPosition == null)
            {
                this.m_SpringPosition = this.m_Cam.gameObject.GetComponent<SpringPosition>();
            }
            return this.m_SpringPosition;
        }
    }

    public UIViewport ViewPort
    {
        get
        {
            return this.m_Viewport;
        }
    }

    public int IndexStartDisplay
    {
        get
        {
            return this.IndexStart;
        }
    }

    public int IndexEndDisplay
    {
        get
        {
            return this.IndexEnd;
        }
    }

    /// <summary>
    /// True once EndInitScroll has run and until Clear. InitDone only reports that Init ran from
    /// Start.
    /// </summary>
    public bool IsInitialized
    {
        get
        {
            return this.m_InitScrollDone;
        }
    }

    public virtual bool IgnoreConstraint
    {
        get
        {
            return this.m_IgnoreConstraint;
        }
    }

    protected int IndexEnd
    {
        get
        {
            return this.GetIndexEnd();
        }
    }

    protected virtual int IndexStart
    {
        get
        {
            return this.m_IndexStart;
        }
        set
        {
            if (value == this.m_IndexStart)
            {
                return;
            }
            this.SetIndexStart(value);
        }
    }

    /// <summary>
    /// The setter compares with the stored value before clamping. With a maximum of 7, setting 20
    /// stores 7.
    /// </summary>
    protected int QtyToDisplay
    {
        get
        {
            return this.m_QtyToDisplay;
        }
        set
        {
            if (value == this.m_QtyToDisplay)
            {
                return;
            }
            this.m_QtyToDisplay = Mathf.Min(value, this.m_QtyMaxDisplay);
        }
    }

    /// <summary>
    /// Integer half of the window size, so 9 gives 4; it is used to center the initial window on
    /// the start entry.
    /// </summary>
    protected int HalfQtyTodisplay
    {
        get
        {
            return this.m_QtyToDisplay / 2;
        }
    }

    /// <summary>
    /// Scales the offset by the viewport height unless the root uses fixed-size scaling.
    /// </summary>
    protected float OffsetPosition
    {
        get
        {
            float result = this.m_OffsetPosition;
            if (this.Root.scalingStyle != UIRoot.Scaling.FixedSize)
            {
                result = this.m_OffsetPosition * this.m_SizeViewPort.y;
            }
            return result;
        }
    }

    protected virtual int GetIndexCenter()
    {
        return this.m_IndexCenter;
    }

    /// <summary>
    /// Last index of the renderer window: start plus window size minus one, so start 3 with 9 shown
    /// gives 11. It logs an error when the window is smaller than both the entry count and
    /// m_QtyMaxDisplay.
    /// </summary>
    protected virtual int GetIndexEnd()
    {
        if (this.m_Children.Count > 0 && this.QtyToDisplay < Mathf.Min(this.m_Children.Count, this.m_QtyMaxDisplay))
        {
            this.mLog.Error("Error in qty display ");
        }
        return this.m_IndexStart + this.QtyToDisplay - 1;
    }

    protected virtual void SetIndexCenter(int a_IndexCenter)
    {
        this.m_IndexCenter = a_IndexCenter;
    }

    protected virtual void SetIndexStart(int a_IndexStart)
    {
        this.m_IndexStart = a_IndexStart;
    }

    /// <summary>
    /// Screen whose camera list receives the list camera; subclasses may return another one.
    /// </summary>
    protected virtual UIScreen GetScreenRef()
    {
        return NGUITools.FindInParents<UIScreen>(base.gameObject);
    }

    /// <summary>
    /// Cached on first use, searched upward from the list transform, so it needs Awake to have set
    /// m_Trans.
    /// </summary>
    protected UIRoot Root
    {
        get
        {
            if (this.m_Root == null)
            {
                this.m_Root = NGUITools.FindInParents<UIRoot>(this.m_Trans);
            }
            return this.m_Root;
        }
    }

    /// <summary>
    /// Runs before Start calls Init. It creates the pool container beside the list and wires the
    /// camera's drag and viewport components. It needs the list to have a parent, and the camera to
    /// carry the drag component. Without m_Cam it only logs a warning.
    /// </summary>
    protected virtual void Awake()
    {
        this.m_Trans = base.transform;
        this.m_PoolTrans = NGUITools.AddChild(this.m_Trans.parent.gameObject).transform;
        this.m_PoolTrans.name = "PoolScroll";
        if (this.m_Cam != null)
        {
            this.m_DraggableCam = this.m_Cam.GetComponent<UIDraggableScrollCamera>();
            this.m_Viewport = this.m_Cam.GetComponent<UIViewport>();
            this.m_CamTrans = this.m_DraggableCam.transform;
            Vector2 scale = Vector2.zero;
            if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
            {
                scale.x = this.m_VelocityScroll;
            }
            else
            {
                scale.y = this.m_VelocityScroll;
            }
            this.m_DraggableCam.scale = scale;
            // Gives the drag component a back reference to this list.
            this.m_DraggableCam.ScrollRef = this;
        }
        else
        {
            this.mLog.Warn("ScrollList need DraggableCam set to work.");
        }
    }

    protected virtual void Start()
    {
        this.Init();
    }

    /// <summary>
    /// Registers the list camera with the screen found above the panel and with the one from
    /// GetScreenRef, adding it only when it is not already listed. In play mode it also measures
    /// sizes and hooks up the scrollbar.
    /// </summary>
    protected virtual void Init()
    {
        this.m_Panel = NGUITools.FindInParents<UIPanel>(base.gameObject);
        if (this.m_Cam != null)
        {
            UIScreen screen = NGUITools.FindInParents<UIScreen>(this.m_Panel.gameObject);
            if (screen != null && !screen.m_ScreenCameras.Contains(this.m_Cam))
            {
                screen.m_ScreenCameras.Add(this.m_Cam);
            }
        }
        this.m_MyScreen = this.GetScreenRef();
        if (this.m_MyScreen != null && !this.m_MyScreen.m_ScreenCameras.Contains(this.m_Cam))
        {
            this.m_MyScreen.m_ScreenCameras.Add(this.m_Cam);
        }
        if (Application.isPlaying)
        {
            this.RefreshValueDimensions();
            if (this.m_ScrollBar != null)
            {
                EventDelegate.Add(this.m_ScrollBar.onChange, new EventDelegate.Callback(this.OnChangeValueScrollBar));
                this.m_ScrollBar.onDragFinished += new UIScrollBar.OnDragFinished(this.OnDragFinishedValueScrollBar);
                // At this point the list is empty, so AllRenderCanBeDisplay returns true and the
                // bar starts opaque. With OnlyIfDrag, FadeScrollBar then fades it out while
                // nothing moves.
                if (this.m_ShowScrollBars == UIScrollList.ShowCondition.Always || this.AllRenderCanBeDisplay())
                {
                    this.m_ScrollBar.alpha = 1f;
                }
                else
                {
                    this.m_ScrollBar.alpha = 0f;
                }
                this.SetScrollbars();
            }
        }
        this.m_InitDone = true;
    }

    /// <summary>
    /// Clear returns and destroys every renderer. The camera is then removed from the screen it was
    /// registered with.
    /// </summary>
    protected virtual void OnDestroy()
    {
        this.Clear();
        if (this.m_ScrollBar != null)
        {
            this.m_ScrollBar.onDragFinished -= new UIScrollBar.OnDragFinished(this.OnDragFinishedValueScrollBar);
        }
        if (this.m_MyScreen != null && this.m_MyScreen.m_ScreenCameras.Contains(this.m_Cam))
        {
            this.m_MyScreen.m_ScreenCameras.Remove(this.m_Cam);
        }
    }

    /// <summary>
    /// Runs only after initialization and with at least one entry. UpdateDynamicModel is called
    /// before SetIndexCenter because it reads the old center from m_IndexCenter to count how many
    /// steps the center moved.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (this.m_InitScrollDone && this.m_Children.Count > 0)
        {
            int indexCenter = this.GetUpdateModelCenter();
            if (this.m_IndexCenter != indexCenter)
            {
                this.UpdateDynamicModel(indexCenter);
                this.SetIndexCenter(indexCenter);
                if (this.m_OnCenterIndexChanged != null)
                {
                    this.m_OnCenterIndexChanged(this.IndexCenter);
                }
            }
            // The camera moves through dragging or springs. Each new position updates the
            // scrollbar through OnPanelChange, and the last position is remembered for the next
            // frame.
            if (this.m_CamTrans.localPosition != this.m_LastCamPos)
            {
                this.OnPanelChange();
                this.m_LastCamPos = this.m_CamTrans.localPosition;
            }
        }
        // Runs every frame, even before initialization, so the OnlyIfDrag fade keeps working.
        this.FadeScrollBar();
    }

    /// <summary>
    /// Recomputes every entry position from the center, then moves each displayed renderer onto its
    /// entry's new position. It stops early if Clear starts meanwhile.
    /// </summary>
    protected virtual void RefreshPositionDisplay()
    {
        this.RefreshPosition();
        for (int i = 0; i < this.QtyToDisplay; i++)
        {
            if (this.m_ClearProcessActive)
            {
                break;
            }
            if (this.m_Children[this.IndexStart + i] != null && this.m_Children[this.IndexStart + i].m_Model != null)
            {
                this.m_Children[this.IndexStart + i].m_Model.transform.localPosition = this.m_Children[this.IndexStart + i].m_Position;
            }
        }
    }

    /// <summary>
    /// Needs m_Children[m_IndexCenter].m_Position to be set already. It walks backward from the
    /// center, placing each entry before its successor, then forward, placing each after its
    /// predecessor. With zero or one entry nothing changes.
    /// </summary>
    protected virtual void RefreshPosition()
    {
        if (this.Children.Count <= 1)
        {
            return;
        }
        // The bound check lets a center past the end still lay out the entries that exist.
        for (int i = this.m_IndexCenter - 1; i >= 0; i--)
        {
            if (i < this.m_Children.Count)
            {
                this.m_Children[i].m_Position = this.RepositionVariableSize(i, true);
            }
        }
        for (int i = this.m_IndexCenter + 1; i < this.m_Children.Count; i++)
        {
            this.m_Children[i].m_Position = this.RepositionVariableSize(i, false);
        }
    }

    /// <summary>
    /// Returns a position whose scroll-axis value is zero and whose cross-axis value follows
    /// m_PostionInView. Example: horizontal scrolling, Down_Right, a 600 unit tall view, an item of
    /// half height 50 and offset 0 gives y = -300 + 50 = -250, so the item's lower edge touches the
    /// view bottom.
    /// </summary>
    protected virtual Vector3 SetPosition(Bounds a_Bounds)
    {
        Vector3 result = Vector3.zero;
        if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
        {
            if (this.m_PostionInView == UIScrollList.Direction.Down_Right)
            {
                result.y = -1f * (this.m_SizeViewPort.y / 2f) + (a_Bounds.extents.y + this.m_OffsetPosition * this.m_SizeViewPort.y);
            }
            else if (this.m_PostionInView == UIScrollList.Direction.Up_Left)
            {
                result.y = this.m_SizeViewPort.y / 2f - (a_Bounds.extents.y + this.m_OffsetPosition * this.m_SizeViewPort.y);
            }
            else
            {
                result.y = this.m_OffsetPosition * this.m_SizeViewPort.y;
            }
        }
        else if (this.m_PostionInView == UIScrollList.Direction.Down_Right)
        {
            result.x = -1f * (this.m_SizeViewPort.x / 2f) + (a_Bounds.extents.x + this.m_OffsetPosition * this.m_SizeViewPort.x);
        }
        else if (this.m_PostionInView == UIScrollList.Direction.Up_Left)
        {
            result.x = this.m_SizeViewPort.x / 2f - (a_Bounds.extents.x + this.m_OffsetPosition * this.m_SizeViewPort.x);
        }
        else
        {
            result.x = this.m_OffsetPosition * this.m_SizeViewPort.x;
        }
        return result;
    }

    /// <summary>
    /// Places entry a_Index against a neighbour whose position is already known: its successor when
    /// a_PositionOnStart is true, otherwise its predecessor. The gap is the neighbour's half size,
    /// plus padding, plus the entry's own half size. Vertically, a predecessor at y 0 with half
    /// height 50, padding 10 and own half height 40 gives y = -100. Index 0 with false has no
    /// neighbour, nor has the last index with true.
    /// </summary>
    protected virtual Vector3 RepositionVariableSize(int a_Index, bool a_PositionOnStart)
    {
        UIScrollList.ChildData childData = this.m_Children[a_Index];
        Bounds bounds = childData.m_Bounds;
        Vector3 result = Vector3.zero;
        Vector3 neighbourPosition = Vector3.zero;
        int neighbourIndex = (!a_PositionOnStart) ? (a_Index - 1) : (a_Index + 1);
        neighbourPosition = this.m_Children[neighbourIndex].m_Position;
        result = this.SetPosition(bounds);
        if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
        {
            result.x = ((!a_PositionOnStart) ? (neighbourPosition.x + this.m_Children[neighbourIndex].m_Bounds.extents.x + this.PaddingX + this.m_Children[a_Index].m_Bounds.extents.x) : (neighbourPosition.x - this.m_Children[neighbourIndex].m_Bounds.extents.x - this.PaddingX - this.m_Children[a_Index].m_Bounds.extents.x));
        }
        else
        {
            result.y = ((!a_PositionOnStart) ? (neighbourPosition.y - this.m_Children[neighbourIndex].m_Bounds.extents.y - this.PaddingY - this.m_Children[a_Index].m_Bounds.extents.y) : (neighbourPosition.y + this.m_Children[neighbourIndex].m_Bounds.extents.y + this.PaddingY + this.m_Children[a_Index].m_Bounds.extents.y));
        }
        return result;
    }

    /// <summary>
    /// The signed difference between the old and new center sets how many one-step recycles run.
    /// Moving from center 5 to 8 gives -3, so AddEndModel runs three times. Each call checks the
    /// buffer itself, so fewer renderers may move than steps.
    /// </summary>
    protected virtual void UpdateDynamicModel(int a_IndexCenter)
    {
        int centerShift = this.m_IndexCenter - a_IndexCenter;
        if (centerShift < 0)
        {
            for (int i = centerShift; i < 0; i++)
            {
                this.AddEndModel(a_IndexCenter);
            }
        }
        else
        {
            for (int j = centerShift; j > 0; j--)
            {
                this.AddBeginModel(a_IndexCenter);
            }
        }
    }

    /// <summary>
    /// Recycles the first renderer to the end when the new center is within m_BufferIndex of
    /// IndexEnd and entries remain past the window. Example: 9 shown, buffer 4, window 0..8, center
    /// 5 gives 8 - 5 = 3 &lt; 4, so entry 0 loses its renderer and the window becomes 1..9. The
    /// removal must come before IndexStart moves, because IndexEnd is derived from IndexStart.
    /// </summary>
    protected virtual void AddEndModel(int a_IndexCenter)
    {
        if (this.IndexEnd - a_IndexCenter < this.m_BufferIndex && this.IndexEnd < this.m_Children.Count - 1)
        {
            this.RemoveItemInternal(this.IndexStart);
            this.IndexStart++;
            ScrollableRenderer renderer = this.GetModelIndexFromPool(this.IndexEnd);
            this.AddItemInternal(this.IndexEnd, renderer, false);
        }
    }

    /// <summary>
    /// Mirror of AddEndModel. It pools the renderer at IndexEnd before IndexStart drops, for the
    /// same reason, then places the new first renderer before its successor.
    /// </summary>
    protected virtual void AddBeginModel(int a_IndexCenter)
    {
        if (a_IndexCenter - this.IndexStart < this.m_BufferIndex && this.IndexStart > 0)
        {
            this.RemoveItemInternal(this.IndexEnd);
            this.IndexStart--;
            ScrollableRenderer renderer = this.GetModelIndexFromPool(this.IndexStart);
            this.AddItemInternal(this.IndexStart, renderer, true);
        }
    }

    /// <summary>
    /// Compares the camera position on the scroll axis with the current center's span, then steps
    /// until it finds the span that contains the camera. Vertical y is negated so it grows downward
    /// like GetBorderPos. Example: items at y 0, -100, -200, half heights 45, padding 10. Entry 1
    /// spans 50 to 150, a camera at y -260 gives 260, and the search moves to entry 2, the last.
    /// </summary>
    protected virtual int GetUpdateModelCenter()
    {
        int indexCenter = this.m_IndexCenter;
        float camPosition = 0f;
        Vector2 borderPos = this.GetBorderPos(indexCenter);
        camPosition = ((this.m_DirectionScroll != UIScrollList.Arrangement.Horizontal) ? (this.m_CamTrans.localPosition.y * -1f) : this.m_CamTrans.localPosition.x);
        if (camPosition < borderPos.x && indexCenter > 0)
        {
            indexCenter--;
            while (indexCenter > 0)
            {
                if (camPosition > this.GetBorderPos(indexCenter).x)
                {
                    break;
                }
                indexCenter--;
            }
        }
        else if (camPosition > borderPos.y && indexCenter < this.m_Children.Count - 1)
        {
            indexCenter++;
            while (indexCenter < this.m_Children.Count - 1)
            {
                if (camPosition < this.GetBorderPos(indexCenter).y)
                {
                    break;
                }
                indexCenter++;
            }
        }
        return indexCenter;
    }

    /// <summary>
    /// The half size includes half the padding, so neighbouring spans meet without a gap. An index
    /// past the list returns (0, 0).
    /// </summary>
    protected virtual Vector2 GetBorderPos(int a_Index)
    {
        Vector2 result = Vector2.zero;
        float position = 0f;
        float halfSize = 0f;
        if (a_Index < this.m_Children.Count)
        {
            if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
            {
                position = this.m_Children[a_Index].m_Position.x;
                halfSize = this.m_Children[a_Index].m_Bounds.extents.x + this.PaddingX * 0.5f;
            }
            else
            {
                position = this.m_Children[a_Index].m_Position.y * -1f;
                halfSize = this.m_Children[a_Index].m_Bounds.extents.y + this.PaddingY * 0.5f;
            }
            result.x = position - halfSize;
            result.y = position + halfSize;
        }
        return result;
    }

    /// <summary>
    /// Each overload passes on to the five-argument version, using zero start, zero velocity or no
    /// callback as defaults.
    /// </summary>
    public virtual void InitScrollList(int a_QtyToDisplay, List<DataModelScroll> a_DatasModel)
    {
        this.InitScrollList(0, 0, a_QtyToDisplay, a_DatasModel, null);
    }

    public virtual void InitScrollList(int a_QtyToDisplay, List<DataModelScroll> a_DatasModel, Action a_CallbackEndInit)
    {
        this.InitScrollList(0, 0, a_QtyToDisplay, a_DatasModel, a_CallbackEndInit);
    }

    public virtual void InitScrollList(int a_IndexStart, int a_QtyToDisplay, List<DataModelScroll> a_DatasModel)
    {
        this.InitScrollList(a_IndexStart, 0, a_QtyToDisplay, a_DatasModel, null);
    }

    public virtual void InitScrollList(int a_IndexStart, int a_QtyToDisplay, List<DataModelScroll> a_DatasModel, Action a_CallbackEndInit)
    {
        this.InitScrollList(a_IndexStart, 0, a_QtyToDisplay, a_DatasModel, a_CallbackEndInit);
    }

    public virtual void InitScrollList(int a_IndexStart, int a_Velocity, int a_QtyToDisplay, List<DataModelScroll> a_DatasModel)
    {
        this.InitScrollList(a_IndexStart, a_Velocity, a_QtyToDisplay, a_DatasModel, null);
    }

    /// <summary>
    /// Only one initialization may be running or completed; Clear is needed between two lists. This
    /// call records the entries, resets camera and list to the origin, and restarts PoolModel.
    /// Renderers appear on later frames, so callers wait for OnEndInitScroll or IsInitialized.
    /// </summary>
    public virtual void InitScrollList(int a_IndexStart, int a_Velocity, int a_QtyToDisplay, List<DataModelScroll> a_DatasModel, Action a_CallbackEndInit)
    {
        if (this.m_InitScrollStart || this.m_InitScrollDone)
        {
            this.mLog.Error("Try to start two Initscroll at the same time, clear the scrollList is init befor or check multiple call! ", this);
            return;
        }
        this.m_InitScrollStart = true;
        if (this.m_AllowLayerAlteration)
        {
            this.m_LayerMaskCam = this.m_Cam.cullingMask;
            // A zero mask keeps the camera from drawing while items are built over several frames.
            this.m_Cam.cullingMask = 0;
        }
        if (this.m_ScrollBar != null && a_DatasModel.Count <= 0)
        {
            this.m_ScrollBar.foregroundWidget.gameObject.SetActive(false);
        }
        this.m_DraggableCam.CenterOnChild = this.m_CenterOnChild;
        this.m_QtyMaxDisplay = a_QtyToDisplay;
        // This runs after m_QtyMaxDisplay is set, so the clamp uses the new maximum: 40 entries
        // with 9 requested gives a window of 9.
        this.QtyToDisplay = a_DatasModel.Count;
        // The start is capped at the last entry: 12 on a 5-entry list gives 4, and an empty list
        // gives 0.
        this.m_IndexInit = Mathf.Min(a_IndexStart, Mathf.Max(0, a_DatasModel.Count - 1));
        this.m_IndexCenter = 0;
        this.IndexStart = 0;
        this.m_BufferIndex = a_QtyToDisplay / 2;
        // Unsubscribes the previous call's callback first, so repeated initializations do not
        // stack callbacks.
        this.m_OnEndInitScroll -= this.m_CallbackEndInit;
        this.m_CallbackEndInit = a_CallbackEndInit;
        this.m_OnEndInitScroll += a_CallbackEndInit;
        this.m_VelocityScrollToInit = (float)a_Velocity;
        this.m_IgnoreScrollbarEvent = true;
        this.m_CamTrans.localPosition = Vector3.zero;
        this.m_Trans.localPosition = Vector3.zero;
        for (int i = 0; i < a_DatasModel.Count; i++)
        {
            this.m_Children.Add(new UIScrollList.ChildData(default(Bounds), null, a_DatasModel[i]));
        }
        // A coroutine started by name is stopped by name, so any PoolModel still running from
        // before is ended first.
        base.StopCoroutine("PoolModel");
        base.StartCoroutine("PoolModel");
    }

    /// <summary>
    /// Runs across frames. It collects the distinct templates in first-seen order, then fills each
    /// template's pool with inactive renderers, waiting a frame after every m_ItemsPooledPerFrame.
    /// The first renderer's bounds become the layout bounds of every entry using that template, so
    /// all entries of one template share one size.
    /// </summary>
    protected virtual IEnumerator PoolModel()
    {
        this.m_PoolModel = new Dictionary<RData, UIScrollList.PoolData>();
        List<RData> models = new List<RData>();
        for (int i = 0; i < this.m_Children.Count; i++)
        {
            if (!models.Contains(this.m_Children[i].m_DataModel.m_PanelScrollRef))
            {
                models.Add(this.m_Children[i].m_DataModel.m_PanelScrollRef);
            }
        }
        int index = 0;
        while (index < models.Count)
        {
            if (!this.m_PoolModel.ContainsKey(models[index]))
            {
                List<ScrollableRenderer> poolObject = new List<ScrollableRenderer>();
                // The bound is inclusive: a window of 9 creates 10 renderers per template.
                for (int idx = 0; idx <= this.QtyToDisplay; idx++)
                {
                    ScrollableRenderer tmpObject = this.GeneratePoolModel(models[index]);
                    if ((idx + 1) % this.m_ItemsPooledPerFrame == 0)
                    {
                        yield return null;
                    }
                    poolObject.Add(tmpObject);
                }
                if (poolObject.Count > 0)
                {
                    UIScrollList.PoolData pool = new UIScrollList.PoolData(poolObject[0].RendererBoundsRefresh, poolObject);
                    this.m_PoolModel.Add(models[index], pool);
                }
                else
                {
                    this.mLog.Error("[IGLOO] UiScrollList : Error add " + models[index] + " To ScollList pool;");
                }
            }
            index++;
        }
        // Every entry receives its template's reference bounds. InitProgressive needs these for
        // layout.
        for (int i = 0; i < this.m_Children.Count; i++)
        {
            this.m_Children[i].m_Bounds = this.m_PoolModel[this.m_Children[i].m_DataModel.m_PanelScrollRef].m_BoundsRef;
        }
        this.InitProgress();
        yield break;
    }

    protected virtual void InitProgress()
    {
        base.StartCoroutine("InitProgressive");
    }

    /// <summary>
    /// Waits one frame, then lays out and attaches renderers. With a nonzero init velocity the
    /// window is built around entry 0 and EndInitScroll springs to m_IndexInit. Otherwise the
    /// window is built around m_IndexInit directly.
    /// </summary>
    protected virtual IEnumerator InitProgressive()
    {
        yield return null;
        if (this.Children.Count > 0)
        {
            int indexInit = (this.m_VelocityScrollToInit == 0f) ? this.m_IndexInit : 0;
            this.m_Children[indexInit].m_Position = this.SetPosition(this.m_Children[indexInit].m_Bounds);
            this.m_IndexCenter = indexInit;
            // Example with 20 entries and 9 shown: init 18 gives 18 + 4 past the end, so start =
            // 20 - 9 = 11 and the window is 11..19. Init 6 gives start 2 and window 2..10. A
            // negative start is raised to 0 on the next line.
            int start = (indexInit + this.HalfQtyTodisplay >= this.Children.Count) ? (this.Children.Count - this.m_QtyMaxDisplay) : (indexInit - this.HalfQtyTodisplay);
            this.IndexStart = Mathf.Max(0, start);
            this.RefreshPosition();
            // The init entry sits at scroll position 0 and the camera was reset to 0, so that
            // entry starts centered unless Border alignment pulls the camera toward an end.
            this.SetAlignmentScroll();
            // The first renderer uses its stored position instead of RepositionVariableSize, which
            // for index 0 would look for a predecessor at -1.
            this.AddItemInternalInit(this.IndexStart, this.GetModelIndexFromPool(this.IndexStart));
            for (int i = this.IndexStart + 1; i <= this.IndexEnd; i++)
            {
                ScrollableRenderer renderer = this.GetModelIndexFromPool(i);
                this.AddItemInternal(i, renderer, false);

                if ((i + 1) % m_ItemsListedPerFrame == 0)
                {
                    yield return null;
                }
            }
        }
        this.EndInitScroll();
        yield break;
    }

    /// <summary>
    /// Marks the list usable, which turns on LateUpdate recycling and scrollbar input. It then
    /// refreshes drag freezing and the scrollbar, springs to the start entry if asked, and raises
    /// the completion event before restoring the camera mask. m_InitScrollStart is cleared last.
    /// </summary>
    protected virtual void EndInitScroll()
    {
        this.m_InitScrollDone = true;
        this.CheckAutoFreezeDrag();
        this.SetScrollbars();
        if (this.m_VelocityScrollToInit > 0f && this.Children.Count > 0)
        {
            this.ScrollTo(this.m_IndexInit, this.m_VelocityScrollToInit);
        }
        if (this.m_OnEndInitScroll != null)
        {
            this.m_OnEndInitScroll();
        }
        if (this.m_AllowLayerAlteration)
        {
            this.m_Cam.cullingMask = (int)this.m_LayerMaskCam;
        }
        this.m_InitScrollStart = false;
    }

    /// <summary>
    /// For Border alignment, keeps the list ends against the view edges. In a vertical 600 unit
    /// view with the first entry at y 0 and half height 50, the offset is -250. An init entry above
    /// -250 puts the camera at -250, so the first entry's top meets the view top. The test against
    /// the last entry keeps the camera from showing space past the end. Center alignment leaves the
    /// camera as it is.
    /// </summary>
    protected virtual void SetAlignmentScroll()
    {
        if (this.m_Alignment == UIScrollList.Alignment.Border)
        {
            Vector3 localPosition = this.m_CamTrans.localPosition;
            float borderOffset = 0f;
            this.m_SizeViewPort = this.GetSizeView();
            if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
            {
                borderOffset = this.m_SizeViewPort.x / 2f - this.m_Children[0].m_Bounds.extents.x;
                if (this.m_Children[this.m_IndexInit].m_Position.x < this.m_Children[0].m_Position.x + borderOffset)
                {
                    localPosition.x = this.m_Children[0].m_Position.x + borderOffset;
                }
                else if (this.m_Children[this.m_IndexInit].m_Position.x > this.m_Children[this.Children.Count - 1].m_Position.x - borderOffset)
                {
                    localPosition.x = this.m_Children[this.Children.Count - 1].m_Position.x - borderOffset;
                }
            }
            else
            {
                borderOffset = this.m_SizeViewPort.y / 2f * -1f + this.m_Children[0].m_Bounds.extents.y;
                if (this.m_Children[this.m_IndexInit].m_Position.y > this.m_Children[0].m_Position.y + borderOffset)
                {
                    localPosition.y = this.m_Children[0].m_Position.y + borderOffset;
                }
                else if (this.m_Children[this.m_IndexInit].m_Position.y < this.m_Children[this.Children.Count - 1].m_Position.y - borderOffset)
                {
                    localPosition.y = this.m_Children[this.Children.Count - 1].m_Position.y - borderOffset;
                }
            }
            this.m_CamTrans.localPosition = localPosition;
        }
    }

    /// <summary>
    /// Order matters: the renderer is parented first, then placed against its neighbour, and only
    /// then does SetModel copy that position into the entry.
    /// </summary>
    protected virtual void AddItemInternal(int a_Index, ScrollableRenderer a_ModelObject, bool a_PositionOnStart)
    {
        this.ParentModel(a_ModelObject);
        a_ModelObject.transform.localPosition = this.RepositionVariableSize(a_Index, a_PositionOnStart);
        this.SetModel(a_Index, a_ModelObject);
    }

    /// <summary>
    /// Used when the entry has no placed neighbour: the renderer takes the position already stored
    /// on the entry.
    /// </summary>
    protected virtual void AddItemInternalInit(int a_Index, ScrollableRenderer a_ModelObject)
    {
        this.ParentModel(a_ModelObject);
        a_ModelObject.transform.localPosition = this.m_Children[a_Index].m_Position;
        this.SetModel(a_Index, a_ModelObject);
    }

    /// <summary>
    /// Detaches the renderer from its entry before pooling it, so the entry no longer points at a
    /// pooled object.
    /// </summary>
    protected virtual void RemoveItemInternal(int a_Index)
    {
        ScrollableRenderer renderer = this.m_Children[a_Index].m_Model;
        this.m_Children[a_Index].m_Model = null;
        this.PushRendererOnPool(renderer);
    }

    /// <summary>
    /// Setting transform.parent keeps world scale, so the local scale is saved and restored to keep
    /// the renderer's own scale under the list.
    /// </summary>
    protected virtual void ParentModel(ScrollableRenderer a_ModelObject)
    {
        Vector3 localScale = a_ModelObject.transform.localScale;
        a_ModelObject.transform.parent = base.transform;
        a_ModelObject.transform.localScale = localScale;
    }

    /// <summary>
    /// OnUnPool receives the entry's data object so the renderer can show it.
    /// </summary>
    protected virtual void SetModel(int a_Index, ScrollableRenderer a_ModelObject)
    {
        UIScrollList.ChildData childData = this.m_Children[a_Index];
        childData.m_Model = a_ModelObject;
        childData.m_Position = a_ModelObject.transform.localPosition;
        a_ModelObject.OnUnPool(childData.m_DataModel.m_InfoModel);
    }

    public void ScrollToFirst(float a_Velocity)
    {
        if (this.m_Children.Count > 0)
        {
            this.ScrollTo(0, a_Velocity, null);
        }
    }

    public void ScrollToLast(float a_Velocity)
    {
        if (this.m_Children.Count > 0)
        {
            this.ScrollTo(this.m_Children.Count - 1, a_Velocity, null);
        }
    }

    /// <summary>
    /// The target is clamped to the list: on a 10-entry list, adding 3 to center 8 targets entry 9.
    /// </summary>
    public void ScrollIncrement(int a_Increment, float a_Velocity)
    {
        if (this.m_Children.Count > 0)
        {
            this.ScrollTo(Mathf.Clamp(this.IndexCenter + a_Increment, 0, this.Children.Count - 1), a_Velocity, null);
        }
    }

    public void ScrollTo(int a_Index, float a_Velocity)
    {
        this.ScrollTo(a_Index, a_Velocity, null);
    }

    public void ScrollTo(object a_Object, float a_Velocity)
    {
        this.ScrollTo(a_Object, a_Velocity, null);
    }

    /// <summary>
    /// Matches entries by reference equality of their data object. If none matches, nothing happens
    /// and no warning is logged.
    /// </summary>
    public void ScrollTo(object a_Object, float a_Velocity, SpringPosition.OnFinished a_Callaback)
    {
        Predicate<UIScrollList.ChildData> match = (UIScrollList.ChildData x) => x.m_DataModel.m_InfoModel == a_Object;
        int index = this.m_Children.FindIndex(match);
        if (index >= 0)
        {
            this.ScrollTo(index, a_Velocity, a_Callaback);
        }
    }

    /// <summary>
    /// Springs the camera so the entry sits at the view center, clamped to CamBorderConstraint.
    /// Vertically the first entry has the highest y, so the last-entry border is the minimum and
    /// the first-entry border the maximum. Each call replaces the spring's finished callback, so
    /// null clears an earlier one. An index out of range only logs a warning.
    /// </summary>
    public virtual void ScrollTo(int a_Index, float a_Velocity, SpringPosition.OnFinished a_Callaback)
    {
        if (a_Index < this.m_Children.Count && a_Index >= 0)
        {
            Vector2 border = this.CamBorderConstraint();
            Vector3 targetPosition = Vector3.zero;
            if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
            {
                targetPosition = new Vector3(Mathf.Clamp(this.Children[a_Index].m_Position.x, border.x, border.y), this.m_CamTrans.localPosition.y, this.m_CamTrans.localPosition.z);
            }
            else
            {
                float y = (this.Children.Count != 1) ? Mathf.Clamp(this.Children[a_Index].m_Position.y, border.y, border.x) : (-Mathf.Clamp(this.Children[a_Index].m_Position.y, border.y, border.x));
                targetPosition = new Vector3(this.m_CamTrans.localPosition.x, y, this.m_CamTrans.localPosition.z);
            }

            SpringPosition.Begin(this.m_CamTrans.gameObject, targetPosition, a_Velocity);
            // The target was built in local coordinates, so the spring must not treat it as a
            // world position.
            this.SpringPos.worldSpace = false;
            this.SpringPos.onFinished = a_Callaback;
            return;
        }
        this.mLog.Warn("[IGLOO] ScrollList: Try to scroll to index " + a_Index + " but is out List");
    }

    /// <summary>
    /// Uses the same clamp and spring as the index version, but for a raw local coordinate on the
    /// scroll axis. It needs at least one entry, because CamBorderConstraint reads the first and
    /// last.
    /// </summary>
    public virtual void ScrollTo(float a_LocalPosition, float a_Velocity, SpringPosition.OnFinished a_Callaback)
    {
        Vector2 border = this.CamBorderConstraint();
        Vector3 targetPosition = Vector3.zero;
        if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
        {
            targetPosition = new Vector3(Mathf.Clamp(a_LocalPosition, border.x, border.y), this.m_CamTrans.localPosition.y, this.m_CamTrans.localPosition.z);
        }
        else
        {
            targetPosition = new Vector3(this.m_CamTrans.localPosition.x, Mathf.Clamp(a_LocalPosition, border.y, border.x), this.m_CamTrans.localPosition.z);
        }
        SpringPosition.Begin(this.m_CamTrans.gameObject, targetPosition, a_Velocity);
        this.SpringPos.worldSpace = false;
        this.SpringPos.onFinished = a_Callaback;
    }

    /// <summary>
    /// Places the entry against one view edge instead of the center: the camera moves half the view
    /// minus half the entry away from it. Horizontally, Down_Left in a 1000 unit view with an item
    /// at x 2000 of half width 100 gives camera x 2400, so the item's left edge meets the view's
    /// left edge. Unlike ScrollTo, the target is not clamped.
    /// </summary>
    public virtual void ScrollToWithAlignment(int a_Index, float a_Velocity, UIScrollList.AlignmentScroll a_Direction, SpringPosition.OnFinished a_Callaback)
    {
        if (a_Index < this.m_Children.Count && a_Index >= 0)
        {
            if (a_Direction == UIScrollList.AlignmentScroll.Center)
            {
                this.ScrollTo(a_Index, a_Velocity, a_Callaback);
            }
            else
            {
                float offset = 0f;
                float position = 0f;
                Vector3 targetPosition = Vector3.zero;
                if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
                {
                    offset = this.GetSizeView().x * 0.5f - this.m_Children[a_Index].m_Bounds.extents.x;
                    position = ((a_Direction != UIScrollList.AlignmentScroll.Down_Left) ? (this.m_Children[a_Index].m_Position.x - offset) : (this.m_Children[a_Index].m_Position.x + offset));
                    targetPosition = new Vector3(position, this.m_CamTrans.localPosition.y, this.m_CamTrans.localPosition.z);
                }
                else
                {
                    offset = this.GetSizeView().y * 0.5f - this.m_Children[a_Index].m_Bounds.extents.y;
                    position = ((a_Direction != UIScrollList.AlignmentScroll.Down_Left) ? (this.m_Children[a_Index].m_Position.y - offset) : (this.m_Children[a_Index].m_Position.y + offset));
                    targetPosition = new Vector3(this.m_CamTrans.localPosition.x, position, this.m_CamTrans.localPosition.z);
                }
                SpringPosition.Begin(this.m_CamTrans.gameObject, targetPosition, a_Velocity);
                this.SpringPos.worldSpace = false;
                this.SpringPos.onFinished = a_Callaback;
            }
        }
        else
        {
            this.mLog.Warn("[IGLOO] ScrollList: Try to scroll to index " + a_Index + " but is out List");
        }
    }

    /// <summary>
    /// Returns the camera limits as (first-entry side, last-entry side). With Center alignment they
    /// are the first and last entry positions, so either end can reach the view center. With Border
    /// they move inward by half the view minus half the first entry's size. Horizontally x is the
    /// minimum; vertically x is the maximum, because y falls along the list. The list must not be
    /// empty.
    /// </summary>
    protected virtual Vector2 CamBorderConstraint()
    {
        float x = 3.40282347E+38f;
        float y = 3.40282347E+38f;
        UIScrollList.ChildData firstChild = this.Children[0];
        UIScrollList.ChildData lastChild = this.Children[this.Children.Count - 1];
        if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
        {
            x = ((this.m_Alignment != UIScrollList.Alignment.Border) ? firstChild.m_Position.x : (firstChild.m_Position.x + this.m_SizeViewPort.x / 2f - firstChild.m_Bounds.extents.x));
            y = ((this.m_Alignment != UIScrollList.Alignment.Border) ? lastChild.m_Position.x : (lastChild.m_Position.x - this.m_SizeViewPort.x / 2f + firstChild.m_Bounds.extents.x));
        }
        else
        {
            x = ((this.m_Alignment != UIScrollList.Alignment.Border) ? firstChild.m_Position.y : (firstChild.m_Position.y - this.m_SizeViewPort.y / 2f + firstChild.m_Bounds.extents.y));
            y = ((this.m_Alignment != UIScrollList.Alignment.Border) ? lastChild.m_Position.y : (lastChild.m_Position.y + this.m_SizeViewPort.y / 2f - firstChild.m_Bounds.extents.y));
        }
        return new Vector2(x, y);
    }

    /// <summary>
    /// Appends an entry after initialization. The template pool gets one more renderer while it
    /// holds fewer than m_QtyMaxDisplay in total, and the new entry takes the pool's bounds.
    /// </summary>
    public virtual void AddEntry(DataModelScroll a_ModelObject)
    {
        RData poolKey = null;
        foreach (RData key in this.m_PoolModel.Keys)
        {
            if (key == a_ModelObject.m_PanelScrollRef)
            {
                poolKey = key;
            }
        }
        if (poolKey == null || this.m_PoolModel[poolKey].m_QtyPool < this.m_QtyMaxDisplay)
        {
            this.AddModelOnPool(a_ModelObject.m_PanelScrollRef, 1);
        }
        UIScrollList.ChildData child = new UIScrollList.ChildData(this.m_PoolModel[a_ModelObject.m_PanelScrollRef].m_BoundsRef, null, a_ModelObject);
        this.m_Children.Add(child);
        this.QtyToDisplay = this.m_Children.Count;
        if (this.Children.Count > 1)
        {
            this.RefreshPosition();
            // While the window still covers the whole list, the new last entry simply gets a
            // renderer.
            if (this.m_QtyMaxDisplay >= this.Children.Count)
            {
                ScrollableRenderer renderer = this.GetModelIndexFromPool(this.IndexEnd);
                this.AddItemInternal(this.IndexEnd, renderer, false);
            }
            else if (this.m_Children.Count - this.m_IndexCenter - 1 <= this.m_BufferIndex)
            {
                // Reached when the center is within m_BufferIndex of the new end, and the window
                // slides by one. Example: 9 shown, 10 entries, center 7 gives 10 - 7 - 1 = 2 ≤ 4,
                // so the renderer at IndexStart moves to entry 9. Otherwise the entry waits
                // without a renderer until scrolling reaches it.
                this.RemoveItemInternal(this.IndexStart);
                this.IndexStart++;
                ScrollableRenderer renderer = this.GetModelIndexFromPool(this.IndexEnd);
                this.AddItemInternal(this.IndexEnd, renderer, false);
            }
        }
        else
        {
            // The first entry keeps the zero position from its constructor, because
            // RefreshPosition does nothing for a single entry. It is placed with
            // AddItemInternalInit, since it has no neighbour.
            this.IndexStart = 0;
            this.RefreshPosition();
            this.SetAlignmentScroll();
            ScrollableRenderer renderer = this.GetModelIndexFromPool(0);
            this.AddItemInternalInit(this.IndexStart, renderer);
        }
        this.CheckAutoFreezeDrag();
        this.SetScrollbars();
    }

    /// <summary>
    /// FindIndexInChildren returns -1 before initialization or when nothing matches, and the index
    /// version then logs an error.
    /// </summary>
    public virtual void RemoveEntry(object aObject)
    {
        int index = this.FindIndexInChildren(aObject);
        this.RemoveEntry(index);
    }

    /// <summary>
    /// When enough entries remain, a displayed entry's renderer is pooled and another is fetched
    /// for the window's front or back, keeping the window full. Removing an entry before the window
    /// only moves IndexStart and m_IndexCenter down by one, so they keep pointing at the same
    /// entries.
    /// </summary>
    public virtual void RemoveEntry(int a_Index)
    {
        if (a_Index < 0 || a_Index >= this.m_Children.Count)
        {
            this.mLog.Error("[IGLOO] UiScrollList : Error remove index " + a_Index + " To ScollList");
            return;
        }
        if (this.m_Children[a_Index].m_Model != null)
        {
            this.RemoveItemInternal(a_Index);
            // True when, after the removal, enough entries remain to fill the whole window.
            if (this.m_QtyMaxDisplay <= this.Children.Count - 1)
            {
                if (a_Index < this.m_IndexCenter)
                {
                    this.m_Children.RemoveAt(a_Index);
                    this.QtyToDisplay = this.m_Children.Count;
                    if (this.m_IndexCenter > 0)
                    {
                        this.m_IndexCenter--;
                    }
                    // Removing before the center shifts later entries down by one. The window
                    // grows backward to keep its length when it can, otherwise forward at its end.
                    if (this.IndexStart - 1 >= 0)
                    {
                        this.IndexStart--;
                        ScrollableRenderer renderer = this.GetModelIndexFromPool(this.IndexStart);
                        this.AddItemInternal(this.IndexStart, renderer, true);
                    }
                    else
                    {
                        ScrollableRenderer renderer = this.GetModelIndexFromPool(this.IndexEnd);
                        this.AddItemInternal(this.IndexEnd, renderer, false);
                    }
                }
                else
                {
                    this.m_Children.RemoveAt(a_Index);
                    this.QtyToDisplay = this.m_Children.Count;
                    // If IndexEnd still falls inside the shorter list, the entry that slid into
                    // the last slot gets a renderer. Otherwise the window and center both step
                    // back one, and the new first slot is filled.
                    if (this.IndexEnd <= this.m_Children.Count - 1)
                    {
                        ScrollableRenderer renderer = this.GetModelIndexFromPool(this.IndexEnd);
                        this.AddItemInternal(this.IndexEnd, renderer, false);
                    }
                    else
                    {
                        this.IndexStart--;
                        this.m_IndexCenter--;
                        ScrollableRenderer renderer = this.GetModelIndexFromPool(this.IndexStart);
                        this.AddItemInternal(this.IndexStart, renderer, true);
                    }
                }
            }
            else
            {
                // The window already covers the whole list, so only the center needs adjusting; a
                // center of 0 stays at 0.
                if (a_Index <= this.m_IndexCenter && this.m_IndexCenter > 0)
                {
                    this.m_IndexCenter--;
                }
                this.m_Children.RemoveAt(a_Index);
                this.QtyToDisplay = this.m_Children.Count;
            }
        }
        else if (a_Index < this.IndexStart)
        {
            this.m_Children.RemoveAt(a_Index);
            this.QtyToDisplay = this.m_Children.Count;
            this.IndexStart--;
            this.m_IndexCenter--;
        }
        else
        {
            this.m_Children.RemoveAt(a_Index);
            this.QtyToDisplay = this.m_Children.Count;
        }
        if (this.Children.Count > 0)
        {
            // Recomputes positions and moves the displayed renderers, then lets the drag component
            // pull the camera back inside the content. Skipped when the last entry was removed.
            this.RefreshPositionDisplay();
            this.m_DraggableCam.ConstrainToBounds(false);
            this.CheckAutoFreezeDrag();
            this.SetScrollbars();
        }
    }

    /// <summary>
    /// Inserts an entry before a_Index. An index equal to or past the count becomes an AddEntry,
    /// and a negative index logs an error and inserts nothing. Pool growth follows the same rule as
    /// AddEntry.
    /// </summary>
    public virtual void InsertEntry(int a_Index, DataModelScroll a_ModelObject)
    {
        if (a_Index < 0 || a_Index >= this.m_Children.Count)
        {
            if (a_Index >= this.m_Children.Count)
            {
                this.AddEntry(a_ModelObject);
            }
            else
            {
                this.mLog.Error("Error Insert index " + a_Index + " To ScrollList replace action by an AddEntry!");
            }
            return;
        }
        if (!this.m_PoolModel.ContainsKey(a_ModelObject.m_PanelScrollRef) || this.m_PoolModel[a_ModelObject.m_PanelScrollRef].m_QtyPool < this.m_QtyMaxDisplay)
        {
            this.AddModelOnPool(a_ModelObject.m_PanelScrollRef, 1);
        }
        UIScrollList.ChildData child = new UIScrollList.ChildData(this.m_PoolModel[a_ModelObject.m_PanelScrollRef].m_BoundsRef, null, a_ModelObject);
        // Inserting among displayed entries pushes the window's contents along. To keep the window
        // size, one renderer returns to the pool and the new entry gets one.
        if (this.m_Children[a_Index].m_Model != null)
        {
            if (this.m_QtyMaxDisplay <= this.Children.Count)
            {
                if (a_Index < this.m_IndexCenter)
                {
                    this.m_Children.Insert(a_Index, child);
                    this.QtyToDisplay = this.m_Children.Count;
                    if (this.m_IndexCenter == 0)
                    {
                        this.RemoveItemInternal(this.IndexEnd + 1);
                        ScrollableRenderer renderer = this.GetModelIndexFromPool(a_Index);
                        this.AddItemInternal(a_Index, renderer, true);
                    }
                    else if (this.IndexCenter - this.IndexStart < this.m_BufferIndex)
                    {
                        // Near the window's front the start stays put. The renderer pushed to
                        // IndexEnd + 1 is pooled, and the center moves on one to stay with the
                        // same entry.
                        this.RemoveItemInternal(this.IndexEnd + 1);
                        this.QtyToDisplay = this.m_Children.Count;
                        ScrollableRenderer renderer = this.GetModelIndexFromPool(a_Index);
                        this.AddItemInternal(a_Index, renderer, true);
                        this.m_IndexCenter++;
                    }
                    else
                    {
                        // Otherwise the window slides forward one. The first renderer is recycled
                        // into the new entry only when that entry lies past IndexStart.
                        if (a_Index > this.IndexStart)
                        {
                            this.RemoveItemInternal(this.IndexStart);
                            ScrollableRenderer renderer = this.GetModelIndexFromPool(a_Index);
                            this.AddItemInternal(a_Index, renderer, true);
                        }
                        this.IndexStart++;
                        this.m_IndexCenter++;
                    }
                }
                else
                {
                    // Chooses which neighbour the new renderer is placed against. Only the
                    // center-at-0 branch places it before its successor.
                    bool positionOnStart = false;
                    // With the center on the last entry, the window slides forward: its first
                    // renderer is pooled before the insertion moves the indexes.
                    if (this.m_IndexCenter == this.Children.Count - 1)
                    {
                        this.RemoveItemInternal(this.IndexStart);
                        this.IndexStart++;
                        this.m_IndexCenter++;
                        this.m_Children.Insert(a_Index, child);
                        this.QtyToDisplay = this.m_Children.Count;
                    }
                    else if (this.m_IndexCenter == 0)
                    {
                        this.m_Children.Insert(a_Index, child);
                        this.QtyToDisplay = this.m_Children.Count;
                        this.RemoveItemInternal(this.IndexEnd + 1);
                        positionOnStart = true;
                    }
                    else if (this.IndexEnd - this.IndexCenter < this.m_BufferIndex)
                    {
                        this.RemoveItemInternal(this.IndexStart);
                        this.m_Children.Insert(a_Index, child);
                        this.QtyToDisplay = this.m_Children.Count;
                        this.IndexStart++;
                    }
                    else
                    {
                        this.RemoveItemInternal(this.IndexEnd);
                        this.m_Children.Insert(a_Index, child);
                        this.QtyToDisplay = this.m_Children.Count;
                    }
                    ScrollableRenderer renderer = this.GetModelIndexFromPool(a_Index);
                    this.AddItemInternal(a_Index, renderer, positionOnStart);
                }
            }
            else
            {
                // The window covers every entry, so the new entry gets a renderer directly.
                // Inserting at or before the center moves the center on one.
                if (a_Index <= this.m_IndexCenter)
                {
                    this.m_Children.Insert(a_Index, child);
                    ScrollableRenderer renderer = this.GetModelIndexFromPool(a_Index);
                    this.AddItemInternal(a_Index, renderer, true);
                    this.m_IndexCenter++;
                }
                else
                {
                    this.m_Children.Insert(a_Index, child);
                    ScrollableRenderer renderer = this.GetModelIndexFromPool(a_Index);
                    this.AddItemInternal(a_Index, renderer, false);
                }
                this.QtyToDisplay = this.m_Children.Count;
            }
        }
        else if (a_Index < this.IndexStart)
        {
            // An entry inserted before the window only shifts the start and center, so they keep
            // naming the same entries.
            this.m_Children.Insert(a_Index, child);
            this.QtyToDisplay = this.m_Children.Count;
            this.IndexStart++;
            this.m_IndexCenter++;
        }
        else
        {
            this.m_Children.Insert(a_Index, child);
            this.QtyToDisplay = this.m_Children.Count;
        }
        this.RefreshPositionDisplay();
        this.CheckAutoFreezeDrag();
        this.SetScrollbars();
        // A spring at speed 200 re-centers the camera on the entry at m_IndexCenter after the
        // layout shift.
        this.ScrollTo(this.m_IndexCenter, 200f);
    }

    /// <summary>
    /// Replaces the data object of an entry. A renderer inside the window is updated at once;
    /// entries outside it get the new data when a renderer next reaches them through SetModel.
    /// </summary>
    public virtual void RefreshEntry(int a_Index, object a_DataModel)
    {
        if (a_Index < 0 || a_Index >= this.m_Children.Count)
        {
            this.mLog.Error("Error Refresh index " + a_Index + " To Scolllist");
            return;
        }
        this.m_Children[a_Index].m_DataModel.m_InfoModel = a_DataModel;
        if (a_Index >= this.IndexStart && a_Index <= this.IndexEnd)
        {
            this.m_Children[a_Index].m_Model.DataModel = a_DataModel;
        }
    }

    /// <summary>
    /// Returns each displayed renderer to its pool, then destroys every pooled renderer, so no
    /// renderer object survives. The flags are reset so InitScrollList is accepted again, and the
    /// scrollbar is re-measured for the empty list.
    /// </summary>
    public virtual void Clear()
    {
        this.m_ClearProcessActive = true;
        foreach (UIScrollList.ChildData child in this.m_Children)
        {
            if (!(child.m_Model == null))
            {
                this.PushRendererOnPool(child.m_Model);
            }
        }
        this.ClearPool();
        this.Children.Clear();
        this.m_InitScrollStart = false;
        this.m_InitScrollDone = false;
        this.QtyToDisplay = 0;
        this.m_ClearProcessActive = false;
        this.SetScrollbars();
    }

    /// <summary>
    /// Returns -1 before initialization, on an empty list, or when no entry's data object is the
    /// same reference.
    /// </summary>
    public virtual int FindIndexInChildren(object aObject)
    {
        int result = -1;
        if (!this.IsInitialized || this.Children.Count <= 0)
        {
            return result;
        }
        for (int i = 0; i < this.Children.Count; i++)
        {
            if (this.Children[i].m_DataModel.m_InfoModel == aObject)
            {
                return i;
            }
        }
        return result;
    }

    /// <summary>
    /// Creates a_Qty renderers for a template, logging each one that fails. They start a new pool,
    /// with the first renderer's bounds as reference, or join the existing pool.
    /// </summary>
    protected virtual void AddModelOnPool(RData a_Model, int a_Qty)
    {
        List<ScrollableRenderer> renderers = new List<ScrollableRenderer>();
        for (int i = 0; i < a_Qty; i++)
        {
            ScrollableRenderer renderer = this.GeneratePoolModel(a_Model);
            if (renderer != null)
            {
                renderers.Add(renderer);
            }
            else
            {
                this.mLog.Error("Error Find InfoModel on instantiate " + a_Model + " To ScollList pool.");
            }
        }
        if (renderers.Count > 0)
        {
            if (!this.m_PoolModel.ContainsKey(a_Model))
            {
                UIScrollList.PoolData pool = new UIScrollList.PoolData(renderers[0].RendererBoundsRefresh, renderers);
                this.m_PoolModel.Add(a_Model, pool);
            }
            else
            {
                this.m_PoolModel[a_Model].m_InfosModels.AddRange(renderers);
                // m_QtyPool counts renderers ever added and is not lowered when one is taken; this
                // is the count that caps growth in AddEntry and InsertEntry.
                this.m_PoolModel[a_Model].m_QtyPool += renderers.Count;
            }
        }
        else
        {
            this.mLog.Error("Error add " + a_Model + " To ScollList pool.");
        }
    }

    protected virtual ScrollableRenderer GetModelIndexFromPool(int a_Index)
    {
        return this.GetModelFromPool(this.m_Children[a_Index].m_DataModel.m_PanelScrollRef);
    }

    /// <summary>
    /// Takes the oldest idle renderer of the template. An empty pool instantiates a new one, which,
    /// unlike GeneratePoolModel, gets neither the drag camera reference nor CalculBounds. An
    /// unknown template logs an error and returns null. The renderer is reparented under the list
    /// with its scale kept, then activated.
    /// </summary>
    protected virtual ScrollableRenderer GetModelFromPool(RData a_Model)
    {
        ScrollableRenderer renderer = null;
        if (this.m_PoolModel.ContainsKey(a_Model))
        {
            if (this.m_PoolModel[a_Model].m_InfosModels.Count > 0)
            {
                renderer = this.m_PoolModel[a_Model].m_InfosModels[0];
                this.m_PoolModel[a_Model].m_InfosModels.RemoveAt(0);
            }
            else
            {
                renderer = ((GameObject)UnityEngine.Object.Instantiate(a_Model.target)).GetComponent<ScrollableRenderer>();
                if (renderer != null)
                {
                    renderer.m_RDataRef = a_Model;
                }
                else
                {
                    this.mLog.Error("[IGLOO] UiScrolllist : Error add " + a_Model + " To Scolllsit pool;");
                }
            }
        }
        else
        {
            this.mLog.Error("UIScrollList :: GetModelFromPool ERROR - Cannot find model: " + a_Model.ToString());
            return null;
        }
        Vector3 localScale = renderer.transform.localScale;
        renderer.transform.parent = this.m_Trans;
        renderer.transform.localScale = localScale;
        renderer.gameObject.SetActive(true);
        return renderer;
    }

    /// <summary>
    /// A renderer whose template reference is null or empty is destroyed instead of pooled. Any
    /// other renderer is notified through OnPool, parked inactive under m_PoolTrans, and appended
    /// to its template's pool, which is created if missing.
    /// </summary>
    protected virtual void PushRendererOnPool(ScrollableRenderer a_PoolModel)
    {
        if (!RData.IsNullOrEmpty(a_PoolModel.m_RDataRef))
        {
            a_PoolModel.OnPool();
            a_PoolModel.transform.parent = this.m_PoolTrans;
            a_PoolModel.gameObject.SetActive(false);
            if (this.m_PoolModel.ContainsKey(a_PoolModel.m_RDataRef))
            {
                this.m_PoolModel[a_PoolModel.m_RDataRef].m_InfosModels.Add(a_PoolModel);
            }
            else
            {
                List<ScrollableRenderer> renderers = new List<ScrollableRenderer>();
                renderers.Add(a_PoolModel);
                UIScrollList.PoolData pool = new UIScrollList.PoolData(a_PoolModel.RendererBoundsRefresh, renderers);
                this.m_PoolModel.Add(a_PoolModel.m_RDataRef, pool);
            }
        }
        else
        {
            UnityEngine.Object.Destroy(a_PoolModel.gameObject);
        }
    }

    /// <summary>
    /// Instantiates the template's target object and returns its ScrollableRenderer, or null if it
    /// has none. The renderer is parked inactive in the pool container with its template and drag
    /// camera set and its bounds computed.
    /// </summary>
    protected virtual ScrollableRenderer GeneratePoolModel(RData a_Model)
    {
        ScrollableRenderer renderer = ((GameObject)UnityEngine.Object.Instantiate(a_Model.target)).GetComponent<ScrollableRenderer>();
        if (renderer != null)
        {
            Vector3 localScale = renderer.transform.localScale;
            renderer.transform.parent = this.m_PoolTrans;
            renderer.transform.localScale = localScale;
            renderer.m_RDataRef = a_Model;
            renderer.UIDragCameraRef = this.m_DraggableCam;
            renderer.CalculBounds();
            renderer.gameObject.SetActive(false);
        }
        return renderer;
    }

    /// <summary>
    /// Unity's overloaded null test skips renderers whose objects were already destroyed. Each pool
    /// list is emptied before the dictionary itself is cleared.
    /// </summary>
    protected virtual void ClearPool()
    {
        foreach (RData key in this.m_PoolModel.Keys)
        {
            foreach (ScrollableRenderer renderer in this.m_PoolModel[key].m_InfosModels)
            {
                if (!(renderer == null) && !(renderer.gameObject == null))
                {
                    UnityEngine.Object.Destroy(renderer.gameObject);
                }
            }
            this.m_PoolModel[key].m_InfosModels.Clear();
        }
        this.m_PoolModel.Clear();
    }

    /// <summary>
    /// When enabled, stops dragging while the whole content fits inside the view. An empty list
    /// leaves the current freeze state unchanged.
    /// </summary>
    protected virtual void CheckAutoFreezeDrag()
    {
        if (!this.m_AutoFreezeDrag)
        {
            return;
        }
        if (this.m_Children.Count > 0)
        {
            this.FreezeDrag = this.AllRenderCanBeDisplay();
        }
    }

    /// <summary>
    /// Compares content length with view length on the scroll axis. An empty list gives 0 ≤ 0, so
    /// it returns true.
    /// </summary>
    protected virtual bool AllRenderCanBeDisplay()
    {
        float sizeView = 0f;
        float sizeScroll = 0f;
        if (this.m_Children.Count > 0)
        {
            if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
            {
                sizeScroll = this.GetSizeScroll().x;
                sizeView = this.GetSizeView().x;
            }
            else
            {
                sizeScroll = this.GetSizeScroll().y;
                sizeView = this.GetSizeView().y;
            }
        }
        return sizeScroll <= sizeView;
    }

    protected virtual void RefreshValueDimensions()
    {
        this.m_SizeScrollList = this.GetSizeScroll();
        this.m_SizeViewPort = this.GetSizeView();
    }

    /// <summary>
    /// Measures from the first entry's leading edge to the last entry's trailing edge. Vertically,
    /// a first entry at y 0 with half height 50 and a last at y -300 with half height 50 give 50 -
    /// (-350) = 400.
    /// </summary>
    protected virtual Vector2 GetSizeScroll()
    {
        Vector2 result = Vector2.zero;
        if (this.m_Children.Count > 0)
        {
            UIScrollList.ChildData firstChild = this.m_Children[0];
            UIScrollList.ChildData lastChild = this.m_Children[this.m_Children.Count - 1];
            result.x = Mathf.Abs(lastChild.m_Position.x + lastChild.m_Bounds.extents.x - (firstChild.m_Position.x - firstChild.m_Bounds.extents.x));
            result.y = Mathf.Abs(firstChild.m_Position.y + firstChild.m_Bounds.extents.y - (lastChild.m_Position.y - lastChild.m_Bounds.extents.y));
        }
        return result;
    }

    /// <summary>
    /// Converts the camera's pixel size to UI units with the root's pixel size adjustment. Without
    /// a camera the size is zero.
    /// </summary>
    protected virtual Vector2 GetSizeView()
    {
        Vector2 result = Vector2.zero;
        if (this.m_Cam != null)
        {
            result.x = (float)this.m_Cam.pixelWidth * this.Root.pixelSizeAdjustment;
            result.y = (float)this.m_Cam.pixelHeight * this.Root.pixelSizeAdjustment;
        }
        return result;
    }

    /// <summary>
    /// The bar size is view length over content length: 600 over 2400 gives 0.25. Content that fits
    /// gives 1 or more, which is shown as 1. Clearing the ignore flag at the end lets later
    /// scrollbar changes move the camera.
    /// </summary>
    public virtual void SetScrollbars()
    {
        this.RefreshValueDimensions();

        if (this.m_ScrollBar != null)
        {
            float barSize = (float)((this.m_DirectionScroll != UIScrollList.Arrangement.Horizontal) ? (this.m_SizeViewPort.y / this.m_SizeScrollList.y) : (this.m_SizeViewPort.x / this.m_SizeScrollList.x));

            this.m_ScrollBar.barSizeNoDelegate = ((barSize >= 1f) ? 1f : barSize);
            if (this.m_ShowScrollBars == UIScrollList.ShowCondition.OnlyIfNeeded)
            {
                this.m_ScrollBar.gameObject.SetActive(barSize < 1f);
            }
            if (barSize < 1f)
            {
                this.SetValueScrollBar();
            }
            this.m_ScrollBar.foregroundWidget.gameObject.SetActive(barSize < 1f);
        }
        this.m_IgnoreScrollbarEvent = false;
    }

    private void OnPanelChange()
    {
        if (this.m_IgnoreScrollUpdate)
        {
            return;
        }

        this.SetValueScrollBar();
    }

    /// <summary>
    /// Maps the camera position to 0..1. Distances before the first entry count as 0, and results
    /// below 0.001 become 0. Horizontally, with Center alignment, a first entry at x 0, a last at x
    /// 900 (half widths 50), content 1000 and range 900, a camera at x 450 gives 0.5. The ignore
    /// flag stops the resulting onChange callback from moving the camera back.
    /// </summary>
    private void SetValueScrollBar()
    {
        if (this.Children.Count <= 0 || this.m_ScrollBar == null)
        {
            return;
        }
        float scrolledDistance = 0f;
        float scrollValue = 0f;
        float scrollRange = 0f;
        if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
        {
            scrolledDistance = this.m_CamTrans.localPosition.x - this.m_Children[0].m_Position.x;
            if (this.m_Alignment == UIScrollList.Alignment.Border)
            {
                scrolledDistance -= this.m_SizeViewPort.x * 0.5f - this.m_Children[0].m_Bounds.extents.x;
            }
            scrolledDistance = ((scrolledDistance >= 0f) ? scrolledDistance : 0f);
            scrollRange = ((this.m_Alignment == UIScrollList.Alignment.Center) ? (this.m_SizeScrollList.x - this.m_Children[0].m_Bounds.extents.x - this.m_Children[this.Children.Count - 1].m_Bounds.extents.x) : (this.m_SizeScrollList.x - this.m_SizeViewPort.x));
            scrollValue = scrolledDistance / scrollRange;
        }
        else
        {
            scrolledDistance = this.m_Children[0].m_Position.y + this.m_Children[0].m_Bounds.extents.y - this.m_CamTrans.localPosition.y;
            if (this.m_Alignment == UIScrollList.Alignment.Border)
            {
                scrolledDistance -= this.m_SizeViewPort.y * 0.5f;
            }

            scrolledDistance = ((scrolledDistance >= 0f) ? scrolledDistance : 0f);
            scrollRange = ((this.m_Alignment == UIScrollList.Alignment.Center) ? (this.m_SizeScrollList.y - this.m_Children[0].m_Bounds.extents.y - this.m_Children[this.Children.Count - 1].m_Bounds.extents.y) : (this.m_SizeScrollList.y - this.m_SizeViewPort.y));
            scrollValue = scrolledDistance / scrollRange;
        }
        this.m_IgnoreScrollbarEvent = true;
        this.m_ScrollBar.value = ((scrollValue <= 0.001f) ? 0f : scrollValue);
    }

    /// <summary>
    /// Maps the scrollbar value back to a camera position measured from the first entry: the
    /// reverse of SetValueScrollBar. Border alignment adds half the view minus half the first
    /// entry, so value 0 shows the first entry against the edge. Does nothing before
    /// initialization, and swallows one callback when the ignore flag is set.
    /// </summary>
    private void OnChangeValueScrollBar()
    {
        if (!this.m_InitScrollDone)
        {
            return;
        }
        if (!this.m_IgnoreScrollbarEvent)
        {
            this.m_IgnoreScrollUpdate = true;
            Vector3 localPosition = this.m_Children[0].m_Position;
            if (this.m_DirectionScroll == UIScrollList.Arrangement.Horizontal)
            {
                if (this.m_Alignment == UIScrollList.Alignment.Center)
                {
                    localPosition.x += this.m_ScrollBar.value * (this.m_SizeScrollList.x - this.m_Children[0].m_Bounds.extents.x - this.m_Children[this.Children.Count - 1].m_Bounds.extents.x);
                }
                else
                {
                    localPosition.x += this.m_SizeViewPort.x * 0.5f - this.m_Children[0].m_Bounds.extents.x + this.m_ScrollBar.value * (this.m_SizeScrollList.x - this.m_SizeViewPort.x);
                }
            }
            else if (this.m_Alignment == UIScrollList.Alignment.Center)
            {
                localPosition.y -= this.m_ScrollBar.value * (this.m_SizeScrollList.y - this.m_Children[0].m_Bounds.extents.y - this.m_Children[this.Children.Count - 1].m_Bounds.extents.y);
            }
            else
            {
                localPosition.y -= this.m_SizeViewPort.y * 0.5f - this.m_Children[0].m_Bounds.extents.y + this.m_ScrollBar.value * (this.m_SizeScrollList.y - this.m_SizeViewPort.y);
            }
            this.m_CamTrans.localPosition = localPosition;
        }
        else
        {
            this.m_IgnoreScrollbarEvent = false;
        }
    }

    private void OnDragFinishedValueScrollBar()
    {
        this.m_IgnoreScrollUpdate = false;
    }

    /// <summary>
    /// With OnlyIfDrag, raises alpha by 6 per second while drag momentum is above 0.01 and lowers
    /// it by 3 per second otherwise. A hidden bar becomes fully visible in about 1/6 s and fades
    /// out in about 1/3 s.
    /// </summary>
    private void FadeScrollBar()
    {
        if (this.m_ShowScrollBars == UIScrollList.ShowCondition.OnlyIfDrag)
        {
            float deltaTime = RealTime.deltaTime;
            bool moving = false;
            moving = ((this.m_DraggableCam.currentMomentum.magnitude > 0.01f) ? true : false);
            if (this.m_ScrollBar != null)
            {
                float alpha = this.m_ScrollBar.alpha;
                alpha += ((!moving) ? (-deltaTime * 3f) : (deltaTime * 6f));
                alpha = Mathf.Clamp01(alpha);
                if (this.m_ScrollBar.alpha != alpha)
                {
                    this.m_ScrollBar.alpha = alpha;
                }
            }
        }
    }

    /// <summary>
    /// Always keeps the bar opaque; OnlyIfDrag fades it with drag momentum; OnlyIfNeeded
    /// deactivates it when the content fits.
    /// </summary>
    public enum ShowCondition
    {
        Always,
        OnlyIfDrag,
        OnlyIfNeeded
    }

    /// <summary>
    /// Center lets each end entry reach the view center. Border stops the camera when an end entry
    /// meets the view edge.
    /// </summary>
    public enum Alignment
    {
        Center,
        Border
    }

    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Cross-axis placement in SetPosition: Down_Right puts items against the bottom edge of a
    /// horizontal list and the left edge of a vertical one, and Up_Left uses the opposite edges.
    /// </summary>
    public enum Direction
    {
        Down_Right,
        Up_Left,
        Center
    }

    /// <summary>
    /// Edge used by ScrollToWithAlignment. Center falls back to plain ScrollTo, Down_Left adds the
    /// offset, and Up_Right subtracts it.
    /// </summary>
    public enum AlignmentScroll
    {
        Down_Left,
        Up_Right,
        Center
    }

    public delegate void OnReposition();

    /// <summary>
    /// One per data entry for the list's lifetime. m_Model is set only while the entry is inside
    /// the renderer window, while m_Position and m_Bounds stay available for layout and center
    /// detection.
    /// </summary>
    [Serializable]
    public class ChildData
    {
        public ScrollableRenderer m_Model;
        public DataModelScroll m_DataModel;
        public Vector3 m_Position = Vector3.zero;
        public Bounds m_Bounds = default(Bounds);

        public ChildData()
        {
            this.m_Bounds = default(Bounds);
            this.m_Model = null;
            this.m_DataModel = null;
            this.m_Position = Vector3.zero;
        }

        public ChildData(Bounds a_Bounds, ScrollableRenderer a_Model, DataModelScroll a_DataModelScroll)
        {
            this.m_Bounds = a_Bounds;
            this.m_Model = a_Model;
            this.m_DataModel = a_DataModelScroll;
            this.m_Position = Vector3.zero;
        }

        public ChildData(Bounds a_Bounds, ScrollableRenderer a_Model, DataModelScroll a_DataModelScroll, Vector3 a_Position)
        {
            this.m_Bounds = a_Bounds;
            this.m_Model = a_Model;
            this.m_DataModel = a_DataModelScroll;
            this.m_Position = a_Position;
        }
    }

    /// <summary>
    /// One per template. m_InfosModels holds the idle renderers, and m_BoundsRef is the layout size
    /// copied to every entry of the template.
    /// </summary>
    [Serializable]
    public class PoolData
    {
        public Bounds m_BoundsRef = default(Bounds);
        public List<ScrollableRenderer> m_InfosModels;
        public int m_QtyPool;

        public PoolData()
        {
            this.m_InfosModels = new List<ScrollableRenderer>();
            this.m_BoundsRef = default(Bounds);
            this.m_QtyPool = 0;
        }

        public PoolData(Bounds a_Bounds, List<ScrollableRenderer> a_InfosModels)
        {
            this.m_InfosModels = a_InfosModels;
            this.m_BoundsRef = a_Bounds;
            this.m_QtyPool = a_InfosModels.Count;
        }
    }
}
