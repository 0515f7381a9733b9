// Stand-in for the Unity engine (not the engine): immediate-mode GUI drawn as text. Each frame
// records the labels and buttons that OnGUI draws, with their screen rectangles; groups, areas
// and scroll views offset and clip them. A click is a press at a point: in a pass of its own,
// from the topmost OnGUI down, the first button there in call order returns true once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Font : Object { }

	[Serializable]
	public class GUIStyleState
	{
		public Color textColor = Color.black;
		public Texture2D background;
	}

	[Serializable]
	public class GUIStyle
	{
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public RectOffset padding = new RectOffset();
		public RectOffset margin = new RectOffset();
		public bool wordWrap;
		public float fixedWidth;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			font = other.font;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			alignment = other.alignment;
			padding = new RectOffset(other.padding.left, other.padding.right, other.padding.top, other.padding.bottom);
			margin = new RectOffset(other.margin.left, other.margin.right, other.margin.top, other.margin.bottom);
			wordWrap = other.wordWrap;
			fixedWidth = other.fixedWidth;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle box = new GUIStyle { margin = new RectOffset(4, 4, 4, 4) };
		public GUIStyle verticalScrollbar = new GUIStyle { fixedWidth = 15, margin = new RectOffset(2, 2, 2, 2) };
		public GUIStyle verticalScrollbarUpButton = new GUIStyle { normal = new GUIStyleState { background = new Texture2D(15, 15) } };
	}

	/// <summary>One label or button that OnGUI drew: its text, its rectangle on screen and the alpha it was drawn with.</summary>
	public sealed class GuiItem
	{
		public string kind;
		public string text;
		public Rect rect;
		public float alpha;
		public override string ToString() => string.Format("{0} \"{1}\" [{2:F0}, {3:F0}, {4:F0}, {5:F0}]", kind, text, rect.x, rect.y, rect.width, rect.height);
	}

	public static class GUI
	{
		sealed class Frame
		{
			public Vector2 origin;
			public Rect clip;
			public object scrollKey;
		}

		public static Color color = Color.white;
		static GUISkin _defaultSkin;
		static GUISkin _skin;
		public static GUISkin skin { get { return _skin ?? (_skin = _defaultSkin ?? (_defaultSkin = new GUISkin())); } set { _skin = value; } }

		internal static Vector2? click;
		static List<GuiItem> _items = new List<GuiItem>();
		static readonly Stack<Frame> _frames = new Stack<Frame>();
		static MonoBehaviour _owner;
		static int _scrollIndex;
		static readonly Dictionary<(MonoBehaviour, int), Vector2> _maxScroll = new Dictionary<(MonoBehaviour, int), Vector2>();

		static bool _input;

		/// <summary>The input pass hands the click to a button and records nothing; the drawing pass records.</summary>
		internal static void BeginFrame(bool input)
		{
			_input = input;
			if (!input) _items = new List<GuiItem>();
		}

		internal static void BeginBehaviour(MonoBehaviour owner)
		{
			_owner = owner;
			_scrollIndex = 0;
			color = Color.white;
			_skin = null;
			_frames.Clear();
			_frames.Push(new Frame { origin = Vector2.zero, clip = new Rect(0, 0, Screen.width, Screen.height) });
			GUILayout.Clear();
		}

		internal static void EndFrame() { Engine.Drawn = _items; }

		internal static Rect Absolute(Rect r)
		{
			Frame f = _frames.Peek();
			return new Rect(r.x + f.origin.x, r.y + f.origin.y, r.width, r.height);
		}

		static bool Visible(Rect abs) => _frames.Peek().clip.Overlaps(abs);

		internal static void Record(string kind, string text, Rect r)
		{
			if (!string.IsNullOrEmpty(text)) Add(kind, text, Absolute(r));
		}

		static void Add(string kind, string text, Rect abs)
		{
			if (!_input && Visible(abs)) _items.Add(new GuiItem { kind = kind, text = text, rect = abs, alpha = color.a });
		}

		static bool Clicked(Rect r, string text)
		{
			Rect abs = Absolute(r);
			Add("button", text ?? "", abs);
			if (_input && click.HasValue && abs.Contains(click.Value) && _frames.Peek().clip.Contains(click.Value))
			{
				click = null;
				return true;
			}
			return false;
		}

		public static void Label(Rect position, string text) => Record("label", text, position);
		public static void Label(Rect position, string text, GUIStyle style) => Record("label", text, position);
		public static bool Button(Rect position, string text) => Clicked(position, text);
		public static bool Button(Rect position, string text, GUIStyle style) => Clicked(position, text);
		public static bool Button(Rect position, Texture image) => Clicked(position, "");
		public static void DrawTexture(Rect position, Texture image) { }

		public static void BeginGroup(Rect position) => Push(position, Vector2.zero, null);
		public static void EndGroup() => _frames.Pop();

		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical)
		{
			(MonoBehaviour, int) key = NextScrollKey();
			_maxScroll[key] = new Vector2(Math.Max(0, viewRect.width - position.width), Math.Max(0, viewRect.height - position.height));
			scrollPosition = ClampScroll(key, scrollPosition);
			Push(position, scrollPosition, key);
			return scrollPosition;
		}

		public static void EndScrollView() => _frames.Pop();

		internal static (MonoBehaviour, int) NextScrollKey() => (_owner, _scrollIndex++);
		internal static MonoBehaviour owner => _owner;

		/// <summary>A scroll view keeps its position within its content, as far as the last frame measured it.</summary>
		internal static Vector2 ClampScroll((MonoBehaviour, int) key, Vector2 scroll)
		{
			if (!_maxScroll.TryGetValue(key, out Vector2 max)) max = Vector2.zero;
			return new Vector2(Mathf.Clamp(scroll.x, 0, max.x), Mathf.Clamp(scroll.y, 0, max.y));
		}

		internal static void SetContentSize((MonoBehaviour, int) key, Vector2 viewSize, Vector2 contentSize)
		{
			_maxScroll[key] = new Vector2(Math.Max(0, contentSize.x - viewSize.x), Math.Max(0, contentSize.y - viewSize.y));
		}

		internal static void Push(Rect position, Vector2 scroll, object key)
		{
			Frame top = _frames.Peek();
			Rect abs = Absolute(position);
			Rect clip = top.clip;
			float x = Math.Max(clip.x, abs.x), y = Math.Max(clip.y, abs.y);
			Rect inner = new Rect(x, y, Math.Max(0, Math.Min(clip.xMax, abs.xMax) - x), Math.Max(0, Math.Min(clip.yMax, abs.yMax) - y));
			_frames.Push(new Frame { origin = new Vector2(abs.x - scroll.x, abs.y - scroll.y), clip = inner, scrollKey = key });
		}
	}

	public sealed class GUILayoutOption
	{
		internal enum Kind { Width, Height, ExpandWidth, ExpandHeight }
		internal Kind kind;
		internal float value;
	}

	/// <summary>
	/// Automatic layout, plainly: areas, scroll views and groups stack their elements along one
	/// axis. A scroll view fills the room its group's other elements left in the last frame.
	/// </summary>
	public static class GUILayout
	{
		internal const float LineHeight = 20, CharWidth = 8;

		sealed class Group
		{
			public bool horizontal;
			public Vector2 origin;
			public float width, height, cursor, cross;
			public float? fixedWidth, fixedHeight;
			public bool area;
			public (MonoBehaviour, int)? scrollKey;
			public Vector2 viewSize;
			public (MonoBehaviour, int) key;
			public float fixedAlong;
			public int expanders;
		}

		static readonly Stack<Group> _groups = new Stack<Group>();
		static readonly Dictionary<(MonoBehaviour, int), (float fixedAlong, int expanders)> _measured = new Dictionary<(MonoBehaviour, int), (float, int)>();
		static int _sequence;

		internal static void Clear()
		{
			_groups.Clear();
			_sequence = 0;
		}

		static Group Push(Group g)
		{
			g.key = (GUI.owner, _sequence++);
			_groups.Push(g);
			return g;
		}

		static Group Pop()
		{
			Group g = _groups.Pop();
			_measured[g.key] = (g.fixedAlong, g.expanders);
			return g;
		}

		/// <summary>The room along the group's axis for one expanding element.</summary>
		static float Share(Group g)
		{
			if (_measured.TryGetValue(g.key, out (float fixedAlong, int expanders) m) && m.expanders > 0)
				return Math.Max(0, ((g.horizontal ? g.width : g.height) - m.fixedAlong) / m.expanders);
			return Available(g, g.horizontal);
		}

		static float? Option(GUILayoutOption[] options, GUILayoutOption.Kind kind)
		{
			if (options != null)
				foreach (GUILayoutOption o in options)
					if (o.kind == kind) return o.value;
			return null;
		}

		static Group Current => _groups.Count > 0 ? _groups.Peek() : null;

		static Vector2 Cursor(Group g) => g.horizontal ? new Vector2(g.origin.x + g.cursor, g.origin.y) : new Vector2(g.origin.x, g.origin.y + g.cursor);

		static float Available(Group g, bool widthAxis)
		{
			if (widthAxis) return g.horizontal ? Math.Max(0, g.width - g.cursor) : g.width;
			return g.horizontal ? g.height : Math.Max(0, g.height - g.cursor);
		}

		static void Advance(Group g, Vector2 size, bool expanding = false)
		{
			if (g.horizontal) { g.cursor += size.x; g.cross = Math.Max(g.cross, size.y); }
			else { g.cursor += size.y; g.cross = Math.Max(g.cross, size.x); }
			if (expanding) g.expanders++;
			else g.fixedAlong += g.horizontal ? size.x : size.y;
		}

		internal static Rect Next(float naturalWidth, float naturalHeight, GUILayoutOption[] options)
		{
			Group g = Current;
			if (g == null) return new Rect(0, 0, naturalWidth, naturalHeight);
			bool expand = Option(options, GUILayoutOption.Kind.ExpandWidth) != 0;
			float width = Option(options, GUILayoutOption.Kind.Width) ?? (!g.horizontal && expand ? g.width : Math.Min(naturalWidth, Available(g, true)));
			float height = Option(options, GUILayoutOption.Kind.Height) ?? naturalHeight;
			Vector2 at = Cursor(g);
			Advance(g, new Vector2(width, height));
			return new Rect(at.x, at.y, width, height);
		}

		static float TextHeight(string text, GUIStyle style, float width)
		{
			if (string.IsNullOrEmpty(text)) return LineHeight;
			int lines = text.Split('\n').Length;
			if (style != null && style.wordWrap && width > 0) lines = Math.Max(lines, (int)Math.Ceiling(text.Length * CharWidth / width));
			return lines * LineHeight;
		}

		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Group g = Current;
			float width = Option(options, GUILayoutOption.Kind.Width) ?? (g == null ? text.Length * CharWidth : g.horizontal ? text.Length * CharWidth : g.width);
			Rect r = Next(text.Length * CharWidth, Option(options, GUILayoutOption.Kind.Height) ?? TextHeight(text, style, width), options);
			GUI.Record("label", text, r);
		}

		public static void Label(Texture image, GUIStyle style, params GUILayoutOption[] options) => Next(image.width, image.height, options);
		public static void Box(Texture image, params GUILayoutOption[] options) => Next(image.width, image.height, options);
		public static void Space(float pixels) { if (Current != null) Advance(Current, Current.horizontal ? new Vector2(pixels, 0) : new Vector2(0, pixels)); }
		public static void FlexibleSpace() { }

		public static GUILayoutOption Width(float width) => new GUILayoutOption { kind = GUILayoutOption.Kind.Width, value = width };
		public static GUILayoutOption Height(float height) => new GUILayoutOption { kind = GUILayoutOption.Kind.Height, value = height };
		public static GUILayoutOption ExpandWidth(bool expand) => new GUILayoutOption { kind = GUILayoutOption.Kind.ExpandWidth, value = expand ? 1 : 0 };
		public static GUILayoutOption ExpandHeight(bool expand) => new GUILayoutOption { kind = GUILayoutOption.Kind.ExpandHeight, value = expand ? 1 : 0 };

		public static void BeginArea(Rect screenRect)
		{
			GUI.Push(screenRect, Vector2.zero, null);
			Push(new Group { width = screenRect.width, height = screenRect.height, area = true });
		}

		public static void EndArea()
		{
			while (_groups.Count > 0 && !Pop().area) { }
			GUI.EndGroup();
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			Group g = Current;
			float width = Option(options, GUILayoutOption.Kind.Width) ?? (g == null ? Screen.width : g.horizontal ? Share(g) : Available(g, true));
			float height = Option(options, GUILayoutOption.Kind.Height) ?? (g == null ? Screen.height : g.horizontal ? Available(g, false) : Share(g));
			Vector2 at = g == null ? Vector2.zero : Cursor(g);
			if (g != null) Advance(g, new Vector2(width, height), true);
			(MonoBehaviour, int) key = GUI.NextScrollKey();
			scrollPosition = GUI.ClampScroll(key, scrollPosition);
			GUI.Push(new Rect(at.x, at.y, width, height), scrollPosition, key);
			Push(new Group { width = width, height = float.MaxValue, area = true, scrollKey = key, viewSize = new Vector2(width, height) });
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			Group g = Pop();
			while (!g.area) g = Pop();
			GUI.SetContentSize(g.scrollKey.Value, g.viewSize, new Vector2(g.horizontal ? g.cursor : g.cross, g.horizontal ? g.cross : g.cursor));
			GUI.EndScrollView();
		}

		public static void BeginHorizontal(params GUILayoutOption[] options) => Begin(true, options);
		public static void BeginVertical(params GUILayoutOption[] options) => Begin(false, options);
		public static void EndHorizontal() => End();
		public static void EndVertical() => End();

		static void Begin(bool horizontal, GUILayoutOption[] options)
		{
			Group parent = Current;
			float? w = Option(options, GUILayoutOption.Kind.Width), h = Option(options, GUILayoutOption.Kind.Height);
			Push(new Group
			{
				horizontal = horizontal,
				origin = parent == null ? Vector2.zero : Cursor(parent),
				width = w ?? (parent == null ? Screen.width : Available(parent, true)),
				height = h ?? (parent == null ? Screen.height : Available(parent, false)),
				fixedWidth = w,
				fixedHeight = h,
			});
		}

		static void End()
		{
			Group g = Pop();
			Vector2 size = new Vector2(g.fixedWidth ?? (g.horizontal ? g.cursor : g.cross), g.fixedHeight ?? (g.horizontal ? g.cross : g.cursor));
			if (Current != null) Advance(Current, size);
		}
	}

	public static class GUILayoutUtility
	{
		public static Rect GetRect(float width, float height, params GUILayoutOption[] options)
		{
			return GUILayout.Next(width, height, options);
		}
	}
}
