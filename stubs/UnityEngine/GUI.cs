/*
 * Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUILayoutUtility, GUISkin, GUIStyle,
 * GUIContent). Nothing is drawn: each control records for the frame its kind, text, image's name
 * and style's name, and the host clicks a control by any of those names. A GUI.Button with a rect
 * is also clicked by a mouse release inside the rect. GUILayout places its rects by a plain flow
 * (rows and columns, fixed sizes, no flexible space).
 */
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// A host click spans two frames. Click finds a control from the frame just ended and keeps its
	/// key, which is made of kind, text, image name and style name, and how many controls with that
	/// key came before it. In the next frame Record returns true only for the control with that key
	/// at that count, and EndFrame drops the key. GUILayout places each rect at the cursor of the
	/// innermost open group before handing it to Record.
	/// </summary>
	public class Font : Object { }

	public class GUIContent
	{
		public string text = string.Empty;
		public Texture image;
		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public class GUIStyleState
	{
		public Color textColor = Color.white;
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public Font font;
		public int fontSize;
		public Vector2 contentOffset;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset();

		// A fixed-width metric: each character is 0.6 of the font size wide, each line 1.2 high.
		public Vector2 CalcSize(GUIContent content)
		{
			// A fontSize of 0 is measured as 16 here, where Unity uses the font's own size.
			float size = fontSize > 0 ? fontSize : 16;
			string[] lines = (content.text ?? string.Empty).Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = System.Math.Max(longest, line.Length);
			return new Vector2(longest * size * 0.6f + padding.left + padding.right, lines.Length * size * 1.2f + padding.top + padding.bottom);
		}

		public static implicit operator GUIStyle(string name) { return GUI.skin.GetStyle(name); }
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { name = "box" };
		public GUIStyle button = new GUIStyle { name = "button" };
		public GUIStyle toggle = new GUIStyle { name = "toggle" };
		public GUIStyle label = new GUIStyle { name = "label" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		// As in Unity, style names are matched without regard to case.
		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, button, toggle, label })
				if (string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
			foreach (GUIStyle s in customStyles)
				if (string.Equals(s.name, styleName, System.StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}

		public GUIStyle GetStyle(string styleName)
		{
			return FindStyle(styleName) ?? new GUIStyle { name = styleName };
		}
	}

	/// <summary>One control drawn in a frame, as the host sees it.</summary>
	public class GUIControl
	{
		public string kind, text, image, style;
		public Rect rect;
		public bool clickable;
		internal string key;

		// A text's line breaks answer to spaces, as a typed name has none.
		public bool Answers(string name)
		{
			return name == kind || name == text || name == (text ?? string.Empty).Replace('\n', ' ') || name == image || name == style;
		}

		public override string ToString()
		{
			return kind + " \"" + (text ?? string.Empty).Replace("\n", "\\n") + "\"" + (image != null ? " image=" + image : string.Empty) + " style=" + style;
		}
	}

	public static class GUI
	{
		static GUISkin current;
		static GUISkin defaultSkin = new GUISkin();
		public static GUISkin skin { get { return current ?? defaultSkin; } set { current = value; } }
		public static Color color = Color.white;
		public static Color contentColor = Color.white;

		public static List<GUIControl> controls = new List<GUIControl>();
		public static List<GUIControl> lastControls = new List<GUIControl>();
		static string clickKey;
		static int clickOccurrence, occurrences;
		static Stack<Vector2> offsets = new Stack<Vector2>();
		internal static Vector2 offset = new Vector2();

		/// <summary>The host's click: the N-th control (from 1) answering name in the last frame's GUI is
		/// found again in the next frame, by what it was drawn with and how many like it came before.</summary>
		public static bool Click(string name, int n)
		{
			int count = 0;
			for (int i = 0; i < lastControls.Count; i++) {
				if (lastControls[i].clickable && lastControls[i].Answers(name) && ++count == n) {
					clickKey = lastControls[i].key;
					clickOccurrence = lastControls.Take(i).Count(c => c.key == clickKey);
					return true;
				}
			}
			return false;
		}

		internal static void BeginFrame()
		{
			controls = new List<GUIControl>();
			offsets.Clear();
			offset = new Vector2();
			current = null;
			occurrences = 0;
			GUILayout.Reset();
		}

		internal static void EndFrame()
		{
			lastControls = controls;
			clickKey = null;
		}

		internal static void Reset()
		{
			controls = new List<GUIControl>();
			lastControls = controls;
			clickKey = null;
			color = Color.white;
			contentColor = Color.white;
		}

		internal static bool Record(string kind, Rect rect, GUIContent content, GUIStyle style, bool clickable)
		{
			rect.x += offset.x;
			rect.y += offset.y;
			GUIControl c = new GUIControl { kind = kind, rect = rect, text = content.text, image = content.image != null ? content.image.name : null, style = style != null ? style.name : null, clickable = clickable };
			c.key = kind + "|" + c.text + "|" + c.image + "|" + c.style;
			if (kind == "image" && controls.Count > 0) {
				// An image drawn over a button without text or image names that button.
				GUIControl last = controls[controls.Count - 1];
				if (last.kind == "button" && string.IsNullOrEmpty(last.text) && last.image == null && last.rect.Contains(new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f)))
					last.image = c.image;
			}
			controls.Add(c);
			return clickable && c.key == clickKey && occurrences++ == clickOccurrence;
		}

		public static void Label(Rect position, string text, GUIStyle style) { Record("label", position, new GUIContent(text), style, false); }
		public static void Box(Rect position, string text) { Box(position, new GUIContent(text), skin.box); }
		public static void Box(Rect position, string text, GUIStyle style) { Box(position, new GUIContent(text), style); }
		public static void Box(Rect position, GUIContent content, GUIStyle style) { Record("box", position, content, style, false); }
		public static void DrawTexture(Rect position, Texture image) { Record("image", position, new GUIContent(image), null, false); }
		public static bool Button(Rect position, GUIContent content) { return Button(position, content, skin.button); }

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			Rect r = new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height);
			bool released = Input.GetMouseButtonUp(0) && r.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
			return Record("button", position, content, style, true) || released;
		}

		public static void BeginGroup(Rect position)
		{
			offsets.Push(offset);
			offset = new Vector2(offset.x + position.x, offset.y + position.y);
		}

		public static void EndGroup()
		{
			offset = offsets.Count > 0 ? offsets.Pop() : new Vector2();
		}
	}

	public class GUILayoutOption
	{
		internal string kind;
		internal float value;
	}

	public static class GUILayout
	{
		// A flow cursor per open group: rows place rects side by side, columns one below another.
		class Group { public Vector2 start, cursor; public bool horizontal; public float extent, width, height; }
		static Stack<Group> groups = new Stack<Group>();
		static float scrollContent;

		internal static void Reset() { groups.Clear(); }

		static Group Top { get { if (groups.Count == 0) groups.Push(new Group()); return groups.Peek(); } }

		static void Advance(float w, float h)
		{
			Group g = Top;
			if (g.horizontal) { g.cursor.x += w; g.extent = Mathf.Max(g.extent, h); }
			else { g.cursor.y += h; g.extent = Mathf.Max(g.extent, w); }
		}

		internal static Rect Place(float w, float h, GUILayoutOption[] options)
		{
			foreach (GUILayoutOption o in options) {
				if (o.kind == "width") w = o.value;
				if (o.kind == "height") h = o.value;
			}
			Rect r = new Rect(Top.cursor.x, Top.cursor.y, w, h);
			Advance(w, h);
			return r;
		}

		static void Begin(bool horizontal, GUILayoutOption[] options)
		{
			Vector2 at = Top.cursor;
			Rect size = new Rect(0, 0, -1, -1);
			foreach (GUILayoutOption o in options) {
				if (o.kind == "width") size.width = o.value;
				if (o.kind == "height") size.height = o.value;
			}
			groups.Push(new Group { start = at, cursor = at, horizontal = horizontal, width = size.width, height = size.height });
		}

		// A group's size is its content's, or the size its options fix.
		static Vector2 End()
		{
			if (groups.Count < 2) return new Vector2();
			Group g = groups.Pop();
			Vector2 size = g.horizontal ? new Vector2(g.cursor.x - g.start.x, g.extent) : new Vector2(g.extent, g.cursor.y - g.start.y);
			Vector2 content = size;
			if (g.width >= 0) size.x = g.width;
			if (g.height >= 0) size.y = g.height;
			Advance(size.x, size.y);
			return content;
		}

		public static void BeginArea(Rect screenRect)
		{
			GUI.BeginGroup(screenRect);
			// The area's size is ignored here, unlike Unity, which lays out within it; only its
			// corner moves the rects.
			groups.Push(new Group());
		}

		public static void EndArea()
		{
			if (groups.Count > 0) groups.Pop();
			GUI.EndGroup();
		}

		public static void BeginVertical(params GUILayoutOption[] options) { Begin(false, options); }
		public static void EndVertical() { End(); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { Begin(true, options); }
		public static void EndHorizontal() { End(); }
		// As in Unity, the scroll position is kept within the content drawn in the last frame.
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options)
		{
			Begin(false, options);
			// Only y is clamped here, and the content is not shifted by it, whereas Unity scrolls
			// and clips the content.
			scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0, Mathf.Max(0, scrollContent - Mathf.Max(0, Top.height)));
			return scrollPosition;
		}

		public static void EndScrollView() { scrollContent = End().y; }
		/// <summary>
		/// In Unity, Space adds length only along the group; here it also makes the other extent at
		/// least pixels.
		/// </summary>
		public static void Space(float pixels) { Advance(pixels, pixels); }
		public static void FlexibleSpace() { }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption { kind = "width", value = width }; }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption { kind = "height", value = height }; }
		/// <summary>
		/// Place ignores expand options, so nothing stretches here as it does in Unity.
		/// </summary>
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption { kind = "expandWidth" }; }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption { kind = "expandHeight" }; }

		static Rect Fit(GUIContent content, GUIStyle style, GUILayoutOption[] options)
		{
			Vector2 size = style.CalcSize(content);
			return Place(size.x, size.y, options);
		}

		public static void Label(string text, params GUILayoutOption[] options) { Label(new GUIContent(text), GUI.skin.label, options); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Label(new GUIContent(text), style, options); }
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("label", Fit(content, style, options), content, style, false); }
		public static bool Button(string text, params GUILayoutOption[] options) { return Button(new GUIContent(text), GUI.skin.button, options); }
		public static bool Button(GUIContent content, params GUILayoutOption[] options) { return Button(content, GUI.skin.button, options); }
		public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options) { return GUI.Record("button", Fit(content, style, options), content, style, true); }

		// Each cell counts as a control; a clicked cell becomes the selection.
		public static int SelectionGrid(int selected, GUIContent[] contents, int xCount, params GUILayoutOption[] options)
		{
			// Without Width and Height options the cells are 0 by 0 here; Unity sizes them from
			// their contents.
			Rect area = Place(0, 0, options);
			int rows = (contents.Length + xCount - 1) / xCount;
			for (int i = 0; i < contents.Length; i++) {
				Rect cell = new Rect(area.x + (i % xCount) * area.width / xCount, area.y + (i / xCount) * area.height / rows, area.width / xCount, area.height / rows);
				if (GUI.Record("grid", cell, contents[i], GUI.skin.button, true)) selected = i;
			}
			return selected;
		}
	}

	public static class GUILayoutUtility
	{
		public static Rect GetRect(float width, float height) { return GUILayout.Place(width, height, new GUILayoutOption[0]); }
		/// <summary>
		/// The style is ignored here; Unity adds its padding to the size.
		/// </summary>
		public static Rect GetRect(float width, float height, GUIStyle style) { return GUILayout.Place(width, height, new GUILayoutOption[0]); }

		public static Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
		{
			Vector2 size = style.CalcSize(content);
			return GUILayout.Place(size.x, size.y, options);
		}
	}
}
