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

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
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

    public enum RigidbodyInterpolation2D
    {
        None = 0,
        Interpolate = 1,
        Extrapolate = 2
    }

    public enum CollisionDetectionMode2D
    {
        Discrete = 0,
        Continuous = 1
    }

    public enum RigidbodySleepMode2D
    {
        NeverSleep = 0,
        StartAwake = 1,
        StartAsleep = 2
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
        [SerializeField] private RigidbodyInterpolation2D m_Interpolate;
        [SerializeField] private CollisionDetectionMode2D m_CollisionDetection;
        [SerializeField] private RigidbodySleepMode2D m_SleepingMode = RigidbodySleepMode2D.StartAwake;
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

        public Vector2 linearVelocity
        {
            get => velocity;
            set => velocity = value;
        }

        public float angularVelocity
        {
            get => angularVelocityValue;
            set
            {
                if (m_BodyType == RigidbodyType2D.Static)
                {
                    return;
                }
                angularVelocityValue = value;
                sleeping = false;
            }
        }

        public float mass
        {
            get => m_Mass;
            set => m_Mass = Mathf.Max(0.0001f, value);
        }

        public float drag
        {
            get => m_LinearDrag;
            set => m_LinearDrag = Mathf.Max(0f, value);
        }

        public float linearDamping
        {
            get => drag;
            set => drag = value;
        }

        public float angularDrag
        {
            get => m_AngularDrag;
            set => m_AngularDrag = Mathf.Max(0f, value);
        }

        public float angularDamping
        {
            get => angularDrag;
            set => angularDrag = value;
        }

        public float gravityScale
        {
            get => m_GravityScale;
            set => m_GravityScale = value;
        }

        public RigidbodyConstraints2D constraints
        {
            get => m_Constraints;
            set => m_Constraints = value;
        }

        public bool freezeRotation
        {
            get => (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => m_Constraints = value ? m_Constraints | RigidbodyConstraints2D.FreezeRotation : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }

        public RigidbodyInterpolation2D interpolation
        {
            get => m_Interpolate;
            set => m_Interpolate = value;
        }

        public CollisionDetectionMode2D collisionDetectionMode
        {
            get => m_CollisionDetection;
            set => m_CollisionDetection = value;
        }

        public RigidbodySleepMode2D sleepMode
        {
            get => m_SleepingMode;
            set => m_SleepingMode = value;
        }

        public PhysicsMaterial2D sharedMaterial
        {
            get => m_Material;
            set => m_Material = value;
        }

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

        public float rotation
        {
            get => transform.eulerAngles.z;
            set
            {
                var e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        public Vector2 centerOfMass => Vector2.zero;

        public Vector2 worldCenterOfMass => position;

        public void MovePosition(Vector2 target)
        {
            movePositionTarget = target;
            sleeping = false;
        }

        public void MoveRotation(float angle)
        {
            moveRotationTarget = angle;
            sleeping = false;
        }

        public void MoveRotation(Quaternion angle)
        {
            MoveRotation(angle.eulerAngles.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                velocityValue += force / m_Mass;
            }
            else
            {
                pendingForce += force;
            }
            sleeping = false;
        }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
            var f = transform.TransformDirection(new Vector3(relativeForce.x, relativeForce.y, 0f));
            AddForce(new Vector2(f.x, f.y), mode);
        }

        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }
            if (mode == ForceMode2D.Impulse)
            {
                angularVelocityValue += torque / m_Mass * Mathf.Rad2Deg;
            }
            else
            {
                pendingTorque += torque;
            }
            sleeping = false;
        }

        public Vector2 GetPointVelocity(Vector2 point)
        {
            return velocityValue;
        }

        public bool IsSleeping()
        {
            return sleeping;
        }

        public bool IsAwake()
        {
            return !sleeping;
        }

        public void Sleep()
        {
            sleeping = true;
        }

        public void WakeUp()
        {
            sleeping = false;
        }

        public bool IsTouching(Collider2D collider)
        {
            return PhysicsWorld2D.IsTouchingBody(this, collider);
        }

        public bool IsTouchingLayers(int layerMask = Physics2D.AllLayers)
        {
            return PhysicsWorld2D.IsTouchingBodyLayers(this, layerMask);
        }

        public int GetAttachedColliders(Collider2D[] results)
        {
            int n = 0;
            foreach (var c in gameObject.GetComponentsInChildren<Collider2D>(true))
            {
                if (n >= results.Length)
                {
                    break;
                }
                if (c.attachedRigidbody == this)
                {
                    results[n++] = c;
                }
            }
            return n;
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
