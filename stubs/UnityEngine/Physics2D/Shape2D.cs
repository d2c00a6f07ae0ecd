// Stand-in for the engine's 2D physics: the plain geometry under the colliders, queries and Physics2D.Step.
// Every shape is a rounded axis-aligned rectangle (a box has radius 0, a circle half-size 0), so any two of them
// sum (Minkowski) to another one and a cast is a ray against that sum.
using System;

namespace UnityEngine
{
    /// <summary>A rounded axis-aligned rectangle in world space: centre, half-size of its core box, corner radius.</summary>
    internal struct Shape2D
    {
        /// <summary>Distance within which shapes count as touching; deeper than this they penetrate.</summary>
        internal const float Skin = 1e-3f;

        internal Vector2 Center;
        internal Vector2 Half;
        internal float Radius;

        internal Shape2D(Vector2 center, Vector2 half, float radius)
        {
            Center = center;
            Half = half;
            Radius = radius;
        }

        internal Vector2 Extents => new Vector2(Half.x + Radius, Half.y + Radius);
        internal Vector2 Min => Center - Extents;
        internal Vector2 Max => Center + Extents;

        /// <summary>
        /// Signed distance between two shapes (negative = penetration depth), with the outward direction from
        /// <paramref name="other"/> towards this shape's centre.
        /// </summary>
        internal float Distance(Shape2D other, out Vector2 direction)
        {
            return SignedDistance(Center, other.Center, Half + other.Half, Radius + other.Radius, out direction);
        }

        /// <summary>True when the shapes overlap or touch (within Skin).</summary>
        internal bool Overlaps(Shape2D other)
        {
            Vector2 unused;
            return AabbOverlaps(other, Skin) && Distance(other, out unused) <= Skin;
        }

        /// <summary>True when the shapes overlap deeper than Skin.</summary>
        internal bool Penetrates(Shape2D other)
        {
            Vector2 unused;
            return AabbOverlaps(other, 0f) && Distance(other, out unused) < -Skin;
        }

        internal bool AabbOverlaps(Shape2D other, float margin)
        {
            Vector2 a = Extents + other.Extents;
            return Math.Abs(Center.x - other.Center.x) <= a.x + margin && Math.Abs(Center.y - other.Center.y) <= a.y + margin;
        }

        /// <summary>
        /// Sweeps this shape from its centre along unit direction <paramref name="u"/> (zero = overlap test) up to
        /// <paramref name="maxDistance"/> against <paramref name="target"/>. A shape that starts inside the target
        /// hits at 0 with normal -u; one that starts touching hits at 0 only if it moves into the target. A ray that
        /// only grazes the target (passes it within <paramref name="graze"/>) misses: body sweeps pass Skin so that
        /// sliding along a row of boxes never catches on their seams; queries pass 0 and count an exact graze.
        /// </summary>
        internal bool Cast(Vector2 u, float maxDistance, Shape2D target, float graze, out float distance, out Vector2 normal)
        {
            Vector2 o = Center;
            Vector2 c = target.Center;
            Vector2 h = Half + target.Half;
            float r = Radius + target.Radius;
            bool still = u.x == 0f && u.y == 0f;

            Vector2 grad;
            float sd = SignedDistance(o, c, h, r, out grad);
            if (sd < -Skin || (sd <= Skin && (still || grad.x * u.x + grad.y * u.y < 0f)))
            {
                distance = 0f;
                normal = still || sd > -Skin ? grad : -u;
                return true;
            }

            distance = float.PositiveInfinity;
            normal = Vector2.zero;
            if (still)
            {
                return false;
            }

            // The sum shape is the union of two crossed boxes and four corner circles.
            RayBox(o, u, c, new Vector2(h.x + r, h.y), graze, ref distance, ref normal);
            RayBox(o, u, c, new Vector2(h.x, h.y + r), graze, ref distance, ref normal);
            if (r > 0f)
            {
                RayCircle(o, u, c + new Vector2(h.x, h.y), r, graze, ref distance, ref normal);
                RayCircle(o, u, c + new Vector2(-h.x, h.y), r, graze, ref distance, ref normal);
                RayCircle(o, u, c + new Vector2(h.x, -h.y), r, graze, ref distance, ref normal);
                RayCircle(o, u, c + new Vector2(-h.x, -h.y), r, graze, ref distance, ref normal);
            }

            return distance <= maxDistance;
        }

        /// <summary>The point of this shape nearest to <paramref name="p"/> (p itself when inside).</summary>
        internal Vector2 ClosestPoint(Vector2 p)
        {
            Vector2 q = new Vector2(
                Mathf.Clamp(p.x, Center.x - Half.x, Center.x + Half.x),
                Mathf.Clamp(p.y, Center.y - Half.y, Center.y + Half.y));
            if (Radius > 0f)
            {
                Vector2 d = p - q;
                float length = d.magnitude;
                if (length > 1e-9f)
                {
                    q += d / length * Math.Min(Radius, length);
                }
            }

            return q;
        }

        /// <summary>Signed distance from p to the rounded rectangle (c, h, r), with the outward gradient.</summary>
        private static float SignedDistance(Vector2 p, Vector2 c, Vector2 h, float r, out Vector2 gradient)
        {
            float sx = p.x >= c.x ? 1f : -1f;
            float sy = p.y >= c.y ? 1f : -1f;
            float dx = Math.Abs(p.x - c.x) - h.x;
            float dy = Math.Abs(p.y - c.y) - h.y;
            if (dx > 0f && dy > 0f)
            {
                float length = (float)Math.Sqrt(dx * dx + dy * dy);
                gradient = new Vector2(sx * dx / length, sy * dy / length);
                return length - r;
            }

            if (dx >= dy)
            {
                gradient = new Vector2(sx, 0f);
                return dx - r;
            }

            gradient = new Vector2(0f, sy);
            return dy - r;
        }

        /// <summary>Entry of a ray that starts outside the box; running along a side (within graze) misses.</summary>
        private static void RayBox(Vector2 o, Vector2 u, Vector2 c, Vector2 h, float graze, ref float best, ref Vector2 bestNormal)
        {
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            Vector2 normal = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float ui = u[axis];
                float oi = o[axis] - c[axis];
                if (Math.Abs(ui) < 1e-9f)
                {
                    if (graze > 0f ? Math.Abs(oi) >= h[axis] - graze : Math.Abs(oi) > h[axis])
                    {
                        return;
                    }

                    continue;
                }

                float t1 = (-h[axis] - oi) / ui;
                float t2 = (h[axis] - oi) / ui;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }

                if (t1 > enter)
                {
                    enter = t1;
                    normal = Vector2.zero;
                    normal[axis] = ui > 0f ? -1f : 1f;
                }

                exit = Math.Min(exit, t2);
            }

            if (enter >= 0f && enter <= exit && enter < best)
            {
                best = enter;
                bestNormal = normal;
            }
        }

        /// <summary>Entry of a ray that starts outside the circle; passing it within graze misses.</summary>
        private static void RayCircle(Vector2 o, Vector2 u, Vector2 c, float r, float graze, ref float best, ref Vector2 bestNormal)
        {
            Vector2 m = o - c;
            float b = m.x * u.x + m.y * u.y;
            float perpendicular = m.x * m.x + m.y * m.y - b * b;
            float inner = r - graze;
            if (inner < 0f || (graze > 0f ? perpendicular >= inner * inner : perpendicular > inner * inner))
            {
                return;
            }

            float t = -b - (float)Math.Sqrt(r * r - perpendicular);
            if (t >= 0f && t < best)
            {
                best = t;
                bestNormal = (o + u * t - c).normalized;
            }
        }
    }
}
