// Stand-in for the Unity engine: UnityEngine.UI's Graphic, MaskableGraphic, Image and Text (with a simple line layout); TextGenerator and UILineInfo.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;

		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		public Sprite sprite { get; set; }

		public Type type { get; set; }

		public float fillAmount { get; set; } = 1f;

		public override void SetNativeSize()
		{
			if (sprite == null) return;
			((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";

		public int fontSize { get; set; } = 14;

		// Lines as a word wrap at the rect width would give them, a glyph taken as 0.55 font sizes wide.
		public TextGenerator cachedTextGenerator
		{
			get
			{
				TextGenerator gen = new TextGenerator();
				string s = text ?? "";
				int perLine = System.Math.Max(1, (int)(((RectTransform)transform).rect.width / (fontSize * 0.55f)));
				int start = 0;
				gen.lineList.Add(new UILineInfo { startCharIdx = 0 });
				for (int i = 0; i < s.Length; i++)
				{
					if (s[i] == '\n')
					{
						start = i + 1;
						gen.lineList.Add(new UILineInfo { startCharIdx = start });
					}
					else if (i - start >= perLine)
					{
						int cut = s.LastIndexOf(' ', i, i - start);
						start = cut > start ? cut + 1 : i;
						gen.lineList.Add(new UILineInfo { startCharIdx = start });
					}
				}
				return gen;
			}
		}
	}
}

namespace UnityEngine
{
	public class TextGenerator
	{
		internal readonly List<UILineInfo> lineList = new List<UILineInfo>();

		public IList<UILineInfo> lines { get { return lineList; } }
	}

	public struct UILineInfo
	{
		public int startCharIdx;
	}
}
