// Stand-in for the engine's 2D physics (UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D, EdgeCollider2D):
// plain axis-aligned shapes read from the current transform (position and lossy scale; rotation ignored).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A 2D collider. Its world shapes are always computed from the transform as it is now, so objects moved by
    /// scripts count. Queries and Physics2D.Step skip it when it is disabled, its object is inactive or its
    /// attached body is not simulated.
    /// </summary>
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        private readonly List<Shape2D> boundsShapes = new List<Shape2D>();

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>Local offset of the shape from the transform's position (scaled by the lossy scale).</summary>
        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        /// <summary>The Rigidbody2D on this object or the nearest parent that has one, else null.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody2D>(); }
        }

        /// <summary>World bounds of the shape (z = the transform's z, depth 0); empty when disabled or inactive.</summary>
        public Bounds bounds
        {
            get
            {
                boundsShapes.Clear();
                if (!enabled || !gameObject.activeInHierarchy)
                {
                    return new Bounds();
                }

                AddShapes(boundsShapes);
                if (boundsShapes.Count == 0)
                {
                    return new Bounds();
                }

                Vector2 min = boundsShapes[0].Min;
                Vector2 max = boundsShapes[0].Max;
                for (int i = 1; i < boundsShapes.Count; i++)
                {
                    min = Vector2.Min(min, boundsShapes[i].Min);
                    max = Vector2.Max(max, boundsShapes[i].Max);
                }

                Vector2 center = (min + max) * 0.5f;
                return new Bounds(new Vector3(center.x, center.y, transform.position.z), new Vector3(max.x - min.x, max.y - min.y, 0f));
            }
        }

        /// <summary>Adds this collider's world shapes (rounded axis-aligned rectangles) to the list.</summary>
        internal abstract void AddShapes(List<Shape2D> shapes);

        /// <summary>World point of a local point (offset applied), ignoring rotation.</summary>
        internal Vector2 LocalToWorld(Vector2 local)
        {
            Vector3 position = transform.position;
            Vector3 scale = transform.lossyScale;
            Vector2 p = local + m_Offset;
            return new Vector2(position.x + p.x * scale.x, position.y + p.y * scale.y);
        }

        internal Vector2 AbsScale
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Vector2(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }
    }

    /// <summary>An axis-aligned box of size * |lossy scale| around the transform's position + offset.</summary>
    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override void AddShapes(List<Shape2D> shapes)
        {
            Vector2 scale = AbsScale;
            shapes.Add(new Shape2D(LocalToWorld(Vector2.zero), new Vector2(Mathf.Abs(m_Size.x) * scale.x, Mathf.Abs(m_Size.y) * scale.y) * 0.5f, 0f));
        }
    }

    /// <summary>A circle of radius * the larger |lossy scale| component around the transform's position + offset.</summary>
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override void AddShapes(List<Shape2D> shapes)
        {
            Vector2 scale = AbsScale;
            shapes.Add(new Shape2D(LocalToWorld(Vector2.zero), Vector2.zero, Mathf.Abs(m_Radius) * Mathf.Max(scale.x, scale.y)));
        }
    }

    /// <summary>
    /// A chain of segments through its points. Each segment counts as its own axis-aligned bounding box:
    /// exact for horizontal and vertical segments (tile outlines), a plain box for slanted ones.
    /// </summary>
    public sealed class EdgeCollider2D : Collider2D
    {
        [SerializeField] private Vector2[] m_Points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        internal override void AddShapes(List<Shape2D> shapes)
        {
            if (m_Points == null)
            {
                return;
            }

            for (int i = 0; i + 1 < m_Points.Length; i++)
            {
                Vector2 a = LocalToWorld(m_Points[i]);
                Vector2 b = LocalToWorld(m_Points[i + 1]);
                Vector2 half = new Vector2(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y)) * 0.5f;
                shapes.Add(new Shape2D((a + b) * 0.5f, half, 0f));
            }
        }
    }
}
