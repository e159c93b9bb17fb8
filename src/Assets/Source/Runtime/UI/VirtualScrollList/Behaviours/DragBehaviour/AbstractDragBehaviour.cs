/*
 * Base for the list's drag behaviours. It turns pointer input into public events and tracks
 * whether the content is moving. Init subscribes to every VirtualScrollDragInput under the mask,
 * and RendererInstanciated subscribes to each renderer created later. Those inputs call the
 * virtual On handlers, which pass through the Dispatch methods to raise the events. Subclasses
 * override the handlers to move the content and set IsMoving through SetIsMoving_Internal.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public abstract class AbstractDragBehaviour : AbstractScrolllistBehaviour, IDragBehaviour
    {
        #region IDragBehaviour Callbacks
        /// <summary>
        /// Each event is raised only through its matching Dispatch method, which the On handlers
        /// call.
        /// </summary>
        public event Action<PointerEventData> DragBegin;
        public event Action<PointerEventData> Drag;
        public event Action<PointerEventData> DragEnd;
        public event Action<PointerEventData> PointerDown;
        public event Action<PointerEventData> PointerUp;
        public event Action<PointerEventData> PointerEnter;
        public event Action<PointerEventData> PointerExit;
        
        [Obsolete("Renamed to 'DragEnd'")]
        public event Action Released;
        /// <summary>
        /// Raised with the new value only when SetIsMoving_Internal actually changes IsMoving.
        /// </summary>
        public event Action<bool> IsMovingChanged;
        public bool IsMoving { get; private set; }
        #endregion

        #region IDragBehaviour Properties
        public virtual bool Enabled { get; set; }
        protected virtual bool IsDragging { get; set; }
        #endregion

        protected IVirtualScrollListController m_ScrollList;
        protected IScrollBehaviour m_ScrollBehaviour;
        protected IVirtualScrollListItemContainer m_ItemContainer;
        protected IVirtualScrollerController m_Scroller;
        protected IPositioningBehaviour m_PositioningBehaviour;
        
        
        #region IVirtualScrollListComponent
        public override void Init(IVirtualScrollListConfig aConfig)
        {
            // base.Init must run first, since the lookups below read m_Config.
            base.Init(aConfig);
            m_ScrollList = m_Config.ScrollList<IVirtualScrollListController>();
            m_ScrollBehaviour = m_Config.GetBehaviour<IScrollBehaviour>();
            m_ItemContainer = m_Config.ItemContainer<IVirtualScrollListItemContainer>();
            m_Scroller = m_Config.Scroller<IVirtualScrollerController>();
            m_PositioningBehaviour = m_Config.GetBehaviour<IPositioningBehaviour>();
            
            // Renderers created later get their drag inputs wired through RendererInstanciated.
            m_ScrollList.RendererInstanciated += RendererInstanciated;
            
            // Drag inputs on the mask or its active children all feed the same handlers.
            var dragInputs = m_Config.Mask.GetComponentsInChildren<VirtualScrollDragInput>();
            foreach (var dragInput in dragInputs)
            {
                dragInput.BeginDrag += OnDragBegin;
                dragInput.Drag += OnDrag;
                dragInput.EndDrag += OnEndDrag;
                dragInput.PointerDown += OnPointerDown;
                dragInput.PointerUp += OnPointerUp;
                dragInput.PointerEnter += OnPointerEnter;
                dragInput.PointerExit += OnPointerExit;
            }
            
            // The list starts enabled, and any overriding Enabled setter, such as
            // MomentumDragBehaviour's, runs here too.
            Enabled = true;
        }
        protected override void OnDestroy()
        {
            // The null checks let destruction proceed when Init never ran or the references were
            // already released.
            if (m_ScrollList.IsNotNull())
                m_ScrollList.RendererInstanciated -= RendererInstanciated;
            
            // Clearing the events drops every outside subscriber, so none is called after
            // destruction.
            DragBegin = null;
            Drag = null;
            DragEnd = null;
            PointerDown = null;
            PointerUp = null;
            PointerEnter = null;
            PointerExit = null;

            m_ScrollList = null;
            m_ScrollBehaviour = null;
            m_ItemContainer = null;
            m_Scroller = null;
            
            IsMovingChanged = null;
            
            // Unsubscribes from the inputs found by the same search that Init used.
            if (m_Config.IsNotNull() && m_Config.Mask.IsNotNull())
            {
                var dragInputs = m_Config.Mask.GetComponentsInChildren<VirtualScrollDragInput>();
                foreach (var dragInput in dragInputs)
                {
                    dragInput.BeginDrag -= OnDragBegin;
                    dragInput.Drag -= OnDrag;
                    dragInput.EndDrag -= OnEndDrag;
                    dragInput.PointerDown -= OnPointerDown;
                    dragInput.PointerUp -= OnPointerUp;
                    dragInput.PointerEnter -= OnPointerEnter;
                    dragInput.PointerExit -= OnPointerExit;
                }
            }
            
            base.OnDestroy();
        }
        #endregion

        protected virtual void RendererInstanciated(GameObject aGameObject)
        {
            var dragInput = aGameObject.GetComponent<VirtualScrollDragInput>();
            // Every renderer is expected to carry a component implementing IVirtualScrollItem,
            // because item is used without a check.
            var item = (IVirtualScrollItem) aGameObject.GetComponent(typeof(IVirtualScrollItem));
            
            // A draggable item gets a VirtualScrollDragInput added if it has none. A non-draggable
            // item that has one is unsubscribed, so it stops driving the list.
            if (item.IsDraggable)
            {
                if (dragInput.IsNull())
                    dragInput = aGameObject.AddComponent<VirtualScrollDragInput>();
                
                dragInput.BeginDrag += OnDragBegin;
                dragInput.Drag += OnDrag;
                dragInput.EndDrag += OnEndDrag;
                dragInput.PointerDown += OnPointerDown;
                dragInput.PointerUp += OnPointerUp;
                dragInput.PointerEnter += OnPointerEnter;
                dragInput.PointerExit += OnPointerExit;
            }
            else if (dragInput.IsNotNull())
            {
                dragInput.BeginDrag -= OnDragBegin;
                dragInput.Drag -= OnDrag;
                dragInput.EndDrag -= OnEndDrag;
                dragInput.PointerDown -= OnPointerDown;
                dragInput.PointerUp -= OnPointerUp;
                dragInput.PointerEnter -= OnPointerEnter;
                dragInput.PointerExit -= OnPointerExit;
            }
        }

        /// <summary>
        /// Subclasses override these handlers to move the content, then call base so the public
        /// event is still raised.
        /// </summary>
        protected virtual void OnDragBegin(PointerEventData aEventData)
        {
            DispatchDragBegins(aEventData);
        }

        protected virtual void OnDrag(PointerEventData aEventData)
        {
            DispatchDragEvent(aEventData);
        }

        protected virtual void OnEndDrag(PointerEventData aEventData)
        {
            DispatchDragEnd(aEventData);
        }

        protected virtual void OnPointerDown(PointerEventData aEventData)
        {
            // Touching the list asks the container to stop moving before PointerDown is raised.
            // The elastic clamp and momentum behaviours listen for that request and cancel their
            // dampers.
            m_ItemContainer.StopMoving();
            DispatchPointerDown(aEventData);
        }

        protected virtual void OnPointerUp(PointerEventData aEventData)
        {
            DispatchPointerUp(aEventData);
        }

        protected virtual void OnPointerEnter(PointerEventData aEventData)
        {
            DispatchPointerEnter(aEventData);
        }
        
        protected virtual void OnPointerExit(PointerEventData aEventData)
        {
            DispatchPointerExit(aEventData);
        }

        #region Dispatch Callbacks
        
        protected void DispatchDragBegins(PointerEventData aEventData)
        {
            DragBegin.SafeInvoke(aEventData);
        }

        protected void DispatchDragEvent(PointerEventData aEventData)
        {
            Drag.SafeInvoke(aEventData);
        }

        protected void DispatchDragEnd(PointerEventData aEventData)
        {
            DragEnd.SafeInvoke(aEventData);
        }

        protected void DispatchPointerUp(PointerEventData aEventData)
        {
            PointerUp.SafeInvoke(aEventData);
        }

        protected void DispatchPointerDown(PointerEventData aEventData)
        {
            PointerDown.SafeInvoke(aEventData);
        }
        
        protected void DispatchPointerEnter(PointerEventData aEventData)
        {
            PointerEnter.SafeInvoke(aEventData);
        }
        
        protected void DispatchPointerExit(PointerEventData aEventData)
        {
            PointerExit.SafeInvoke(aEventData);
        }
        #endregion
        
        protected void SetIsMoving_Internal(bool aValue)
        {
            // Repeated calls with the same value, such as OnDrag on every frame of a drag, raise
            // IsMovingChanged only once.
            if (IsMoving == aValue)
                return;
            IsMoving = aValue;
            IsMovingChanged.SafeInvoke(IsMoving);
        }

    }
}
