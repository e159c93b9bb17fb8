/*
 * Holds the inspector settings of a virtual scroll list and resolves its parts. The controller,
 * viewport, item container and scroller are looked up on the functionalities container GameObject.
 * The scrollbar and mouse wheel controller come from their own GameObjects, and only while their
 * Use flags are set. All lookups go through Get, which caches components by requested type in one
 * dictionary, and the typed accessors also keep their first non-null result in a field. Canvas and
 * CanvasScaler are fetched lazily from the canvas transform, and AddBehaviour lets the list add
 * default behaviours to the container at runtime.
 */
namespace BelmeZa
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Virtual scroll list configuration. This class is in charge of the configuration of the core components of the scroll list.
    /// </summary>
    public class VirtualScrollListConfig : UnityBehaviour, IVirtualScrollListConfig
    {
        #region Public property getters.

        /// <summary>
        /// Unlike Canvas, this reads the transform without a null check, so m_CanvasTransform must
        /// be assigned before Scale is read.
        /// </summary>
        public virtual Vector3 Scale
        {
            get
            {
                return m_CanvasTransform.localScale;
            }
        }

        /// <summary>
        /// A Canvas assigned in the inspector is used as is; otherwise it is fetched from the
        /// canvas transform once and stored. The transform is checked first, so it must be set even
        /// when m_Canvas is assigned, and a transform with no Canvas throws on every access.
        /// </summary>
        public Canvas Canvas
        {
            get
            {
                if (m_CanvasTransform == null)
                {
                    throw new NullReferenceException("VirtualScrollListConfig::Canvas -- Failed to get Canvas.");
                }

                if (m_Canvas == null)
                {
                    m_Canvas = m_CanvasTransform.GetComponent<Canvas>();
                }

                if (m_Canvas == null)
                {
                    throw new NullReferenceException("VirtualScrollListConfig::Canvas -- Failed to get Canvas.");
                }

                return m_Canvas;
            }
        }

        /// <summary>
        /// Same lazy lookup and failure rules as Canvas, applied to the CanvasScaler.
        /// </summary>
        public CanvasScaler CanvasScaler
        {
            get
            {
                if (m_CanvasTransform == null)
                {
                    throw new NullReferenceException("VirtualScrollListConfig::CanvasScaler -- Failed to get CanvasScaler.");
                }

                if (m_CanvasScaler == null)
                {
                    m_CanvasScaler = m_CanvasTransform.GetComponent<CanvasScaler>();
                }

                if (m_CanvasScaler == null)
                {
                    throw new NullReferenceException("VirtualScrollListConfig::CanvasScaler -- Failed to get CanvasScaler.");
                }

                return m_CanvasScaler;
            }
        }

        /// <summary>
        /// Converts screen pixels to reference-resolution units by blending the width and height
        /// ratios with matchWidthOrHeight. Example: a 1920x1080 reference on a 1280x1080 screen
        /// with match 0.5 gives ratios 1.5 and 1.0, so fCalc = 0.5*1.5 + 0.5*1.0 = 1.25. Both
        /// returned components are that value, since the Vector3 is converted to Vector2 and z is
        /// dropped.
        /// </summary>
        public Vector2 ScrollMultiplier
        {
            get
            {
                var canvasScaler = CanvasScaler;
                var refRes = canvasScaler.referenceResolution;
                var matchWidthOrHeight = canvasScaler.matchWidthOrHeight;
                var calcRatio = new Vector3(refRes.x / Screen.width, refRes.y / Screen.height, 0f);
                var fCalc = ((1f - matchWidthOrHeight) * calcRatio.x) + (matchWidthOrHeight * calcRatio.y);
                calcRatio = new Vector3(fCalc, fCalc, 0f);
                return calcRatio;
            }
        }

        /// <summary>
        /// Goes through Canvas, so it throws under the same conditions.
        /// </summary>
        public virtual Camera Camera
        {
            get
            {
                return Canvas.worldCamera;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to hide the scrollbar automatically.
        /// </summary>
        public virtual bool AutoHideScrollbar
        {
            get
            {
                return m_AutoHideScrollbar;
            }
        }

        /// <summary>
        /// Gets a value indicating whether to scale handle.
        /// </summary>
        public virtual bool AutoScaleHandle
        {
            get
            {
                return m_AutoScaleHandle;
            }
        }

        /// <summary>
        /// Gets the minimum width of handle as a proportion of the scrollbar size: Between 0-1.
        /// </summary>
        public virtual float MinHandleSize
        {
            get
            {
                return m_MinHandleSize;
            }
        }

        public virtual int MaxDisplayCount
        {
            get
            {
                return m_MaxDisplayCount;
            }
        }

        public virtual VirtualScrollListEnum.EFillDirection FillDirection
        {
            get
            {
                return m_FillDirection;
            }
        }

        public virtual float PaddingTop
        {
            get
            {
                return m_PaddingTop;
            }
        }

        public virtual float PaddingBottom
        {
            get
            {
                return m_PaddingBottom;
            }
        }

        public virtual float PaddingLeft
        {
            get
            {
                return m_PaddingLeft;
            }
        }

        public virtual float PaddingRight
        {
            get
            {
                return m_PaddingRight;
            }
        }

        /// <summary>
        /// Backed by m_ItemPadding, the spacing between consecutive items, as opposed to the four
        /// edge paddings.
        /// </summary>
        public float PaddingBetweenItems
        {
            get
            {
                return m_ItemPadding;
            }
        }

        public virtual float ScrollSpeed
        {
            get
            {
                return m_ScrollSpeed;
            }
        }

        public virtual float MouseWheelSensitivity
        {
            get
            {
                return m_MouseWheelSensitivity;
            }
        }

        /// <summary>
        /// Null when no mask object is assigned.
        /// </summary>
        public virtual Transform MaskTransform
        {
            get
            {
                return m_Mask != null ? m_Mask.transform : null;
            }
        }

        public virtual GameObject Mask
        {
            get
            {
                return m_Mask;
            }
        }

        public virtual bool UseScrollbar
        {
            get
            {
                return m_UseScrollbar;
            }
        }

        public virtual bool UseMouseWheel
        {
            get
            {
                return m_UseMouseWheel;
            }
        }

        #endregion

        #region Unity API

        /// <summary>
        /// Drops every scene and cached interface reference so nothing is kept alive after the list
        /// is destroyed.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            m_CanvasScaler = null;
            m_Canvas = null;
            m_Scrollbar = null;
            m_MouseWheelController = null;
            m_CanvasTransform = null;
            m_FunctionalitiesContainer = null;
            m_IItemContainer = null;
            m_IMouseWheel = null;
            m_IScrollbar = null;
            m_IScroller = null;
            m_IScrollList = null;
            m_IViewport = null;
            m_Mask = null;
        }

        #endregion

        #region Inherited members.

        /// <summary>
        /// The non-generic GetComponents already filters by the interface, so each cast succeeds. A
        /// new array is built on every call, in the container's component order, and the container
        /// must be assigned because it is dereferenced directly.
        /// </summary>
        public virtual IVirtualScrollListComponent[] GetAllScrollListComponents()
        {
            var coreComponents = m_FunctionalitiesContainer.GetComponents(typeof(IVirtualScrollListComponent));
            var behaviours = new IVirtualScrollListComponent[coreComponents.Length];

            for (int i = 0; i < coreComponents.Length; ++i)
            {
                behaviours[i] = (IVirtualScrollListComponent)coreComponents[i];
            }

            return behaviours;
        }

        /// <summary>
        /// Adds the specified component to the functionalities GameObject, if one is set.
        /// </summary>
        /// <typeparam name="T">Any MonoBehaviour.</typeparam>
        public void AddBehaviour<T>() where T : MonoBehaviour
        {
            // Does nothing when no container is set, so the later lookups simply find no
            // component.
            if (m_FunctionalitiesContainer != null)
            {
                m_FunctionalitiesContainer.AddComponent<T>();
            }
        }

        /// <summary>
        /// The first non-null result is kept in m_IScrollList and returned on later calls whatever
        /// T is. Asking for a T that the stored object does not implement therefore throws
        /// InvalidCastException. When nothing is found, the field stays null and the next call
        /// searches again. ViewPort, ItemContainer and Scroller follow the same pattern.
        /// </summary>
        public virtual T ScrollList<T>() where T : class, IVirtualScrollListController
        {
            if (m_IScrollList != null)
            {
                return (T)m_IScrollList;
            }

            m_IScrollList = this.Get<T>(m_FunctionalitiesContainer) as IVirtualScrollListController;

            return (T)m_IScrollList;
        }

        public virtual T ViewPort<T>() where T : class, IScrollListViewport
        {
            if (m_IViewport != null)
            {
                return (T)m_IViewport;
            }

            m_IViewport = this.Get<T>(m_FunctionalitiesContainer) as IScrollListViewport;

            return (T)m_IViewport;
        }

        public virtual T ItemContainer<T>() where T : class, IVirtualScrollListItemContainer
        {
            if (m_IItemContainer != null)
            {
                return ((T)m_IItemContainer);
            }

            m_IItemContainer = this.Get<T>(m_FunctionalitiesContainer) as IVirtualScrollListItemContainer;

            return (T)m_IItemContainer;
        }

        public virtual T Scroller<T>() where T : class, IVirtualScrollerController
        {
            if (m_IScroller != null)
            {
                return ((T)m_IScroller);
            }

            m_IScroller = this.Get<T>(m_FunctionalitiesContainer) as IVirtualScrollerController;

            return (T)m_IScroller;
        }

        /// <summary>
        /// No field cache here; repeated lookups rely on the per-type dictionary in Get.
        /// </summary>
        public T GetBehaviour<T>() where T : class, IVirtualScrollListComponent
        {
            return this.Get<T>(m_FunctionalitiesContainer);
        }

        /// <summary>
        /// Returns null while m_UseMouseWheel is false, even if a controller is present. Otherwise
        /// it searches m_MouseWheelController rather than the functionalities container.
        /// </summary>
        public virtual T MouseWheelController<T>() where T : class, IMouseWheelController
        {
            if (!m_UseMouseWheel)
            {
                return null;
            }

            if (m_IMouseWheel != null)
            {
                return (T)m_IMouseWheel;
            }

            m_IMouseWheel = this.Get<T>(m_MouseWheelController) as IMouseWheelController;

            return (T)m_IMouseWheel;
        }

        /// <summary>
        /// Gated by m_UseScrollbar and searched on m_Scrollbar, in the same way as the mouse wheel.
        /// </summary>
        public virtual T Scrollbar<T>() where T : class, IVirtualScrollbar
        {
            if (!m_UseScrollbar)
            {
                return null;
            }

            if (m_IScrollbar != null)
            {
                return (T)m_IScrollbar;
            }

            m_IScrollbar = this.Get<T>(m_Scrollbar) as IVirtualScrollbar;

            return (T)m_IScrollbar;
        }

        #endregion

        #region Inspector fields.

        /// <summary>
        /// Public so Unity serializes them; the initializers are the defaults a new component gets
        /// in the inspector.
        /// </summary>
        public bool m_AutoHideScrollbar = true;

        public bool m_AutoScaleHandle = true;

        public RectTransform m_CanvasTransform;

        public CanvasScaler m_CanvasScaler;
        
        public Canvas m_Canvas;

        public int m_MaxDisplayCount = 10;

        /// <summary>
        /// Proportion of the scrollbar length, expected between 0 and 1; 0.1 keeps the handle at a
        /// tenth of the bar at least.
        /// </summary>
        public float m_MinHandleSize = 0.1f;

        public float m_MouseWheelSensitivity = 100.0f;

        public GameObject m_Mask;

        public float m_OutOfBoundsTolerance = 3.0f;

        public VirtualScrollListEnum.EFillDirection m_FillDirection;

        /// <summary>
        /// Each functionality is a component of this GameObject.
        /// </summary>
        public GameObject m_FunctionalitiesContainer;

        public GameObject m_MouseWheelController;

        public float m_ItemPadding;

        public float m_PaddingBottom;

        public float m_PaddingLeft;

        public float m_PaddingRight;

        public float m_PaddingTop;

        public GameObject m_Scrollbar;

        public float m_ScrollSpeed = 1f;

        public bool m_UseMouseWheel;

        public bool m_UseScrollbar;

        /// <summary>
        /// Filled lazily by the typed accessors and null until their first successful lookup.
        /// </summary>
        private IVirtualScrollListItemContainer m_IItemContainer;
        private IMouseWheelController m_IMouseWheel;
        private IVirtualScrollbar m_IScrollbar;
        private IVirtualScrollerController m_IScroller;
        private IVirtualScrollListController m_IScrollList;
        private IScrollListViewport m_IViewport;
        /// <summary>
        /// Keyed only by the requested type, not by GameObject. Once a type has been found on one
        /// GameObject, later requests for that type return that same component, whichever
        /// GameObject is passed.
        /// </summary>
        private Dictionary<Type, object> m_ComponentCache;

        #endregion // Inspector fields.

        #region Helper methods

        /// <summary>
        /// Retrieve the component specified by specified with T on aGameObject.
        /// </summary>
        /// <param name="aGameObject">The GameObejct we want to get the component on.</param>
        /// <typeparam name="T">The type we want to retrieve an instance of.</typeparam>
        protected T Get<T>(GameObject aGameObject) where T : class
        {
            // A missing GameObject returns null without creating or touching the cache.
            if (aGameObject == null)
            {
                return null;
            }

            if (m_ComponentCache == null)
            {
                m_ComponentCache = new Dictionary<System.Type, object>();
            }

            T component = null;

            // A cached null counts as a miss, so a type looked up before its component existed is
            // searched again. This is what lets AddDefaultComponents check for a behaviour, add
            // it, and then find it.
            if (m_ComponentCache.ContainsKey(typeof(T)))
            {
                component = (T)m_ComponentCache[typeof(T)];
            }

            if (component == null)
            {
                component = aGameObject.GetComponent(typeof(T)) as T;
                // The result is stored even when null, overwriting any earlier null entry for that
                // type.
                m_ComponentCache[typeof(T)] = component;
            }

            return component;
        }

        #endregion
    }
}
