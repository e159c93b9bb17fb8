using UnityEngine;
using UnityEngine.UI;

namespace BelmeZa
{
    /// <summary>
    /// Abstract Color Link
    /// Allows this object to change colors matching the color settings of the object it is linking to
    /// </summary>
    public abstract class AbstractColorLink<T> : UnityBehaviour
    {
        #region Exposed Variables
        /// <summary>
        /// The object to link to
        /// </summary>
        public GameObject m_Link;
        /// <summary>
        /// Should we use the linked objects colors?
        /// </summary>
        public bool m_UseLinkColors = false;
        /// <summary>
        /// Custom color to apply to the object
        /// </summary>
        [SerializeField]
        protected ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        #endregion Exposed Variables

        #region Protected Variables
        /// <summary>
        /// Current color applied to the object
        /// </summary>
        protected Color m_CurrentColor = Color.white;
        #endregion Protected Variables

        #region Properties          
        /// <summary>
        /// Gets or sets the target component
        /// </summary>
        /// <value>The target component.</value>
        protected T Target { get; set; }
        /// <summary>
        /// Gets or sets the link ISelectable component
        /// </summary>
        /// <value>The link component.</value>
        protected ISelectable Link { get; set; }
        #endregion Properties

        #region Unity Functions
        /// <summary>
        /// Both checks disable this component and return before subscribing, so a misconfigured
        /// link never receives state callbacks.
        /// </summary>
        protected virtual void Awake()
        {
            // Check for missing components
            if (m_Link == null)
            {
                UnityEngine.Debug.LogError((typeof(AbstractColorLink<T>) + " :: Link needs a ISelectable component"), gameObject);
                enabled = false;
                return;
            }
            // The link must carry an ISelectable component; having m_Link set is not enough on its
            // own.
            Link = m_Link.GetComponent(typeof(ISelectable)) as ISelectable;
            if (Link == null)
            {
                UnityEngine.Debug.LogError((typeof(AbstractColorLink<T>) + " :: Link needs a ISelectable component"), gameObject);
                enabled = false;
                return;
            }
            // The starting color is applied instantly before subscribing, so the first paint never
            // fades.
            m_CurrentColor = CurrenColorBlock.normalColor;
            ColorUpdated(true);
            // Subscribing last means any callback raised during subscription already sees Link and
            // m_CurrentColor set.
            Link.StateUpdated += LinkOnStateUpdated;
        }

        /// <summary>
        /// Callback when the Selectable link state has been updated
        /// </summary>
        /// <param name="aState"></param>
        /// <param name="aInstant"></param>
        private void LinkOnStateUpdated(int aState, bool aInstant)
        {
            // States outside these four cases leave m_CurrentColor unchanged, yet ColorUpdated
            // below still reapplies it.
            switch ((UGUISelectionState)aState)
            {
                case UGUISelectionState.Normal:
                    Normal(CurrenColorBlock.normalColor, aInstant);
                    break;
                case UGUISelectionState.Highlighted:
                    Highlighted(CurrenColorBlock.highlightedColor, aInstant);
                    break;
                case UGUISelectionState.Pressed:
                    Pressed(CurrenColorBlock.pressedColor, aInstant);
                    break;
                case UGUISelectionState.Disabled:
                    Disabled(CurrenColorBlock.disabledColor, aInstant);
                    break;
            }

            ColorUpdated(aInstant);
        }

        /// <summary>
        /// Overrides must set m_CurrentColor or call base, because ColorUpdated runs right after
        /// and reads it.
        /// </summary>
        protected virtual void Normal(Color aColor, bool aInstant)
        {
            m_CurrentColor = aColor;
        }

        protected virtual void Highlighted(Color aColor, bool aInstant)
        {
            m_CurrentColor = aColor;   
        }

        protected virtual void Pressed(Color aColor, bool aInstant)
        {
            m_CurrentColor = aColor;
        }

        protected virtual void Disabled(Color aColor, bool aInstant)
        {
            m_CurrentColor = aColor;
        }

        /// <summary>
        /// Hook for subclasses to apply m_CurrentColor to Target; aInstant true means no fade
        /// should run.
        /// </summary>
        protected virtual void ColorUpdated(bool aInstant){}
        #endregion

        #region Helper Functions
        /// <summary>
        /// Gets the color block to use
        /// </summary>
        protected ColorBlock CurrenColorBlock
        {
            // Link is assigned only when Awake passes its checks, so with m_UseLinkColors set this
            // getter depends on that.
            get
            {
                // Which color should we use?
                return m_UseLinkColors ? Link.colors : m_Colors;
            }
        }
        #endregion Helper Functions
    }
}
