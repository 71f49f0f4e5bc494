// Stand-in for the engine's physics (UnityEngine): plain. A Rigidbody moves by its velocity and
// slows by its drag each fixed step and sleeps below the engine's threshold; there is no collision
// solving. 2D colliders answer point tests.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public float maxAngularVelocity = 7f;
        public float sleepThreshold = 0.005f;
        bool m_Sleeping;

        public float sleepVelocity
        {
            get { return Mathf.Sqrt(sleepThreshold); }
            set { sleepThreshold = value * value; }
        }

        public float sleepAngularVelocity
        {
            get { return Mathf.Sqrt(sleepThreshold); }
            set { }
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
            m_Sleeping = true;
        }

        public bool IsSleeping()
        {
            return m_Sleeping;
        }

        public void WakeUp()
        {
            m_Sleeping = false;
        }

        static Vector3 Change(Vector3 amount, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Impulse:
                    return amount / mass;
                case ForceMode.VelocityChange:
                    return amount;
                case ForceMode.Acceleration:
                    return amount * Time.fixedDeltaTime;
                default:
                    return amount * Time.fixedDeltaTime / mass;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += Change(force, mode, mass);
            m_Sleeping = false;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += Change(torque, mode, mass);
            m_Sleeping = false;
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.rotation * torque, mode);
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        internal void Simulate(float dt)
        {
            if (isKinematic || m_Sleeping)
            {
                return;
            }
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            if (angularVelocity.magnitude > maxAngularVelocity)
            {
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
            }
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            transform.position = transform.position + v * dt;
            float energy = 0.5f * (velocity.sqrMagnitude + angularVelocity.sqrMagnitude);
            if (energy < sleepThreshold)
            {
                Sleep();
            }
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    /// <summary>Holds its outline in local space; OverlapPoint tests a world point against it.</summary>
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        public override bool OverlapPoint(Vector2 point)
        {
            Vector3 local = transform.InverseTransformPoint(point);
            bool inside = false;
            for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
            {
                Vector2 a = points[i];
                Vector2 b = points[j];
                if ((a.y > local.y) != (b.y > local.y) && local.x < (b.x - a.x) * (local.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }
    }
}

namespace UnityEngine
{
    public class PhysicMaterial : Object
    {
        public float dynamicFriction = 0.6f;
        public float staticFriction = 0.6f;
        public float bounciness;
    }
}
