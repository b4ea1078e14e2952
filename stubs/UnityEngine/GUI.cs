// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle) for this project's build. Nothing
// is drawn: each control of a pass is recorded (kind, screen rect after window, group and scroll
// offsets, text, style name), so the host can print the screen and press a control. A Button is true
// when the press is released inside it, a RepeatButton while pressed inside it, a Toggle flips, a
// slider takes the pressed point, a TextField takes typed text up to its max length.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public sealed class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public sealed class GUIStyle
	{
		public string name = string.Empty;
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
		public RectOffset padding = new RectOffset();
		public static GUIStyle none { get { return new GUIStyle { name = "none" }; } }

		public GUIStyle() { }
		internal GUIStyle(string name)
		{
			this.name = name;
			normal.background = new Texture2D { name = "blank" };
		}
	}

	/// <summary>Its styles are made on first GetStyle, each with a blank background.</summary>
	public sealed class GUISkin : Object
	{
		readonly List<GUIStyle> styles = new List<GUIStyle>();
		public GUIStyle window = new GUIStyle("window"), label = new GUIStyle("label"), button = new GUIStyle("button"),
			textField = new GUIStyle("textfield"), box = new GUIStyle("box"), toggle = new GUIStyle("toggle"),
			horizontalSlider = new GUIStyle("horizontalslider");
		internal static readonly GUISkin Default = new GUISkin { name = "default" };

		public GUISkin()
		{
			for (int i = 0; i < 32; i++) styles.Add(new GUIStyle("custom" + i));
		}
		public GUIStyle[] customStyles { get { return styles.ToArray(); } }
		public GUIStyle GetStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { window, label, button, textField, box, toggle, horizontalSlider }.Concat(styles))
				if (string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			// A name found in none of the skin's styles gets a new style with that name and a
			// blank background, and the style is kept in the skin, so later calls return it and
			// customStyles grows by one. Unity instead logs a warning and returns a fallback style
			// without adding anything to the skin.
			var style = new GUIStyle(styleName);
			styles.Add(style);
			return style;
		}
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		struct Frame
		{
			public Vector2 offset;
			public Rect clip;
		}

		static GUISkin current;
		static readonly Stack<Frame> frames = new Stack<Frame>();
		static Frame frame;
		static MonoBehaviour caller;
		static int index;
		static object hot, focus;
		static List<GuiControl> pass = new List<GuiControl>();

		public static Color color = Color.white, backgroundColor = Color.white;
		/// <summary>
		/// Only stored and reset to 0 on each BeginCall; nothing here reads it, unlike Unity, where
		/// depth sets the order in which scripts' OnGUI calls are drawn and take input.
		/// </summary>
		public static int depth;
		public static GUISkin skin { get { return current ?? GUISkin.Default; } set { current = value; } }

		/// <summary>The controls of the last finished pass.</summary>
		public static List<GuiControl> LastPass { get; private set; }

		internal static void ResetState()
		{
			hot = focus = null;
			pass = new List<GuiControl>();
			LastPass = new List<GuiControl>();
		}
		internal static void BeginPass() { pass = new List<GuiControl>(); }
		internal static void BeginCall(MonoBehaviour mb)
		{
			caller = mb;
			index = 0;
			current = null;
			color = backgroundColor = Color.white;
			depth = 0;
			frames.Clear();
			frame = new Frame { offset = Vector2.zero, clip = new Rect(0, 0, Screen.width, Screen.height) };
		}
		internal static void EndPass()
		{
			if (HostInput.MouseUp) hot = null;
			LastPass = pass;
		}

		static Vector2 Pointer
		{
			get { return new Vector2(HostInput.MousePosition.x, Screen.height - HostInput.MousePosition.y); }
		}

		static Rect Intersect(Rect a, Rect b)
		{
			float x = Math.Max(a.x, b.x), y = Math.Max(a.y, b.y);
			return new Rect(x, y, Math.Max(0, Math.Min(a.xMax, b.xMax) - x), Math.Max(0, Math.Min(a.yMax, b.yMax) - y));
		}

		static GuiControl Record(string kind, Rect local, string text, GUIStyle style, bool interactive)
		{
			var screen = new Rect(local.x + frame.offset.x, local.y + frame.offset.y, local.width, local.height);
			Rect seen = Intersect(screen, frame.clip);
			var c = new GuiControl
			{
				Kind = kind, Text = text ?? string.Empty, Style = style == null ? string.Empty : style.name,
				Rect = screen, Visible = seen.width > 0 && seen.height > 0 && color.a > 0, Owner = caller == null ? string.Empty : caller.GetType().Name,
				Key = Tuple.Create((object)caller, index++)
			};
			pass.Add(c);
			if (interactive && HostInput.MouseDown && hot == null && c.Visible && seen.Contains(Pointer))
				hot = c.Key;
			return c;
		}
		static bool IsHot(GuiControl c) { return hot != null && hot.Equals(c.Key); }
		static bool Released(GuiControl c) { return HostInput.MouseUp && IsHot(c) && c.Rect.Contains(Pointer); }
		static string Name(Texture t) { return t == null ? string.Empty : t.name; }

		public static void Label(Rect r, string text) { Label(r, text, skin.label); }
		public static void Label(Rect r, string text, GUIStyle style) { Record("Label", r, text, style, false); }
		public static void Label(Rect r, Texture image) { Record("Label", r, Name(image), skin.label, false); }
		public static void Box(Rect r, string text) { Box(r, text, skin.box); }
		public static void Box(Rect r, string text, GUIStyle style) { Record("Box", r, text, style, false); }
		public static void DrawTexture(Rect r, Texture image) { Record("Texture", r, Name(image), null, false); }
		/// <summary>
		/// The scale mode, alpha blending and aspect are ignored, and only the texture's name and
		/// rect are recorded, unlike Unity, which fits the image into the rect by these arguments.
		/// </summary>
		public static void DrawTexture(Rect r, Texture image, ScaleMode mode, bool alphaBlend, float aspect) { DrawTexture(r, image); }

		public static bool Button(Rect r, string text) { return Button(r, text, skin.button); }
		public static bool Button(Rect r, Texture image) { return Button(r, Name(image), skin.button); }
		public static bool Button(Rect r, Texture image, GUIStyle style) { return Button(r, Name(image), style); }
		public static bool Button(Rect r, string text, GUIStyle style)
		{
			return Released(Record("Button", r, text, style, true));
		}
		public static bool RepeatButton(Rect r, string text, GUIStyle style)
		{
			GuiControl c = Record("RepeatButton", r, text, style, true);
			return IsHot(c) && HostInput.MouseHeld && c.Rect.Contains(Pointer);
		}
		public static bool Toggle(Rect r, bool value, string text)
		{
			GuiControl c = Record("Toggle", r, text, skin.toggle, true);
			if (Released(c)) value = !value;
			c.Value = value ? "on" : "off";
			return value;
		}
		public static float HorizontalSlider(Rect r, float value, float left, float right)
		{
			GuiControl c = Record("Slider", r, string.Empty, skin.horizontalSlider, true);
			if (IsHot(c) && (HostInput.MouseHeld || HostInput.MouseUp))
				value = left + Mathf.Clamp01((Pointer.x - c.Rect.x) / c.Rect.width) * (right - left);
			value = Math.Min(Math.Max(value, Math.Min(left, right)), Math.Max(left, right));
			c.Value = value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
			return value;
		}
		public static string TextField(Rect r, string text, int maxLength)
		{
			GuiControl c = Record("TextField", r, text, skin.textField, true);
			if (Released(c)) focus = c.Key;
			if (focus != null && focus.Equals(c.Key) && HostInput.Typed.Length > 0)
			{
				foreach (char ch in HostInput.Typed)
					if (ch == '\b') { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
					else if (text.Length < maxLength) text += ch;
				c.Text = text;
			}
			return text;
		}
		public static int SelectionGrid(Rect r, int selected, string[] texts, int xCount)
		{
			int rows = (texts.Length + xCount - 1) / xCount;
			float w = r.width / xCount, h = r.height / rows;
			for (int i = 0; i < texts.Length; i++)
			{
				GuiControl c = Record("GridCell", new Rect(r.x + i % xCount * w, r.y + i / xCount * h, w, h), texts[i], skin.button, true);
				if (Released(c)) selected = i;
				c.Value = i == selected ? "selected" : string.Empty;
			}
			return selected;
		}
		public static int Toolbar(Rect r, int selected, Texture[] images, GUIStyle style)
		{
			float w = r.width / Math.Max(1, images.Length);
			for (int i = 0; i < images.Length; i++)
			{
				GuiControl c = Record("GridCell", new Rect(r.x + i * w, r.y, w, r.height), Name(images[i]), style, true);
				if (Released(c)) selected = i;
				c.Value = i == selected ? "selected" : string.Empty;
			}
			return selected;
		}

		static void Push(Rect r, Vector2 scroll)
		{
			frames.Push(frame);
			var screen = new Rect(r.x + frame.offset.x, r.y + frame.offset.y, r.width, r.height);
			frame = new Frame { offset = new Vector2(screen.x - scroll.x, screen.y - scroll.y), clip = Intersect(frame.clip, screen) };
		}
		static void Pop() { if (frames.Count > 0) frame = frames.Pop(); }

		public static void BeginGroup(Rect r) { BeginGroup(r, string.Empty, GUIStyle.none); }
		public static void BeginGroup(Rect r, string text, GUIStyle style)
		{
			Record("Group", r, text, style, false);
			Push(r, Vector2.zero);
		}
		public static void EndGroup() { Pop(); }
		/// <summary>
		/// The two scrollbar styles are ignored and no scrollbar is recorded. The mouse wheel does
		/// not move the position, unlike Unity, which draws scrollbars when the content is larger
		/// than the view and scrolls on wheel events.
		/// </summary>
		public static Vector2 BeginScrollView(Rect r, Vector2 scroll, Rect view, GUIStyle horizontal, GUIStyle vertical)
		{
			// The position stays within the content less the view (0 where the content is the smaller).
			scroll.x = Mathf.Clamp(scroll.x, 0, Math.Max(0, view.width - r.width));
			scroll.y = Mathf.Clamp(scroll.y, 0, Math.Max(0, view.height - r.height));
			Push(r, scroll);
			return scroll;
		}
		public static void EndScrollView() { Pop(); }

		public static Rect Window(int id, Rect r, WindowFunction func, string text) { return Window(id, r, func, text, skin.window); }
		/// <summary>
		/// The window function runs at once, nested in this call, and the rect is returned as
		/// passed. Unity instead gives back the window's rect after any dragging and calls the
		/// function in its own window pass.
		/// </summary>
		public static Rect Window(int id, Rect r, WindowFunction func, string text, GUIStyle style)
		{
			Record("Window", r, text, style, false);
			Push(r, Vector2.zero);
			try { func(id); }
			finally { Pop(); }
			return r;
		}
		/// <summary>
		/// Same as Window here, so controls outside the window still take clicks, unlike Unity's
		/// modal window, which blocks input to everything else while it is shown.
		/// </summary>
		public static Rect ModalWindow(int id, Rect r, WindowFunction func, string text) { return Window(id, r, func, text, skin.window); }
	}
}

namespace StandIn
{
	/// <summary>One control of a GUI pass, in screen pixels from the top left.</summary>
	public sealed class GuiControl
	{
		public string Kind, Text, Style, Owner, Value;
		public UnityEngine.Rect Rect;
		public bool Visible;
		internal object Key;
		public bool Interactive
		{
			get { return Kind == "Button" || Kind == "RepeatButton" || Kind == "Toggle" || Kind == "Slider" || Kind == "TextField" || Kind == "GridCell"; }
		}
		public override string ToString()
		{
			string label = Text.Length > 0 ? "'" + Text.Replace("\r\n", " / ").Replace("\n", " / ") + "'" : string.Empty;
			string style = Style.Length > 0 ? " [" + Style + "]" : string.Empty;
			string value = string.IsNullOrEmpty(Value) ? string.Empty : " = " + Value;
			return string.Format("{0} {1}{2}{3} at {4:0},{5:0} {6:0}x{7:0}", Kind, label, style, value, Rect.x, Rect.y, Rect.width, Rect.height).Replace("  ", " ");
		}
	}
}
