using System.Collections.Generic;
using UnityEngine;

namespace Magic.Helpers
{
    /// <summary>
    /// Splits a simple polygon outline, of either winding, into triangles by clipping ears. The
    /// returned indices address the outline, three per triangle, every triangle clockwise.
    /// </summary>
    public class MagicTriangulator
    {
        private readonly List<Vector2> outline;

        public MagicTriangulator(List<Vector2> outline)
        {
            this.outline = outline;
        }

        public List<int> Triangulate()
        {
            var triangles = new List<int>();
            var remaining = new List<int>();
            for (int i = 0; i < outline.Count; i++) remaining.Add(i);

            // +1 when the outline runs counter-clockwise, -1 when it runs clockwise.
            float winding = Mathf.Sign(SignedArea());

            while (remaining.Count > 3)
            {
                bool clipped = false;
                for (int i = 0; i < remaining.Count && !clipped; i++)
                {
                    int previous = remaining[(i + remaining.Count - 1) % remaining.Count];
                    int current = remaining[i];
                    int next = remaining[(i + 1) % remaining.Count];
                    float turn = Cross(outline[previous], outline[current], outline[next]) * winding;

                    // A corner in a straight line adds no area: it is dropped without a triangle.
                    if (Mathf.Abs(turn) < 1e-6f)
                    {
                        remaining.RemoveAt(i);
                        clipped = true;
                    }
                    else if (turn > 0 && !ContainsOtherPoint(previous, current, next, remaining))
                    {
                        AddClockwise(triangles, previous, current, next, winding);
                        remaining.RemoveAt(i);
                        clipped = true;
                    }
                }

                // No ear left means the outline crosses itself; what was clipped is kept.
                if (!clipped) return triangles;
            }

            if (remaining.Count == 3)
            {
                AddClockwise(triangles, remaining[0], remaining[1], remaining[2], winding);
            }

            return triangles;
        }

        private float SignedArea()
        {
            float area = 0;
            for (int i = 0; i < outline.Count; i++)
            {
                Vector2 a = outline[i];
                Vector2 b = outline[(i + 1) % outline.Count];
                area += a.x * b.y - b.x * a.y;
            }
            return area * 0.5f;
        }

        private static float Cross(Vector2 a, Vector2 b, Vector2 c)
        {
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        private bool ContainsOtherPoint(int a, int b, int c, List<int> remaining)
        {
            foreach (int index in remaining)
            {
                if (index == a || index == b || index == c) continue;

                Vector2 p = outline[index];
                float d1 = Cross(outline[a], outline[b], p);
                float d2 = Cross(outline[b], outline[c], p);
                float d3 = Cross(outline[c], outline[a], p);
                bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0;
                bool hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
                if (!(hasNegative && hasPositive)) return true;
            }
            return false;
        }

        private static void AddClockwise(List<int> triangles, int a, int b, int c, float winding)
        {
            // The triangle turns like the outline; a counter-clockwise one is reversed.
            triangles.Add(a);
            triangles.Add(winding > 0 ? c : b);
            triangles.Add(winding > 0 ? b : c);
        }
    }
}
