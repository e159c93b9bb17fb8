// Stand-in for Unity's immediate-mode GUI (IMGUI): GUI, GUILayout, GUILayoutOption, GUIStyle, GUIStyleState, GUIContent, GUISkin, RectOffset, Event, EventType.
using UnityStubs;

namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, Repaint = 7, Layout = 8, Used = 12 }

	public sealed class Event
	{
		public static Event current { get; set; }

		public EventType type { get; set; }

		public void Use() { type = EventType.Used; }
	}

	public class RectOffset
	{
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }

		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }

		internal RectOffset Copy() { return new RectOffset(left, right, top, bottom); }
	}

	public class GUIContent
	{
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }

		public string text { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }

		internal GUIStyleState Copy() { return new GUIStyleState { textColor = textColor, background = background }; }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			normal = other.normal.Copy();
			padding = other.padding.Copy();
			border = other.border.Copy();
			overflow = other.overflow.Copy();
			margin = other.margin.Copy();
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			wordWrap = other.wordWrap;
			richText = other.richText;
			imagePosition = other.imagePosition;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
		}
		internal GUIStyle(string name, int pad) : this() { this.name = name; padding = new RectOffset(pad, pad, pad, pad); }

		public string name { get; set; } = "";
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public RectOffset padding { get; set; } = new RectOffset();
		public RectOffset border { get; set; } = new RectOffset();
		public RectOffset overflow { get; set; } = new RectOffset();
		public RectOffset margin { get; set; } = new RectOffset();
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public bool wordWrap { get; set; }
		public bool richText { get; set; }
		public ImagePosition imagePosition { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }

		// The size a content takes, from its characters at this font size (no font metrics here).
		public Vector2 CalcSize(GUIContent content)
		{
			float size = fontSize > 0 ? fontSize : 13f;
			string text = content == null ? "" : content.text ?? "";
			float width = fixedWidth > 0f ? fixedWidth : text.Length * size * 0.6f + padding.horizontal;
			float height = fixedHeight > 0f ? fixedHeight : size * 1.2f + padding.vertical;
			return new Vector2(width, height);
		}
	}

	public sealed class GUISkin : ScriptableObject
	{
		public GUIStyle box { get; set; } = new GUIStyle("box", 4);
		public GUIStyle label { get; set; } = new GUIStyle("label", 3);
		public GUIStyle button { get; set; } = new GUIStyle("button", 6);
		public GUIStyle toggle { get; set; } = new GUIStyle("toggle", 3);
		public GUIStyle textField { get; set; } = new GUIStyle("textfield", 3);
		public GUIStyle window { get; set; } = new GUIStyle("window", 8);
		public GUIStyle horizontalSlider { get; set; } = new GUIStyle("horizontalslider", 0);
		public GUIStyle horizontalSliderThumb { get; set; } = new GUIStyle("horizontalsliderthumb", 0);
	}

	public sealed class GUILayoutOption
	{
		internal enum Kind { Width, Height }
		internal readonly Kind m_Kind;
		internal readonly float m_Value;
		internal GUILayoutOption(Kind kind, float value) { m_Kind = kind; m_Value = value; }
	}

	public class GUI
	{
		public delegate void WindowFunction(int id);

		private static GUISkin s_Skin;
		public static GUISkin skin
		{
			get { if (s_Skin == null) s_Skin = ScriptableObject.CreateInstance<GUISkin>(); return s_Skin; }
			set { s_Skin = value; }
		}
		public static Color backgroundColor { get; set; } = Color.white;

		// A window is its content: the function draws it in each pass.
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
		{
			func(id);
			return clientRect;
		}
		/// <summary>
		/// Does nothing here; in Unity, calling it inside the window function lets the window be
		/// dragged by the given area.
		/// </summary>
		public static void DragWindow(Rect position) { }
	}

	public class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(GUILayoutOption.Kind.Width, width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(GUILayoutOption.Kind.Height, height); }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }

		/// <summary>
		/// A button is pressed when its text matches the queued click in the MouseUp pass, not by
		/// pointer position, so of two buttons with the same text the first drawn takes the click;
		/// Unity tests the mouse against the button's rect.
		/// </summary>
		public static bool Button(string text, params GUILayoutOption[] options) { return GUIPass.Pressed(text); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUIPass.Pressed(text); }

		public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options) { return GUIPass.Pressed(text) ? !value : value; }

		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			for (int i = 0; i < texts.Length; i++) if (GUIPass.Pressed(texts[i])) selected = i;
			return selected;
		}

		/// <summary>
		/// Text field and slider values come back unchanged here, so they can't be edited; Unity's
		/// TextField applies typed keys and HorizontalSlider follows the mouse.
		/// </summary>
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb, params GUILayoutOption[] options) { return value; }

		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
