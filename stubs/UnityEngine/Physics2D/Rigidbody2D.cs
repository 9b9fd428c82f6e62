// Unity engine stand-in: Rigidbody2D, moved by its velocity at each physics step (working replacement).
using System;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4,
        FreezePosition = 3,
        FreezeAll = 7
    }

    public partial class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_LinearDrag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints;
        [SerializeField] private bool m_UseFullKinematicContacts;
        [SerializeField] private PhysicsMaterial2D m_Material;
        private Vector2 velocityValue;
        private float angularVelocityValue;
        private Vector2 pendingForce;
        private float pendingTorque;
        private Vector2? movePositionTarget;
        private float? moveRotationTarget;
        private bool sleeping;

        public Rigidbody2D()
        {
            PhysicsWorld2D.Register(this);
        }

        public RigidbodyType2D bodyType
        {
            get => m_BodyType;
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static)
                {
                    velocityValue = Vector2.zero;
                    angularVelocityValue = 0f;
                }
            }
        }

        public bool isKinematic
        {
            get => m_BodyType == RigidbodyType2D.Kinematic;
            set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic;
        }

        public bool simulated
        {
            get => m_Simulated;
            set => m_Simulated = value;
        }

        public bool useFullKinematicContacts
        {
            get => m_UseFullKinematicContacts;
            set => m_UseFullKinematicContacts = value;
        }

        public Vector2 velocity
        {
            get => velocityValue;
            set
            {
                if (m_BodyType == RigidbodyType2D.Static)
                {
                    return;
                }
                velocityValue = value;
                sleeping = false;
            }
        }

        public RigidbodyConstraints2D constraints
        {
            get => m_Constraints;
            set => m_Constraints = value;
        }

        public PhysicsMaterial2D sharedMaterial
        {
            get => m_Material;
            set => m_Material = value;
        }

        /// <summary>
        /// This reads and writes the Transform at once, unlike Unity, where the body pose is
        /// separate and a new position reaches the Transform only after the next simulation step.
        /// </summary>
        public Vector2 position
        {
            get
            {
                var p = transform.position;
                return new Vector2(p.x, p.y);
            }
            set
            {
                var t = transform;
                t.position = new Vector3(value.x, value.y, t.position.z);
            }
        }

        /// <summary>
        /// Transform.eulerAngles.z wraps into 0 to 360, so this rotation wraps too, unlike Unity's
        /// Rigidbody2D.rotation, which keeps accumulating past a full turn.
        /// </summary>
        public float rotation
        {
            get => transform.eulerAngles.z;
            set
            {
                var e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public void Sleep()
        {
            sleeping = true;
        }

        internal bool IsLiveBody => !isDestroyed && m_Simulated && gameObject != null && gameObject.IsLive;

        internal void Integrate(float dt)
        {
            if (m_BodyType == RigidbodyType2D.Static)
            {
                movePositionTarget = null;
                moveRotationTarget = null;
                return;
            }
            if (m_BodyType == RigidbodyType2D.Dynamic && !sleeping)
            {
                var accel = pendingForce / m_Mass + Physics2D.gravity * m_GravityScale;
                velocityValue += accel * dt;
                velocityValue *= 1f / (1f + dt * m_LinearDrag);
                // Torque is divided by the mass here, not by the rotational inertia that Unity
                // uses, so the spin a given torque produces will not match Unity's.
                angularVelocityValue += pendingTorque / m_Mass * Mathf.Rad2Deg * dt;
                angularVelocityValue *= 1f / (1f + dt * m_AngularDrag);
            }
            pendingForce = Vector2.zero;
            pendingTorque = 0f;
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                velocityValue.x = 0f;
            }
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                velocityValue.y = 0f;
            }
            if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                angularVelocityValue = 0f;
            }
            if (movePositionTarget.HasValue)
            {
                position = movePositionTarget.Value;
                movePositionTarget = null;
            }
            else if (!sleeping && velocityValue != Vector2.zero)
            {
                position += velocityValue * dt;
            }
            if (moveRotationTarget.HasValue)
            {
                rotation = moveRotationTarget.Value;
                moveRotationTarget = null;
            }
            else if (!sleeping && angularVelocityValue != 0f)
            {
                rotation += angularVelocityValue * dt;
            }
        }
    }
}
