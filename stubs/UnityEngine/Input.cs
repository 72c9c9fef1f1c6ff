// Stand-in for the Unity engine: Input (no device: nothing is pressed but the host's tap), KeyCode and Physics2D (only
// the tapped object is hit, or on a spot, what is placed in it).
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public enum TouchScreenKeyboardType { Default = 0, NamePhonePad = 6 }

	public static class Input
	{
		// The object under a tap (Player.Tap): pressed and released on one frame.
		internal static GameObject tapped;

		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static bool GetMouseButtonDown(int button) { return button == 0 && tapped != null; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && tapped != null; }

		public static bool GetKeyUp(KeyCode key) { return false; }
	}

	public struct RaycastHit2D
	{
		internal Collider2D hit;

		public Collider2D collider { get { return hit; } }
	}

	public static class Physics2D
	{
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			// On an object with no collider of its own (a spot), the touch lands on what is placed in it.
			return new RaycastHit2D { hit = Input.tapped == null ? null : Player.Subtree(Input.tapped).Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Collider2D>()).FirstOrDefault(c => c != null) };
		}
	}
}
