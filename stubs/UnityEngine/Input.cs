// Stand-in for the Unity engine: Input (no device: nothing is ever pressed), KeyCode and Physics2D (nothing is hit).
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchScreenKeyboardType { Default = 0, NamePhonePad = 6 }

	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool GetMouseButtonDown(int button) { return false; }

		public static bool GetMouseButtonUp(int button) { return false; }

		public static bool GetKeyUp(KeyCode key) { return false; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get { return null; } }
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
	}
}
