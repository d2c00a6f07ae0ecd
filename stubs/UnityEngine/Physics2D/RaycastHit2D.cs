// Stand-in for the engine's 2D physics (UnityEngine.RaycastHit2D): the result of a plain Physics2D cast.
namespace UnityEngine
{
    /// <summary>One hit of a ray, box or circle cast; converts to true when it hit a collider.</summary>
    public struct RaycastHit2D
    {
        private Collider2D hitCollider;

        internal RaycastHit2D(Collider2D collider, Vector2 point, float distance)
        {
            hitCollider = collider;
            this.point = point;
            this.distance = distance;
        }

        /// <summary>The collider hit, or null for no hit.</summary>
        public Collider2D collider
        {
            get { return hitCollider; }
        }

        /// <summary>World point on the collider's surface (the cast's origin when it started inside).</summary>
        public Vector2 point { get; set; }

        /// <summary>How far the ray or shape travelled to the hit.</summary>
        public float distance { get; set; }

        public Transform transform
        {
            get { return hitCollider != null ? hitCollider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.hitCollider != null;
        }
    }
}
