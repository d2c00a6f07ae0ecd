// Stand-in for the engine's 2D physics (UnityEngine.Physics2D): settings and plain queries (ray, box and circle
// casts, box overlaps) over axis-aligned shapes with layer masks; casts sorted by distance.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Global 2D physics settings and queries. Queries see enabled colliders on active objects whose body (if any)
    /// is simulated, on the layers of the mask, triggers included while queriesHitTriggers is true. The angle of box
    /// queries is ignored (shapes are axis-aligned). The simulation step is in Physics2D.Step.
    /// </summary>
    public static partial class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        private static readonly Vector2 DefaultGravity = new Vector2(0f, -9.81f);

        /// <summary>Per layer: the bit mask of layers it does not collide with (symmetric).</summary>
        private static readonly int[] ignoredLayers = new int[32];

        public static Vector2 gravity { get; set; } = DefaultGravity;

        public static bool queriesHitTriggers { get; set; } = true;

        /// <summary>Makes the two layers ignore each other in the simulation (contacts and triggers; queries still see them).</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            return (ignoredLayers[layer1] & (1 << layer2)) != 0;
        }

        /// <summary>EngineHost.Reset: default gravity and settings, the settings' ignored layer pairs, no contacts.</summary>
        internal static void ResetState()
        {
            gravity = DefaultGravity;
            queriesHitTriggers = true;
            Array.Clear(ignoredLayers, 0, ignoredLayers.Length);
            foreach (string[] pair in ProjectSettings.LayerCollisionIgnores)
            {
                IgnoreLayerCollision(LayerMask.NameToLayer(pair[0]), LayerMask.NameToLayer(pair[1]));
            }
            contacts.Clear();
        }

        // ---- Ray casts ----

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(CastAll(new Shape2D(origin, Vector2.zero, 0f), direction, distance, layerMask));
        }

        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(CastAll(new Shape2D(origin, Vector2.zero, 0f), direction, distance, layerMask), results);
        }

        // ---- Box casts ----

        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(CastAll(Box(origin, size), direction, distance, layerMask), results);
        }

        // ---- Circle casts (a zero direction is an overlap at the origin) ----

        public static int CircleCastNonAlloc(Vector2 origin, float radius, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Fill(CastAll(Circle(origin, radius), direction, distance, layerMask), results);
        }

        // ---- Overlaps (touching counts) ----

        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers)
        {
            return OverlapAll(Box(point, size), layerMask).FirstOrDefault();
        }

        public static int OverlapBoxNonAlloc(Vector2 point, Vector2 size, float angle, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            return Fill(OverlapAll(Box(point, size), layerMask), results);
        }

        // ---- Query core ----

        private static Shape2D Box(Vector2 center, Vector2 size)
        {
            return new Shape2D(center, new Vector2(Math.Abs(size.x), Math.Abs(size.y)) * 0.5f, 0f);
        }

        private static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D(center, Vector2.zero, Math.Abs(radius));
        }

        /// <summary>The queryable colliders on the mask's layers (triggers only while queriesHitTriggers).</summary>
        private static IEnumerable<ColliderEntry> QueryTargets(int layerMask)
        {
            foreach (ColliderEntry entry in ColliderEntry.CollectAll())
            {
                if ((layerMask & (1 << entry.Layer)) != 0 && (queriesHitTriggers || !entry.IsTrigger))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>Every collider the swept shape hits, one hit each, nearest first (ties in scene order).</summary>
        private static List<RaycastHit2D> CastAll(Shape2D caster, Vector2 direction, float distance, int layerMask)
        {
            float length = direction.magnitude;
            Vector2 u = length > 1e-9f ? direction / length : Vector2.zero;
            float maxDistance = Math.Max(distance, 0f);

            var hits = new List<RaycastHit2D>();
            foreach (ColliderEntry entry in QueryTargets(layerMask))
            {
                bool found = false;
                float best = float.PositiveInfinity;
                Vector2 bestPoint = Vector2.zero;
                foreach (Shape2D shape in entry.Shapes)
                {
                    float t;
                    Vector2 normal;
                    if (caster.Cast(u, maxDistance, shape, 0f, out t, out normal) && t < best)
                    {
                        found = true;
                        best = t;
                        bestPoint = shape.ClosestPoint(caster.Center + u * t);
                    }
                }

                if (found)
                {
                    hits.Add(new RaycastHit2D(entry.Collider, bestPoint, best));
                }
            }

            return hits.OrderBy(hit => hit.distance).ToList();
        }

        /// <summary>Every collider overlapping or touching the shape, in scene order.</summary>
        private static List<Collider2D> OverlapAll(Shape2D shape, int layerMask)
        {
            var found = new List<Collider2D>();
            foreach (ColliderEntry entry in QueryTargets(layerMask))
            {
                if (entry.Shapes.Any(s => shape.Overlaps(s)))
                {
                    found.Add(entry.Collider);
                }
            }

            return found;
        }

        private static RaycastHit2D First(List<RaycastHit2D> hits)
        {
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        private static int Fill<T>(List<T> found, T[] results)
        {
            int count = Math.Min(found.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = found[i];
            }

            return count;
        }
    }
}
