// Stand-in for the Unity engine: Texture, Texture2D (a real pixel array) and Sprite.
namespace UnityEngine
{
	public class Texture : Object
	{
		internal int w, h;

		public int width { get { return w; } }

		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		Color32[] _pixels;

		// A blank asset placeholder: a small white texture.
		internal Texture2D() : this(64, 64) { }

		public Texture2D(int width, int height)
		{
			w = width;
			h = height;
			_pixels = new Color32[width * height];
			for (int i = 0; i < _pixels.Length; i++) _pixels[i] = new Color32(255, 255, 255, 255);
		}

		public Color32[] GetPixels32() { return (Color32[])_pixels.Clone(); }

		public void SetPixels32(Color32[] colors) { _pixels = (Color32[])colors.Clone(); }

		// The contents are undefined after a resize, as in the engine; here they are blank.
		public bool Resize(int width, int height)
		{
			w = width;
			h = height;
			_pixels = new Color32[width * height];
			return true;
		}

		public void Apply() { }

		public void Apply(bool updateMipmaps) { }
	}

	public class Sprite : Object
	{
		// A blank asset placeholder: 64 by 64, pivot in the middle.
		internal Sprite() { }

		public Rect rect { get { return new Rect(0f, 0f, 64f, 64f); } }

		public Rect textureRect { get { return rect; } }

		public Vector2 pivot { get { return new Vector2(32f, 32f); } }
	}
}
