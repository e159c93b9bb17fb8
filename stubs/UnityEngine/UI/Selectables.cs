// Stand-in for uGUI's widgets: UnityEngine.UI Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, ColorBlock, SpriteState.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] private Color m_NormalColor;
		[SerializeField] private Color m_HighlightedColor;
		[SerializeField] private Color m_PressedColor;
		[SerializeField] private Color m_DisabledColor;
		[SerializeField] private float m_ColorMultiplier;
		[SerializeField] private float m_FadeDuration;

		public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }
		public Color highlightedColor { get { return m_HighlightedColor; } set { m_HighlightedColor = value; } }
		public Color pressedColor { get { return m_PressedColor; } set { m_PressedColor = value; } }
		public Color disabledColor { get { return m_DisabledColor; } set { m_DisabledColor = value; } }
		public float colorMultiplier { get { return m_ColorMultiplier; } set { m_ColorMultiplier = value; } }
		public float fadeDuration { get { return m_FadeDuration; } set { m_FadeDuration = value; } }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					m_NormalColor = new Color32(255, 255, 255, 255),
					m_HighlightedColor = new Color32(245, 245, 245, 255),
					m_PressedColor = new Color32(200, 200, 200, 255),
					m_DisabledColor = new Color32(200, 200, 200, 128),
					m_ColorMultiplier = 1f,
					m_FadeDuration = 0.1f,
				};
			}
		}
	}

	[Serializable]
	public struct SpriteState
	{
		[SerializeField] private Sprite m_HighlightedSprite;
		[SerializeField] private Sprite m_PressedSprite;
		[SerializeField] private Sprite m_DisabledSprite;

		public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
		public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
		public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
	{
		public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }
		protected enum SelectionState { Normal = 0, Highlighted = 1, Pressed = 2, Disabled = 3 }

		[SerializeField] private Transition m_Transition = Transition.ColorTint;
		[SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] private SpriteState m_SpriteState;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Graphic m_TargetGraphic;

		private SelectionState m_CurrentSelectionState;
		private bool m_PointerInside;
		private bool m_PointerDown;

		public Transition transition { get { return m_Transition; } set { if (m_Transition == value) return; m_Transition = value; OnSetProperty(); } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
		public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { if (ReferenceEquals(m_TargetGraphic, value)) return; m_TargetGraphic = value; OnSetProperty(); } }
		public Image image { get { return m_TargetGraphic as Image; } set { targetGraphic = value; } }
		public bool interactable { get { return m_Interactable; } set { if (m_Interactable == value) return; m_Interactable = value; OnSetProperty(); } }

		protected SelectionState currentSelectionState { get { return m_CurrentSelectionState; } }

		// Interactable, and no parent CanvasGroup forbids it.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}

		protected override void Awake()
		{
			if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			m_CurrentSelectionState = SelectionState.Normal;
			InternalEvaluateAndTransitionToSelectionState(true);
		}

		protected override void OnDisable()
		{
			InstantClearState();
			base.OnDisable();
		}

		protected virtual void InstantClearState()
		{
			m_PointerInside = false;
			m_PointerDown = false;
			switch (m_Transition)
			{
				case Transition.ColorTint: StartColorTween(Color.white, true); break;
				case Transition.SpriteSwap: DoSpriteSwap(null); break;
			}
		}

		private void OnSetProperty() { if (isActiveAndEnabled) InternalEvaluateAndTransitionToSelectionState(false); }

		private void InternalEvaluateAndTransitionToSelectionState(bool instant)
		{
			SelectionState state = !IsInteractable() ? SelectionState.Disabled
				: m_PointerDown && m_PointerInside ? SelectionState.Pressed
				: m_PointerInside ? SelectionState.Highlighted
				: SelectionState.Normal;
			m_CurrentSelectionState = state;
			DoStateTransition(state, instant);
		}

		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			Color tint;
			Sprite swap;
			switch (state)
			{
				case SelectionState.Highlighted: tint = m_Colors.highlightedColor; swap = m_SpriteState.highlightedSprite; break;
				case SelectionState.Pressed: tint = m_Colors.pressedColor; swap = m_SpriteState.pressedSprite; break;
				case SelectionState.Disabled: tint = m_Colors.disabledColor; swap = m_SpriteState.disabledSprite; break;
				default: tint = m_Colors.normalColor; swap = null; break;
			}
			if (!gameObject.activeInHierarchy) return;
			// An Animation transition does nothing here, where Unity sets the animator trigger for
			// the new state.
			switch (m_Transition)
			{
				case Transition.ColorTint: StartColorTween(tint * m_Colors.colorMultiplier, instant); break;
				case Transition.SpriteSwap: DoSpriteSwap(swap); break;
			}
		}

		private void StartColorTween(Color target, bool instant)
		{
			if (m_TargetGraphic == null) return;
			m_TargetGraphic.CrossFadeColor(target, instant ? 0f : m_Colors.fadeDuration, true, true);
		}

		private void DoSpriteSwap(Sprite newSprite)
		{
			if (image == null) return;
			image.overrideSprite = newSprite;
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
			m_PointerDown = true;
			InternalEvaluateAndTransitionToSelectionState(false);
		}

		public virtual void OnPointerUp(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			m_PointerDown = false;
			InternalEvaluateAndTransitionToSelectionState(false);
		}

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			m_PointerInside = true;
			InternalEvaluateAndTransitionToSelectionState(false);
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			m_PointerInside = false;
			InternalEvaluateAndTransitionToSelectionState(false);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (!IsActive() || !IsInteractable()) return;
			m_OnClick.Invoke();
		}

		internal override string DescribeForScreen() { return "[button]"; }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] private ToggleGroup m_Group;
		[SerializeField] private bool m_IsOn;
		public ToggleEvent onValueChanged = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_Group; }
			set
			{
				if (m_Group != null) m_Group.UnregisterToggle(this);
				m_Group = value;
				if (m_Group != null && IsActive()) { m_Group.RegisterToggle(this); if (m_IsOn) m_Group.NotifyToggleOn(this); }
			}
		}

		public bool isOn
		{
			get { return m_IsOn; }
			set { Set(value); }
		}

		/// <summary>
		/// Unity's Toggle also fades its checkmark graphic to the new state; this stub has no such
		/// graphic.
		/// </summary>
		private void Set(bool value)
		{
			if (m_IsOn == value) return;
			m_IsOn = value;
			if (m_Group != null && IsActive())
			{
				if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
				{
					m_IsOn = true;
					m_Group.NotifyToggleOn(this);
				}
			}
			onValueChanged.Invoke(m_IsOn);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_Group != null) m_Group.RegisterToggle(this);
		}

		protected override void OnDisable()
		{
			if (m_Group != null) m_Group.UnregisterToggle(this);
			base.OnDisable();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (!IsActive() || !IsInteractable()) return;
			isOn = !isOn;
		}

		internal override string DescribeForScreen() { return m_IsOn ? "[x]" : "[ ]"; }
	}

	public class ToggleGroup : UIBehaviour
	{
		[SerializeField] private bool m_AllowSwitchOff;
		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		public bool allowSwitchOff { get { return m_AllowSwitchOff; } set { m_AllowSwitchOff = value; } }

		/// <summary>
		/// Turns off every other registered toggle, and each one that was on sends its own
		/// onValueChanged through its isOn setter; Unity first throws ArgumentException when the
		/// toggle is not in the group, which this stub does not check.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in m_Toggles.ToArray()) if (t != toggle) t.isOn = false;
		}
		public void RegisterToggle(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }
		public void UnregisterToggle(Toggle toggle) { m_Toggles.Remove(toggle); }
		public bool AnyTogglesOn() { return m_Toggles.Exists(t => t.isOn); }
	}

	/// <summary>
	/// Can't be dragged here: unlike Unity's Slider it has no pointer or drag handlers and no fill
	/// or handle rects, so only code that sets value changes it.
	/// </summary>
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MinValue;
		[SerializeField] private float m_MaxValue = 1f;
		[SerializeField] private bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

		public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }
		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		private void Set(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers) v = Mathf.Round(v);
			if (m_Value == v) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}
	}

	public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler
	{
		public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		[SerializeField] private Direction m_Direction = Direction.LeftToRight;
		[SerializeField] private float m_Value;
		[SerializeField] private float m_Size = 0.2f;
		[SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float value { get { return m_Value; } set { Set(value); } }
		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
		public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		private void Set(float input)
		{
			float v = Mathf.Clamp01(input);
			if (m_Value == v) return;
			m_Value = v;
			m_OnValueChanged.Invoke(v);
		}

		public virtual void OnBeginDrag(PointerEventData eventData) { }

		// The handle follows the finger: the drag over the free length of the bar moves the value.
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable()) return;
			RectTransform rt = transform as RectTransform;
			if (rt == null) return;
			bool horizontal = m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft;
			float length = (horizontal ? rt.rect.width : rt.rect.height) * (1f - m_Size);
			if (length <= 0f) return;
			// Moves by the pointer's delta, where Unity places the handle from the pointer
			// position; for example a 200-wide bar with size 0.2 has 160 free, so a drag of 40
			// adds 0.25, or subtracts it right to left.
			float move = (horizontal ? eventData.delta.x : eventData.delta.y) / length;
			if (m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom) move = -move;
			Set(m_Value + move);
		}
	}
}
