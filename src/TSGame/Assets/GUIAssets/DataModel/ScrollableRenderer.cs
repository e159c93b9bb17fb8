using System;
using UnityEngine;
using BelmeZa;
using Debug = BelmeZa.Debug;

/// <summary>
/// Base class to be used to scroll our views resources
/// </summary>
public class ScrollableRenderer : UnityBehaviour
{
    /// <summary>Determine sizes of views</summary>
    /// <remarks>usually used to determine the sizes (width and heigh) of views, centralized in here to all to use </remarks>
    public UIWidget m_SizorGuide;

    /// <summary>
    /// To preload Unity objects
    /// </summary>
    /// <remarks>Helps preloading resources in the right time</remarks>
    [HideInInspector]
    public RData m_RDataRef;

    /// <summary>
    /// Controll camera used to drag
    /// </summary>
    /// <remarks>It's for NGUI drags, it's used to dragg on the list inside ScrollList with camera</remarks>
    protected UIDraggableScrollCamera m_UIDragCameraRef;
    /// <summary>
    /// The object to decode our view
    /// </summary>
    /// <remarks>All data to construc a view will be held here, and then update the view (it's suggested to manually call</remarks>
    protected object m_InfoObject;

    /// <summary>
    /// Raised when data model update.
    /// </summary>
    public event Action<object> DataModelUpdate;

    protected UIDragScrollCamera[] m_UIDragCameras;
    /// <summary>Gets the UI drag cameras.</summary>
    /// <value>The UI drag cameras.</value>
    /// <remarks>It's for NGUI drags, it's used to dragg on the list inside ScrollList with camera</remarks>
    public UIDragScrollCamera[] UIDragCameras
    {
        get
        {
            // The children are found only once. Children added later are missed until
            // UIDragCamerasRefresh is read.
            if (m_UIDragCameras == null)
                m_UIDragCameras = GetComponentsInChildren<UIDragScrollCamera>();
            return m_UIDragCameras;
        }
    }

    /// <summary>Gets the UI drag cameras and reference</summary>
    /// <value>The UI drag cameras.</value>
    /// <remarks>It's for NGUI drags, it's used to dragg on the list inside ScrollList with camera</remarks>
    public UIDragScrollCamera[] UIDragCamerasRefresh
    {
        get
        {
            m_UIDragCameras = GetComponentsInChildren<UIDragScrollCamera>();
            return m_UIDragCameras;
        }
    }

    /// <summary>Gets or sets the UI drag camera.</summary>
    /// <value>The UI drag camera ref.</value>
    /// <remarks>It's for NGUI drags, it's used to dragg on the list inside ScrollList with camera</remarks>
    public UIDraggableScrollCamera UIDragCameraRef
    {
        get { return m_UIDragCameraRef; }
        set
        {
            // The camera is passed to the children only when the reference changes to a non-null
            // value. Setting null leaves the children pointing at the old camera.
            if (value != m_UIDragCameraRef)
            {
                m_UIDragCameraRef = value;
                if (m_UIDragCameraRef != null)
                {
                    foreach (var l_UIDragCam in UIDragCameras)
                    {
                        l_UIDragCam.draggableCamera = m_UIDragCameraRef;
                    }
                }
            }
        }
    }

    protected Bounds m_Bounds = new Bounds();
    /// <summary>Gets or sets the bounds in the renderer.</summary>
    /// <value>The bounds used to define inside the renderer.</value>
    public Bounds RendererBounds
    {
        get
        {
            // A zero size means the bounds were never set. They are then built from SizorGuide and
            // centred on the origin. For example, a 200x100 widget gives extents (100, 50, 0). If
            // SizorGuide is null, reading width throws after the warning.
            if (m_Bounds.size == Vector3.zero)
                m_Bounds = new Bounds(Vector3.zero, new Vector3(SizorGuide.width, SizorGuide.height, 0));
            return m_Bounds;
        }
        set
        {
            if (value != m_Bounds)
                m_Bounds = value;
        }
    }

    /// <summary>Gets the bounds.</summary>
    /// <value>The bounds.</value>
    public Bounds RendererBoundsRefresh
    {
        get
        {
            // This always overwrites m_Bounds, including a value assigned through RendererBounds.
            m_Bounds = new Bounds(Vector3.zero, new Vector3(SizorGuide.width, SizorGuide.height, 0));
            return m_Bounds;
        }
    }

    /// <summary>Calculates the bounds.</summary>
    /// <returns>Returns a instance of Bounds</returns>
    public Bounds CalculBounds()
    {
        m_Bounds = new Bounds(Vector3.zero, new Vector3(SizorGuide.width, SizorGuide.height, 0));
        return m_Bounds;
    }

    /// <summary>Gets or sets the data model.</summary>
    /// <value>The type <code>object</code> that represent the information to be loaded</value>
    public object DataModel
    {
        get
        {
            return m_InfoObject;
        }
        set
        {
            // Reference comparison: assigning the same object raises nothing. Assigning null
            // clears the model without raising DataModelUpdate.
            if (value != m_InfoObject)
            {
                m_InfoObject = value;
                if (value != null && DataModelUpdate != null)
                    DataModelUpdate(m_InfoObject);
            }
        }
    }

    /// <summary>
    /// Gets the sizor guide, used to know the bounds of the view.
    /// </summary>
    /// <value>
    /// The size represented by using <code>UIWidget</code> inside view.
    /// </value>
    public UIWidget SizorGuide
    {
        get
        {
            if (m_SizorGuide == null)
                Debug.LogWarning("[IGLOO] ScrollList : SizorGuide nor setup, need to calculate bounds renderer.", this);
            return m_SizorGuide;
        }
    }

    /// <summary>
    /// Fills the cache early so reading UIDragCameras costs nothing later.
    /// </summary>
    protected virtual void Awake()
    {
        if(m_UIDragCameras == null)
            m_UIDragCameras = GetComponentsInChildren<UIDragScrollCamera>();
    }

    protected virtual void Start()
    {
        // Widget bounds are measured only if nothing has set m_Bounds before Start. A size set in
        // Awake, or one already built by RendererBounds, is kept.
        if (m_Bounds.size == Vector3.zero)
        {
            //attention only recalculate if don't has User definition
            //only calculating bounds, when has calculation from use ignore this 
            m_Bounds = NGUIMath.CalculateRelativeWidgetBounds(transform, true);
        }
    }

    /// <summary>
    /// Drops the model, the cameras and every subscriber so a destroyed view keeps none of them
    /// alive.
    /// </summary>
    protected override void OnDestroy()
    {
        m_InfoObject = null;
        m_SizorGuide = null;
        m_UIDragCameras = null;
        m_UIDragCameraRef = null;
        DataModelUpdate = null;
    }
    /// <summary>Called when [pool].</summary>
    /// <remarks>This can be used to add procedures that you need to do when the view are created but not showed</remarks>
    public virtual void OnPool()
    {
        // Handlers are cleared first, so returning a view to the pool never notifies old
        // listeners.
        DataModelUpdate = null;
        DataModel = null;
    }

    /// <summary>Called when [un pool].</summary>
    /// <param name="a_DataModel">The model, class that contais the information to show the view</param>
    public virtual void OnUnPool(object a_DataModel)
    {
        // Raises DataModelUpdate only for a non-null model that differs from the current one.
        // Handlers removed in OnPool must be added again before this call to receive it.
        DataModel = a_DataModel;
    }
}
