// Stand-in for the engine's physics (UnityEngine): plain. A Rigidbody moves by its velocity and
// slows by its drag and by the friction of its collider's material (as if resting on the table)
// each fixed step and sleeps below the engine's threshold; there is no collision
// solving and no collision message is sent (a test calls OnCollisionEnter itself, with a Collision
// it builds). Raycast and SphereCast are real against sphere colliders and axis-aligned box
// colliders. A scene made with local physics is stepped only through its PhysicsScene. 2D colliders
// answer point tests.
using System.Collections.Generic;
using UnityEngine.SceneManagement;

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
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;
        public bool isKinematic;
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

        internal void Simulate(float dt)
        {
            if (isKinematic || m_Sleeping)
            {
                return;
            }
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            SlowByFriction(dt);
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

        /// <summary>The engine's gravity (magnitude); friction is reckoned with it.</summary>
        const float Gravity = 9.81f;

        /// <summary>
        /// As if resting on a surface (the table), the friction of its collider's material slows the
        /// body: dynamicFriction × g against its motion and, on a sphere, that force's torque
        /// against its spin (5/2 × μg / r for a solid ball), each down to a stop. A body without an
        /// enabled collider has no friction.
        /// </summary>
        void SlowByFriction(float dt)
        {
            Collider c = gameObject.GetComponentNoCreate(typeof(Collider)) as Collider;
            if (c == null || !c.enabled)
            {
                return;
            }
            float slow = c.dynamicFriction * Gravity * dt;
            velocity = velocity.magnitude > slow ? velocity - velocity.normalized * slow : Vector3.zero;
            SphereCollider sphere = c as SphereCollider;
            if (sphere != null && sphere.worldRadius > 0f)
            {
                float spin = 2.5f * slow / sphere.worldRadius;
                angularVelocity = angularVelocity.magnitude > spin ? angularVelocity - angularVelocity.normalized * spin : Vector3.zero;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        PhysicMaterial m_Material;
        int m_MaterialOwner;

        /// <summary>This collider's own material: made (or copied from a shared one) on first use.</summary>
        public PhysicMaterial material
        {
            get
            {
                if (m_Material == null || m_MaterialOwner != GetInstanceID())
                {
                    PhysicMaterial m = new PhysicMaterial();
                    if (m_Material != null)
                    {
                        m.name = m_Material.name;
                        m.dynamicFriction = m_Material.dynamicFriction;
                        m.staticFriction = m_Material.staticFriction;
                        m.bounciness = m_Material.bounciness;
                    }
                    m_Material = m;
                    m_MaterialOwner = GetInstanceID();
                }
                return m_Material;
            }
            set
            {
                m_Material = value;
                m_MaterialOwner = GetInstanceID();
            }
        }

        /// <summary>Dynamic friction of its material (the engine's default material's, 0.6, when it has none).</summary>
        internal float dynamicFriction
        {
            get { return m_Material != null ? m_Material.dynamicFriction : 0.6f; }
        }

        /// <summary>Where a sphere of the radius moving along the ray first touches this collider, within maxDistance; false if it never does or touches it at the start.</summary>
        internal virtual bool Cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            return false;
        }
    }

    /// <summary>A sphere around its centre; the world radius takes the largest scale axis, as the engine does.</summary>
    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        public Vector3 center = Vector3.zero;

        /// <summary>The radius in world units: scaled by the largest scale axis.</summary>
        internal float worldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override bool Cast(Ray ray, float castRadius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 c = transform.TransformPoint(center);
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            float reach = r + castRadius;
            Vector3 m = ray.origin - c;
            float cc = Vector3.Dot(m, m) - reach * reach;
            if (cc <= 0f)
            {
                return false;
            }
            float b = Vector3.Dot(m, ray.direction);
            float disc = b * b - cc;
            if (b > 0f || disc < 0f)
            {
                return false;
            }
            float t = -b - Mathf.Sqrt(disc);
            if (t > maxDistance)
            {
                return false;
            }
            Vector3 normal = (ray.GetPoint(t) - c).normalized;
            hit.m_Collider = this;
            hit.distance = t;
            hit.normal = normal;
            hit.point = c + normal * r;
            return true;
        }
    }

    /// <summary>A box of its size around the object's position, scaled by its lossy scale and kept axis-aligned in world space.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override bool Cast(Ray ray, float castRadius, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 c = transform.position;
            Vector3 s = transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), Mathf.Abs(size.z * s.z)) * 0.5f;
            Vector3 o = ray.origin;
            Vector3 d = ray.direction;
            if (Gap(o, c, half) <= castRadius)
            {
                return false;
            }
            // The sphere's gap to the box is convex along the ray: find its lowest point, then
            // where it first reaches the cast radius.
            float far = Mathf.Min(maxDistance, (c - o).magnitude + half.magnitude + castRadius + 1f);
            float lo = 0f;
            float hi = far;
            for (int i = 0; i < 100; i++)
            {
                float a = lo + (hi - lo) / 3f;
                float b = hi - (hi - lo) / 3f;
                if (Gap(o + d * a, c, half) < Gap(o + d * b, c, half))
                {
                    hi = b;
                }
                else
                {
                    lo = a;
                }
            }
            // Within a rounding error: a ray's lowest gap is 0 anywhere inside the box, and the
            // search may stop just past the box's far side.
            float low = (lo + hi) * 0.5f;
            if (Gap(o + d * low, c, half) > castRadius + 1e-4f)
            {
                return false;
            }
            lo = 0f;
            hi = low;
            for (int i = 0; i < 60; i++)
            {
                float mid = (lo + hi) * 0.5f;
                if (Gap(o + d * mid, c, half) > castRadius)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            Vector3 centre = o + d * hi;
            Vector3 point = Closest(centre, c, half);
            Vector3 normal = castRadius > 0f ? (centre - point).normalized : FaceNormal(point, c, half);
            hit.m_Collider = this;
            hit.distance = hi;
            hit.point = point;
            hit.normal = normal;
            return true;
        }

        static Vector3 Closest(Vector3 p, Vector3 c, Vector3 half)
        {
            return new Vector3(Mathf.Clamp(p.x, c.x - half.x, c.x + half.x), Mathf.Clamp(p.y, c.y - half.y, c.y + half.y), Mathf.Clamp(p.z, c.z - half.z, c.z + half.z));
        }

        static float Gap(Vector3 p, Vector3 c, Vector3 half)
        {
            return (p - Closest(p, c, half)).magnitude;
        }

        static Vector3 FaceNormal(Vector3 point, Vector3 c, Vector3 half)
        {
            Vector3 q = point - c;
            float dx = half.x - Mathf.Abs(q.x);
            float dy = half.y - Mathf.Abs(q.y);
            float dz = half.z - Mathf.Abs(q.z);
            if (dx <= dy && dx <= dz)
            {
                return new Vector3(Mathf.Sign(q.x), 0f, 0f);
            }
            if (dy <= dz)
            {
                return new Vector3(0f, Mathf.Sign(q.y), 0f);
            }
            return new Vector3(0f, 0f, Mathf.Sign(q.z));
        }
    }

    /// <summary>Keeps its material; casts pass through it.</summary>
    public class MeshCollider : Collider
    {
    }

    public struct ContactPoint
    {
        Vector3 m_Normal;

        public Vector3 normal
        {
            get { return m_Normal; }
        }
    }

    /// <summary>What OnCollisionEnter receives: the other collider and the contacts.</summary>
    public class Collision
    {
        readonly Collider m_Collider;
        readonly ContactPoint[] m_Contacts;

        /// <summary>Not engine API (the engine makes collisions): a collision with the given collider, for a test to hand to OnCollisionEnter.</summary>
        public Collision(Collider collider, params ContactPoint[] contacts)
        {
            m_Collider = collider;
            m_Contacts = contacts;
        }

        public Collider collider
        {
            get { return m_Collider; }
        }

        public GameObject gameObject
        {
            get { return m_Collider.gameObject; }
        }

        public ContactPoint[] contacts
        {
            get { return m_Contacts; }
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public float distance;
        public Vector3 point;
        public Vector3 normal;

        public Collider collider
        {
            get { return m_Collider; }
        }

        public Transform transform
        {
            get { return m_Collider != null ? m_Collider.transform : null; }
        }
    }

    public static class Physics
    {
        internal const int DefaultRaycastLayers = ~(1 << 2);

        public static float defaultContactOffset = 0.01f;
        /// <summary>Kept only: the frame loop steps the bodies of the ordinary scenes either way.</summary>
        public static bool autoSimulation = true;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            return Cast(ray, 0f, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray, radius, out hitInfo, maxDistance, layerMask);
        }

        /// <summary>
        /// The nearest enabled collider of an active object in the layer mask, in the scenes without
        /// their own physics. A collider the cast starts inside or touching is passed over.
        /// </summary>
        internal static bool Cast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Component comp in Engine.AllComponents())
            {
                Collider c = comp as Collider;
                if (c == null || c.m_Destroyed || !c.enabled || !c.gameObject.activeInHierarchy
                    || ((1 << c.gameObject.layer) & layerMask) == 0 || Engine.SceneOf(c.gameObject).localPhysics)
                {
                    continue;
                }
                RaycastHit hit;
                if (c.Cast(ray, radius, maxDistance, out hit) && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }
    }

    /// <summary>A scene's own physics: Simulate steps the bodies of that scene's objects.</summary>
    public struct PhysicsScene
    {
        internal SceneData m_Scene;

        public void Simulate(float step)
        {
            Engine.SimulateScene(m_Scene, step);
        }
    }

    public static class PhysicsSceneExtensions
    {
        public static PhysicsScene GetPhysicsScene(this Scene scene)
        {
            return new PhysicsScene { m_Scene = scene.m_Data };
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual bool OverlapPoint(Vector2 point)
        {
            return false;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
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
