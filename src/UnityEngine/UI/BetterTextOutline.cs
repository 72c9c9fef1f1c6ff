/*
 * Builds a thicker text outline than the single-pass kind by drawing eight shadow copies of the
 * glyph mesh. The copies sit on the four diagonals at effectDistance and along the four axes at
 * 1.5 times it. The original glyphs end up last in the list, so they draw on top.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI
{
    public class BetterTextOutline : Shadow
    {
        public BetterTextOutline()
        { }

        public override void ModifyMesh(VertexHelper vh)
        {
            // When inactive the mesh is left unmodified.
            if (!this.IsActive())
            {
                return;
            }

            List<UIVertex> verts = new List<UIVertex>();
            vh.GetUIVertexStream(verts);
            // Pre-sizes the vertex list; the base call grows it further if needed.
            int capacity = verts.Count * 5;
            if (verts.Capacity < capacity)
            {
                verts.Capacity = capacity;
            }

            int start = 0;
            int end = verts.Count;
            // Each call recolors and offsets the range from start to end in place as a shadow and
            // appends an unshifted copy at the tail; the next pass starts at that tail.
            base.ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, effectDistance.y);

            start = end;
            end = verts.Count;
            base.ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x, -effectDistance.y);

            start = end;
            end = verts.Count;
            base.ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, effectDistance.y);

            start = end;
            end = verts.Count;
            base.ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x, -effectDistance.y);

            start = end;
            end = verts.Count;
            // The axis copies sit 1.5 times out: effectDistance (1, -1) puts them at (±1.5, 0) and
            // (0, ±1.5).
            base.ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, effectDistance.x * 1.5f, 0);

            start = end;
            end = verts.Count;
            base.ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, -effectDistance.x * 1.5f, 0);

            start = end;
            end = verts.Count;
            base.ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, effectDistance.y * 1.5f);

            start = end;
            end = verts.Count;
            base.ApplyShadowZeroAlloc(verts, effectColor, start, verts.Count, 0, -effectDistance.y * 1.5f);

            // Three glyphs give 18 stream vertices; after eight passes there are 162, and the mesh
            // is rebuilt from them.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }
    }
}
