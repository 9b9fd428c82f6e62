// Unity engine stand-in: RaycastHit2D, the result of a 2D cast (working replacement).
namespace UnityEngine
{
    public partial struct RaycastHit2D
    {
        public Vector2 point { get; set; }

        public Vector2 normal { get; set; }

        public float distance { get; set; }

        public Collider2D collider { get; internal set; }

        public Transform transform
        {
            get
            {
                if (collider == null)
                {
                    return null;
                }
                var rb = collider.attachedRigidbody;
                return rb != null ? rb.transform : collider.transform;
            }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
