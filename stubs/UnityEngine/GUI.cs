// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUILayout, GUIStyle); nothing is drawn.
namespace UnityEngine
{
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public class RectOffset
	{
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { }

		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public RectOffset padding { get; set; } = new RectOffset();
		public int fontSize { get; set; }
		public float fixedWidth { get; set; }
		public float fixedHeight { get; set; }
	}

	public sealed class GUILayoutOption
	{
	}

	public static class GUI
	{
		public static void DragWindow(Rect position) { }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }

		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public static class GUILayout
	{
		/// <summary>
		/// This returns the position as given; Unity returns it after any scrolling the user did
		/// this frame.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }

		public static void EndScrollView() { }

		public static void Label(string text, params GUILayoutOption[] options) { }
	}
}
