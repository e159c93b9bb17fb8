using System;
using System.Collections;
using System.Collections.Generic;

using BelmeZa;
using UnityEngine;
using Debug = BelmeZa.Debug;

public class SlingoUIScrollList : UIScrollList
{
    // I need to know if the scroll view is moving because of the pushed momentum or not
    private bool mIsMomentum = false;
    /// <summary>
    /// new hides the base field, so base-class code reads its own m_UseYields, not this one.
    /// </summary>
    public new bool m_UseYields = true;
    /// <summary>
    /// Threshold compared against the absolute drag momentum. A value of exactly 0.5 neither starts
    /// nor stops the moving state.
    /// </summary>
    private float mMinimumMomentum = 0.5f;
    private LogWrapper mLog = Debug.GetLogger(typeof(UIScrollList));

    //Support the scrollview events.
    /// <summary>
    /// EVENT : Raised when the user starts moving the list.
    /// </summary>
    public event Action OnDraggingStarted = null;
    /// <summary>
    /// EVENT : Raised when the user stops moving the list.
    /// </summary>
    public event Action OnDraggingStopped = null;
    
    protected override void OnDestroy()
    {
        OnDraggingStarted = null;
        OnDraggingStopped = null;
        base.OnDestroy();
    }
    
    /// <summary>
    /// Checks the current momentum of the scrollview and raises the dragging events when it starts or stops moving.
    /// </summary>
    protected void Update()
    {
        //retrieve from ngui, the current momentum saved on x or y
        float lMomentum = (m_DirectionScroll == UIScrollList.Arrangement.Horizontal == true) ? m_DraggableCam.currentMomentum.x : m_DraggableCam.currentMomentum.y;
        // Only speed matters, so the direction sign is dropped.
        lMomentum = Mathf.Abs(lMomentum);
        //if we used to be moving OR we are now moving
        if (mIsMomentum == true)
        {
            // Two-state switch: each event fires once per crossing of the threshold, not every
            // frame.
            if (lMomentum < mMinimumMomentum)
            {
                mIsMomentum = false;
                RaiseDraggingStopped();
            }
        }
        else if (lMomentum > mMinimumMomentum)
        {
            mIsMomentum = true;
            RaiseDraggingStarted();
        }
    }

    //Initialize the pooling model
    protected override IEnumerator PoolModel()
    {
        // Rebuilt from scratch, with one pool per distinct m_PanelScrollRef among the children.
        m_PoolModel = new Dictionary<RData, PoolData>();
        List<RData> lModels = new List<RData>();
        for (int i = 0; i < m_Children.Count; i++)
        {
            if(!lModels.Contains(m_Children[i].m_DataModel.m_PanelScrollRef))
            {
                lModels.Add(m_Children[i].m_DataModel.m_PanelScrollRef);
            }
        }
        for (int i = 0; i < lModels.Count; i++)
        {
            if (!m_PoolModel.ContainsKey(lModels[i]))
            {
                List<ScrollableRenderer> lPoolObject = new List<ScrollableRenderer>();
                // j runs from 0 to QtyToDisplay inclusive, so each pool holds QtyToDisplay + 1
                // renderers, for example 6 when 5 are displayed.
                for (int j = 0; j <= QtyToDisplay; j++)
                {
                    var tmpObject = GeneratePoolModel(lModels[i]);
                    // With yields on, one renderer is generated per frame.
                    if(m_UseYields)
                    {
                        yield return null;
                    }
                    lPoolObject.Add(tmpObject);
                }
                // Empty only when QtyToDisplay is negative.
                if(lPoolObject.Count > 0)
                {
                    // The first renderer's bounds stand in for every item using this model.
                    PoolData aPoolData = new PoolData(lPoolObject[0].RendererBoundsRefresh, lPoolObject);
                    m_PoolModel.Add(lModels[i], aPoolData);
                }
                else
                {
                    mLog.Error("[IGLOO] UiScrolllist : Error add " + lModels[i] + " To Scolllsit pool;");
                }
            }
        }
        for (int i = 0; i < m_Children.Count; ++i)
        {
            // Each child's model must have a pool by now, otherwise the dictionary lookup throws
            // KeyNotFoundException.
            m_Children[i].m_Bounds = (m_PoolModel[m_Children[i].m_DataModel.m_PanelScrollRef]).m_BoundsRef;
        }
        InitProgress();
        yield break;
    }

    #region Progress init
    /// <summary>
    /// Progress init.
    /// </summary>
    ///<returns>IEnumarator which contains the Coroutine parameters.</returns>
    protected override IEnumerator InitProgressive()
    {
        if (m_UseYields)
        {
            yield return null;
        }
        if (Children.Count > 0)
        {
            // The configured start index is used only when no scroll velocity is set. Otherwise
            // the list starts at 0.
            int lTmpIndex = (m_VelocityScrollToInit == 0) ? m_IndexInit : 0;
            m_Children[lTmpIndex].m_Position = SetPosition(m_Children[lTmpIndex].m_Bounds);
            m_IndexCenter = lTmpIndex;
            // Centre the window on the start index, clamped to the list. For example, 20 children,
            // index 18, half 3 and max 7 gives a start of 13. Index 2 gives -1, which is clamped
            // to 0 below.
            int lTmpIndexStart = (lTmpIndex + HalfQtyTodisplay >= Children.Count) ? Children.Count - m_QtyMaxDisplay : lTmpIndex - HalfQtyTodisplay;
            IndexStart = Math.Max(0, lTmpIndexStart);
            RefreshPosition();
            SetAlignmentScroll();
                // The first visible item goes through the init path. The rest follow one per frame
                // when yields are on.
                ScrollableRenderer lTmp = GetModelIndexFromPool(IndexStart);
                AddItemInternalInit(IndexStart, lTmp);
            for (int i = IndexStart + 1; i <= IndexEnd; ++i)
            {
                ScrollableRenderer lTmpModel = GetModelIndexFromPool(i);
                AddItemInternal(i, lTmpModel, false);
                if (m_UseYields)
                {
                    yield return null;
                }
            }
        }
        // Reached even with no children, so initialisation always finishes.
        EndInitScroll();
    }
    #endregion
    #region Private API
    /// <summary>
    /// Raises the dragging started.
    /// </summary>
    private void RaiseDraggingStarted()
    {
        if(OnDraggingStarted != null)
        {
            OnDraggingStarted();
        }
    }
    /// <summary>
    /// Raises the dragging stopped.
    /// </summary>
    private void RaiseDraggingStopped()
    {
        if (OnDraggingStopped != null)
        {
            OnDraggingStopped();
        }
    }
    #endregion
}
