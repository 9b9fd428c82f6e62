// Unity engine stand-in: Collision2D and ContactPoint2D, passed with the OnCollision*2D messages (working replacement).

namespace UnityEngine
{
    public partial struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }

        public Vector2 normal { get; internal set; }

        public Collider2D collider { get; internal set; }

        /// <summary>
        /// This stub always reports a contact as enabled. In Unity a contact can be disabled, for
        /// example by an effector.
        /// </summary>
        public bool enabled => true;
    }

    public partial class Collision2D
    {
        internal ContactPoint2D[] contactList = new ContactPoint2D[0];

        public Collider2D collider { get; internal set; }

        public Rigidbody2D rigidbody { get; internal set; }

        public bool enabled { get; internal set; } = true;

        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider != null ? collider.gameObject : null;

        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;

        public ContactPoint2D[] contacts => (ContactPoint2D[])contactList.Clone();
    }

    public partial struct ColliderDistance2D
    {
        public Vector2 normal { get; internal set; }

        public float distance { get; set; }

        public bool isValid { get; set; }
    }
}
