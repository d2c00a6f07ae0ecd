// Stand-in for the engine's 2D physics (UnityEngine.Rigidbody2D): a plain body that Physics2D.Step moves
// by velocity and gravity; no rotation dynamics, joints or friction.
using System;

namespace UnityEngine
{
    /// <summary>How a body moves: Dynamic (gravity, forces, stopped by solids), Kinematic (velocity only), Static.</summary>
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    /// <summary>Axes a body may not move or turn on.</summary>
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = FreezePositionX | FreezePositionY,
        FreezeRotation = 4,
        FreezeAll = FreezePosition | FreezeRotation,
    }

    /// <summary>Force (applied over the next step, scaled by its time) or Impulse (velocity change at once).</summary>
    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1,
    }

    /// <summary>
    /// A 2D body. Physics2D.Step moves its transform: Dynamic bodies by gravity * gravityScale and forces
    /// (semi-implicit Euler) and stop against solid colliders; Kinematic ones by velocity; Static ones not at all.
    /// Rotation is never simulated: the angular speed is only held.
    /// </summary>
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private RigidbodyType2D m_BodyType = RigidbodyType2D.Dynamic;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private RigidbodyConstraints2D m_Constraints = RigidbodyConstraints2D.None;

        private Vector2 linearVelocity;
        private float angularSpeed;
        private Vector2 pendingForce;
        private float pendingTorque;

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static)
                {
                    // A static body has no motion.
                    linearVelocity = Vector2.zero;
                    angularSpeed = 0f;
                    pendingForce = Vector2.zero;
                    pendingTorque = 0f;
                }
            }
        }

        /// <summary>False takes the body and its colliders out of the simulation and the queries.</summary>
        public bool simulated
        {
            get { return m_Simulated; }
            set { m_Simulated = value; }
        }

        public float gravityScale
        {
            get { return m_GravityScale; }
            set { m_GravityScale = value; }
        }

        public RigidbodyConstraints2D constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        /// <summary>Linear velocity in units per second.</summary>
        public Vector2 velocity
        {
            get { return linearVelocity; }
            set { linearVelocity = m_BodyType == RigidbodyType2D.Static ? Vector2.zero : value; }
        }

        /// <summary>Force: added over the next step (F / mass * dt). Impulse: velocity += impulse / mass now. Dynamic bodies only.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic)
            {
                return;
            }

            if (mode == ForceMode2D.Impulse)
            {
                linearVelocity += force / EffectiveMass;
            }
            else
            {
                pendingForce += force;
            }
        }

        /// <summary>As AddForce: with no rotation dynamics the position adds no torque.</summary>
        public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(force, mode);
        }

        /// <summary>Changes the held angular speed (treating the body's inertia as 1); nothing turns.</summary>
        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic || (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                return;
            }

            if (mode == ForceMode2D.Impulse)
            {
                angularSpeed += torque * Mathf.Rad2Deg;
            }
            else
            {
                pendingTorque += torque;
            }
        }

        private float EffectiveMass
        {
            get { return m_Mass > 0f ? m_Mass : 1f; }
        }

        /// <summary>Step: applies gravity and the pending forces to the velocity, honouring the constraints.</summary>
        internal void Integrate(Vector2 gravity, float dt)
        {
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                linearVelocity += (gravity * m_GravityScale + pendingForce / EffectiveMass) * dt;
                angularSpeed += pendingTorque * Mathf.Rad2Deg * dt;
            }

            pendingForce = Vector2.zero;
            pendingTorque = 0f;
            ApplyConstraints();
        }

        /// <summary>Zeroes the velocity components the constraints freeze.</summary>
        internal void ApplyConstraints()
        {
            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionX) != 0)
            {
                linearVelocity.x = 0f;
            }

            if ((m_Constraints & RigidbodyConstraints2D.FreezePositionY) != 0)
            {
                linearVelocity.y = 0f;
            }

            if ((m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0)
            {
                angularSpeed = 0f;
            }
        }

        /// <summary>Step: sets one velocity component (0 = x, 1 = y), e.g. to zero it against a solid.</summary>
        internal void SetVelocityAxis(int axis, float value)
        {
            linearVelocity[axis] = value;
        }
    }
}
