/*
 * This component forwards uGUI pointer and drag callbacks on its GameObject to C# events, so other
 * components can react without implementing the EventSystem interfaces themselves. Each handler
 * raises its matching event with the original PointerEventData, and OnDestroy clears every
 * subscription. Only the three drag handlers are virtual, so subclasses can change drag forwarding
 * but not pointer down, up, enter or exit.
 */
using System;
using UnityEngine.EventSystems;

namespace BelmeZa
{
    public class VirtualScrollDragInput : UnityBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region Event handlers

        public event Action<PointerEventData> BeginDrag;

        public event Action<PointerEventData> Drag;

        public event Action<PointerEventData> EndDrag;

        public event Action<PointerEventData> PointerDown;

        public event Action<PointerEventData> PointerUp;

        public event Action<PointerEventData> PointerEnter;

        public event Action<PointerEventData> PointerExit;

        /// <summary>
        /// Dropping all subscribers on destroy leaves no references from this component to its
        /// listeners, even for listeners that never unsubscribed.
        /// </summary>
        protected override void OnDestroy()
        {
            BeginDrag = null;

            Drag = null;

            EndDrag = null;

            PointerDown = null;

            PointerUp = null;

            PointerEnter = null;

            PointerExit = null;
            base.OnDestroy();
        }
        #endregion
        #region IBeginDragHandler implementation
        public virtual void OnBeginDrag(PointerEventData aEventData)
        {
            // An event with no subscribers is null, so every handler raises its event through the
            // SafeInvoke extension instead of calling the delegate directly.
            BeginDrag.SafeInvoke(aEventData);
        }

        #endregion
        #region IDragHandler implementation
        /// <summary>
        /// This fires for every pointer move during a drag, after OnBeginDrag and before OnEndDrag.
        /// </summary>
        public virtual void OnDrag(PointerEventData aEventData)
        {
            Drag.SafeInvoke(aEventData);
        }
        #endregion
        #region IEndDragHandler implementation
        public virtual void OnEndDrag(PointerEventData aEventData)
        {
            EndDrag.SafeInvoke(aEventData);
        }

        #endregion
        #region IPointerDownHandler implementation
        public void OnPointerDown(PointerEventData aEventData)
        {
            PointerDown.SafeInvoke(aEventData);
        }

        #endregion
        #region IPointerUpHandler implementation
        public void OnPointerUp(PointerEventData aEventData)
        {
            PointerUp.SafeInvoke(aEventData);
        }
        #endregion
        #region IPointerEnterHandler implementation
        public void OnPointerEnter(PointerEventData aEventData)
        {
            PointerEnter.SafeInvoke(aEventData);
        }
        #endregion
        #region IPointerExitHandler implementation
        public void OnPointerExit(PointerEventData aEventData)
        {
            PointerExit.SafeInvoke(aEventData);
        }
        #endregion
    }
}
