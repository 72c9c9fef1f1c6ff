// Stand-in for the Unity engine: Camera (an orthographic camera on a 720 by 1280 screen), Canvas and CanvasGroup.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		public int pixelWidth { get { return Screen.width; } }

		public int pixelHeight { get { return Screen.height; } }

		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		/// <summary>
		/// Unity gives null when no camera is tagged MainCamera; this makes a placeholder object
		/// with that tag and returns its Camera.
		/// </summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Player.Live(typeof(Camera), true))
					if (((Camera)o).gameObject.tag == "MainCamera") return (Camera)o;
				GameObject go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				go.placeholder = true;
				return go.GetComponent<Camera>();
			}
		}

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / (2f * orthographicSize * aspect) + 0.5f, (p.y - c.y) / (2f * orthographicSize) + 0.5f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z)); }
	}

	public class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }

		// Nothing is laid out ahead of time: Text computes its lines when asked.
		public static void ForceUpdateCanvases() { }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}
}
