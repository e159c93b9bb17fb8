/*
 * Fronts a virtual scroll list as a Unity component. Awake finds the config component on the same
 * GameObject and checks the core parts in turn: controller, viewport, item container and scroller.
 * It then adds default scroll, drag and clamp behaviours where none exist and initializes the
 * optional scrollbar, the mouse wheel and the list components with the config. Item operations and
 * Count are forwarded to the controller resolved through the config, so they only work after Awake
 * has stored it. The controller's pool and renderer events are relayed to this object's own events
 * until OnDestroy unhooks them. The older scrolling and positioning members throw
 * NotSupportedException.
 */
using BelmeZa;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BelmeZa
{
    public class VirtualScrollList : UnityBehaviour, IVirtualScrollList
    {
        #region Virtual functions.

        /// <summary>
        /// Resolves the controller through the config on every access; the config keeps the first
        /// one found in a field, so repeated calls are cheap. It throws instead of returning null,
        /// so a missing controller surfaces at the call that needs it. Before Awake has run,
        /// m_Config is null and the dereference itself throws.
        /// </summary>
        protected virtual IVirtualScrollListController ScrollListController
        {
            get
            {
                var scrollList = m_Config.ScrollList<IVirtualScrollListController>();
                if (scrollList == null)
                {
                    throw new NullReferenceException(string.Format("{0}::ScrollList getter -- Couldn't find IVirtualScrollListController. Check it is set on the functionalities GameObject and the GameObejct is linked in the config.", GetType()));
                }

                return scrollList;
            }
        }

        #endregion

        #region Variables.

        /// <summary>
        /// Set only in Awake, from a component on this same GameObject, and cleared in OnDestroy;
        /// every forwarding member and GetListComponent reads through it.
        /// </summary>
        private IVirtualScrollListConfig m_Config;

        #endregion

        #region IVirtualScrollList properties and functions implementation.

        /// <summary>
        /// Raised once, at the end of Awake, after every component has been initialized; code that
        /// subscribes later should check IsReady instead of waiting for this event.
        /// </summary>
        public event Action<IVirtualScrollList> Ready;
        public event Action<IVirtualScrollItemMetaData> ItemUnpooled;
        public event Action<IVirtualScrollItemMetaData> ItemPooled;
        public event Action<GameObject> RendererInstanciated;

        [Obsolete("Use GetListComponent<T> to retrieve a IPositioningBehaviour component instead")]
        public event Action<int, int> OnCenterIndexChanged;

        [Obsolete("Use GetListComponent<T> to retrieve a IPositioningBehaviour component instead")]
        public int BeginIndex { get { throw new NotSupportedException(); } }

        [Obsolete("Use GetListComponent<T> to retrieve a IPositioningBehaviour component instead")]
        public int MidIndex { get { throw new NotSupportedException(); } }

        [Obsolete("Use GetListComponent<T> to retrieve a IPositioningBehaviour component instead")]
        public int EndIndex { get { throw new NotSupportedException(); } }

        [Obsolete("Use GetListComponent<T> to retrieve a IVirtualScrollListItemContainer component instead")]
        public Vector2 VirtualSize { get { throw new NotSupportedException(); } }

        /// <summary>
        /// Becomes true only as the last step of a successful Awake; if any validation fails, Awake
        /// throws first and this stays false.
        /// </summary>
        public virtual bool IsReady { get; protected set; }

        /// <summary>
        /// Returns the controller's coroutine unchanged, so a caller can yield on it to wait for
        /// the preload to finish.
        /// </summary>
        public virtual Coroutine PreloadRData(List<RData> aAvailableRData)
        {
            return ScrollListController.PreloadRData(aAvailableRData);
        }

        public virtual IVirtualScrollItemMetaData GetItemAt(int aIndex)
        {
            return ScrollListController.GetItemAt(aIndex);
        }

        public virtual void AddItem(IVirtualScrollEntry aModel)
        {
            ScrollListController.AddItem(aModel);
        }

        public virtual void AddItemAt(IVirtualScrollEntry aModel, int aIndex)
        {
            ScrollListController.AddItemAt(aModel, aIndex);
        }

        public virtual void RemoveItem(IVirtualScrollEntry aModel)
        {
            ScrollListController.RemoveItem(aModel);
        }

        public virtual void RemoveItemAt(int aIndex)
        {
            ScrollListController.RemoveItemAt(aIndex);
        }

        /// <summary>
        /// Looks the component up on the config's functionalities container, using the config's
        /// per-type cache; the result is null when the container is unset or has no component of
        /// type T.
        /// </summary>
        public T GetListComponent<T>() where T : class, IVirtualScrollListComponent
        {
            return m_Config.GetBehaviour<T>();
        }

        [Obsolete("Use GetListComponent<T> to retrieve a IScrollBehaviour component instead")]
        public void ScrollTo(int aIndex)
        {
            throw new NotSupportedException();
        }

        [Obsolete("Use GetListComponent<T> to retrieve a IScrollBehaviour component instead")]
        public void ScrollTo(IVirtualScrollEntry aModel)
        {
            throw new NotSupportedException();
        }

        [Obsolete("Use GetListComponent<T> to retrieve a IScrollBehaviour component instead")]
        public void ScrollTo(float aPosition)
        {
            throw new NotSupportedException();
        }

        [Obsolete("Use GetListComponent<T> to retrieve a IScrollBehaviour component instead")]
        public void ScrollToPercent(float aPercent)
        {
            throw new NotSupportedException();
        }

        [Obsolete("Use GetListComponent<T> to retrieve a IScrollBehaviour component instead")]
        public void ScrollToObject(object aObject)
        {
            throw new NotSupportedException();
        }

        [Obsolete("Use GetListComponent<T> to retrieve a IPositioningBehaviour component instead")]
        public IVirtualScrollItemMetaData ItemCloserToPosition(Vector2 aPosition)
        {
            throw new NotSupportedException();
        }

        public virtual int Count { get { return ScrollListController.Count; } }

        #endregion

        #region Unity API.

        /// <summary>
        /// Awake this instance.
        /// </summary>
        protected virtual void Awake()
        {
            // The non-generic lookup takes an interface type, so any component implementing the
            // config interface is accepted.
            m_Config = GetComponent(typeof(IVirtualScrollListConfig)) as IVirtualScrollListConfig;

            // Each failed check deactivates the GameObject before throwing, so a misconfigured
            // list stays inactive rather than running half set up; the first missing part in the
            // order below is the one reported.
            if (m_Config == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format("{2}::Awake() -- Couldn't find ScrollList configuration attached to prefab {0}. You need a component implementing the {1} interface at the same level than the scroll list component", gameObject, typeof(IVirtualScrollListConfig), typeof(VirtualScrollList)));
            }

            if (m_Config.ScrollList<IVirtualScrollListController>() == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format("{2}::Awake() -- Couldn't find ScrollList. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.", gameObject, typeof(IVirtualScrollListController), typeof(VirtualScrollList)));
            }

            if (m_Config.ViewPort<IScrollListViewport>() == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format("{2}::Awake() -- Couldn't find Viewport. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.", gameObject, typeof(IScrollListViewport), typeof(VirtualScrollList)));
            }

            if (m_Config.ItemContainer<IVirtualScrollListItemContainer>() == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format("{2}::Awake() -- Couldn't find ItemContainer. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.", gameObject, typeof(IVirtualScrollListItemContainer), typeof(VirtualScrollList)));
            }

            if (m_Config.Scroller<IVirtualScrollerController>() == null)
            {
                gameObject.SetActive(false);
                throw new NullReferenceException(string.Format("{2}::Awake() -- Couldn't find Scroller. Either it's not assigned in configuration on prefab {0}, or it's not implementing the {1} interface.", gameObject, typeof(IVirtualScrollerController), typeof(VirtualScrollList)));
            }

            // Defaults are added before the Init calls, so components added here are already on
            // the container when the loop below fetches the components to initialize.
            AddDefaultComponents();

            // The optional components are retrieved and initialized here so that the other can use them.

            if (m_Config.Scrollbar<IVirtualScrollbar>() != null)
            {
                // The config returns null for the scrollbar and the mouse wheel when their Use
                // flags are off, so disabled parts are skipped. Both are initialized before the
                // general loop so the other components can rely on them.
                m_Config.Scrollbar<IVirtualScrollbar>().Init(m_Config);
            }

            if (m_Config.MouseWheelController<IMouseWheelController>() != null)
            {
                m_Config.MouseWheelController<IMouseWheelController>().Init(m_Config);
            }

            // Every component on the functionalities container that implements
            // IVirtualScrollListComponent gets the config, in the container's component order.
            foreach (var scrollListComponent in m_Config.GetAllScrollListComponents())
            {
                scrollListComponent.Init(m_Config);
            }

            // Subscribed only after all Init calls, so pool or renderer events the controller
            // raises during initialization are not relayed.
            ScrollListController.ItemPooled += ScrollListOnItemPooled;
            ScrollListController.ItemUnpooled += ScrollListOnItemUnpooled;
            ScrollListController.RendererInstanciated += ScrollListOnRendererInstanciated;

            IsReady = true;
            Ready.SafeInvoke(this);
        }

        /// <summary>
        /// Unsubscribes from the same controller instance the config cached at Awake, then drops
        /// all subscribers so they are not kept alive through this object.
        /// </summary>
        protected override void OnDestroy()
        {
            var scrollList = m_Config.ScrollList<IVirtualScrollListController>();
            if (scrollList != null)
            {
                scrollList.ItemPooled -= ScrollListOnItemPooled;
                scrollList.ItemUnpooled -= ScrollListOnItemUnpooled;
                scrollList.RendererInstanciated -= ScrollListOnRendererInstanciated;
            }

            ItemPooled = null;
            ItemUnpooled = null;
            RendererInstanciated = null;
            Ready = null;

            m_Config = null;

            base.OnDestroy();
        }

        /// <summary>
        /// The relays are virtual so a subclass can filter or add work before forwarding to its own
        /// subscribers.
        /// </summary>
        protected virtual void ScrollListOnItemPooled(IVirtualScrollItemMetaData aVirtualScrollItemMetaData)
        {
            ItemPooled.SafeInvoke(aVirtualScrollItemMetaData);
        }

        protected virtual void ScrollListOnItemUnpooled(IVirtualScrollItemMetaData aVirtualScrollItemMetaData)
        {
            ItemUnpooled.SafeInvoke(aVirtualScrollItemMetaData);
        }

        protected virtual void ScrollListOnRendererInstanciated(GameObject aGameObject)
        {
            RendererInstanciated.SafeInvoke(aGameObject);
        }

        /// <summary>
        /// Each default is added only when the config finds no component of that interface, so a
        /// behaviour already placed on the container in the prefab takes precedence. The fill
        /// direction picks the scroll behaviour: TopToBottom or BottomToTop gives
        /// VerticalScrollBehaviour, LeftToRight or RightToLeft gives HorizontalScrollBehaviour. The
        /// clamp default turns clamping off. AddBehaviour does nothing when the config has no
        /// container.
        /// </summary>
        protected virtual void AddDefaultComponents()
        {
            if (m_Config.GetBehaviour<IScrollBehaviour>() == null)
            {
                switch (m_Config.FillDirection)
                {
                    case VirtualScrollListEnum.EFillDirection.TopToBottom:
                    case VirtualScrollListEnum.EFillDirection.BottomToTop:
                        m_Config.AddBehaviour<VerticalScrollBehaviour>();
                        break;
                    case VirtualScrollListEnum.EFillDirection.LeftToRight:
                    case VirtualScrollListEnum.EFillDirection.RightToLeft:
                        m_Config.AddBehaviour<HorizontalScrollBehaviour>();
                        break;
                }
            }

            if (m_Config.GetBehaviour<IDragBehaviour>() == null)
            {
                m_Config.AddBehaviour<DefaultDragBehaviour>();
            }

            if (m_Config.GetBehaviour<IClampBehaviour>() == null)
            {
                m_Config.AddBehaviour<DisabledClampingBehaviour>();
            }
        }

        [Obsolete("Use GetListComponent<T> instead")]
        public T GetBehaviour<T>() where T : class, IVirtualScrollListComponent
        {
            throw new NotSupportedException();
        }

        [Obsolete("Use GetListComponent<T> to retrieve a IVirtualScrollbar component instead")]
        public T Scrollbar<T>() where T : class, IVirtualScrollbar
        {
            throw new NotSupportedException();
        }

        [Obsolete("Use GetListComponent<T> to retrieve a IMouseWheelController component instead")]
        public T MouseWheelController<T>() where T : class, IMouseWheelController
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
