// Stand-in for the Unity engine: UnityEngine.UI's mesh effects (BaseMeshEffect, Shadow), VertexHelper and UIVertex.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);

		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);
			ApplyShadowZeroAlloc(verts, effectColor, 0, verts.Count, effectDistance.x, effectDistance.y);
			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}

		// Appends a copy of verts[start..end) and turns the originals into the shadow: moved by (x, y), in the
		// shadow colour with the alpha scaled by the vertex's own.
		protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
		{
			for (int i = start; i < end; i++)
			{
				UIVertex vt = verts[i];
				verts.Add(vt);
				vt.position = new Vector3(vt.position.x + x, vt.position.y + y, vt.position.z);
				Color32 c = color;
				c.a = (byte)(c.a * verts[i].color.a / 255);
				vt.color = c;
				verts[i] = vt;
			}
		}
	}

	public class VertexHelper
	{
		readonly List<UIVertex> _stream = new List<UIVertex>();

		public void Clear() { _stream.Clear(); }

		public void GetUIVertexStream(List<UIVertex> stream) { stream.Clear(); stream.AddRange(_stream); }

		public void AddUIVertexTriangleStream(List<UIVertex> verts) { _stream.AddRange(verts); }
	}
}

namespace UnityEngine
{
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}
