// Stand-in for UnityEngine's 2D physics (headless .NET build): point, ray and overlap tests
// against box, circle and polygon colliders placed in the world by their transforms; rigidbodies
// that move by their velocity and fall under gravity (no contact response: bodies pass through
// each other); and OnTriggerEnter2D/Stay2D/Exit2D when a dynamic body's collider and another
// collider overlap and one of them is a trigger.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }
    }

    public struct RaycastHit2D
    {
        Collider2D m_Collider;
        float m_Distance;

        internal RaycastHit2D(Collider2D collider, float distance)
        {
            m_Collider = collider;
            m_Distance = distance;
        }

        public Collider2D collider
        {
            get { return m_Collider; }
        }

        public float distance
        {
            get { return m_Distance; }
        }
    }

    // A collider's outline in world space: a polygon, or a circle when m_points is null.
    internal struct Shape2D
    {
        internal Vector2[] m_points;
        internal Vector2 m_center;
        internal float m_radius;

        internal static Shape2D Polygon(Vector2[] points)
        {
            return new Shape2D { m_points = points };
        }

        internal static Shape2D Circle(Vector2 center, float radius)
        {
            return new Shape2D { m_center = center, m_radius = radius };
        }

        internal Bounds Bounds(float z)
        {
            Vector2 min;
            Vector2 max;
            if (m_points == null)
            {
                min = m_center - Vector2.one * m_radius;
                max = m_center + Vector2.one * m_radius;
            }
            else
            {
                min = m_points.Length > 0 ? m_points[0] : Vector2.zero;
                max = min;
                foreach (Vector2 p in m_points)
                {
                    min = Vector2.Min(min, p);
                    max = Vector2.Max(max, p);
                }
            }
            Bounds b = new Bounds();
            b.SetMinMax(new Vector3(min.x, min.y, z), new Vector3(max.x, max.y, z));
            return b;
        }

        // Points on the outline count as inside.
        internal bool Contains(Vector2 p)
        {
            if (m_points == null)
            {
                return (p - m_center).sqrMagnitude <= m_radius * m_radius;
            }
            bool inside = false;
            int n = m_points.Length;
            for (int i = 0, j = n - 1; i < n; j = i++)
            {
                Vector2 a = m_points[i];
                Vector2 b = m_points[j];
                if (SegmentDistance(p, a, b) <= 1e-5f)
                {
                    return true;
                }
                if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
                {
                    inside = !inside;
                }
            }
            return inside;
        }

        // The distance along the unit direction dir from origin at which the ray first meets the
        // shape (0 when origin is inside), or -1 if it does not within maxDistance.
        internal float Raycast(Vector2 origin, Vector2 dir, float maxDistance)
        {
            if (Contains(origin))
            {
                return 0f;
            }
            float best = float.PositiveInfinity;
            if (m_points == null)
            {
                Vector2 f = origin - m_center;
                float b = Vector2.Dot(f, dir);
                float disc = b * b - (f.sqrMagnitude - m_radius * m_radius);
                if (disc >= 0f)
                {
                    float t = -b - Mathf.Sqrt(disc);
                    if (t >= 0f)
                    {
                        best = t;
                    }
                }
            }
            else
            {
                for (int i = 0, j = m_points.Length - 1; i < m_points.Length; j = i++)
                {
                    Vector2 a = m_points[j];
                    Vector2 e = m_points[i] - a;
                    float denom = Cross(dir, e);
                    if (Mathf.Abs(denom) < 1e-9f)
                    {
                        continue;
                    }
                    float t = Cross(a - origin, e) / denom;
                    float s = Cross(a - origin, dir) / denom;
                    if (t >= 0f && s >= 0f && s <= 1f && t < best)
                    {
                        best = t;
                    }
                }
            }
            return best <= maxDistance ? best : -1f;
        }

        internal static bool Overlaps(Shape2D a, Shape2D b)
        {
            if (a.m_points == null && b.m_points == null)
            {
                float r = a.m_radius + b.m_radius;
                return (a.m_center - b.m_center).sqrMagnitude <= r * r;
            }
            if (a.m_points == null)
            {
                return Overlaps(b, a);
            }
            if (b.m_points == null)
            {
                if (a.Contains(b.m_center))
                {
                    return true;
                }
                for (int i = 0, j = a.m_points.Length - 1; i < a.m_points.Length; j = i++)
                {
                    if (SegmentDistance(b.m_center, a.m_points[j], a.m_points[i]) <= b.m_radius)
                    {
                        return true;
                    }
                }
                return false;
            }
            if ((a.m_points.Length > 0 && b.Contains(a.m_points[0])) || (b.m_points.Length > 0 && a.Contains(b.m_points[0])))
            {
                return true;
            }
            for (int i = 0, j = a.m_points.Length - 1; i < a.m_points.Length; j = i++)
            {
                for (int k = 0, l = b.m_points.Length - 1; k < b.m_points.Length; l = k++)
                {
                    if (SegmentsCross(a.m_points[j], a.m_points[i], b.m_points[l], b.m_points[k]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        static float Cross(Vector2 u, Vector2 v)
        {
            return u.x * v.y - u.y * v.x;
        }

        static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 e = b - a;
            float len2 = e.sqrMagnitude;
            float t = len2 > 0f ? Mathf.Clamp01(Vector2.Dot(p - a, e) / len2) : 0f;
            return (p - (a + e * t)).magnitude;
        }

        static bool SegmentsCross(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
        {
            float d1 = Cross(a2 - a1, b1 - a1);
            float d2 = Cross(a2 - a1, b2 - a1);
            float d3 = Cross(b2 - b1, a1 - b1);
            float d4 = Cross(b2 - b1, a2 - b1);
            if (((d1 > 0f && d2 < 0f) || (d1 < 0f && d2 > 0f)) && ((d3 > 0f && d4 < 0f) || (d3 < 0f && d4 > 0f)))
            {
                return true;
            }
            return (d1 == 0f && SegmentDistance(b1, a1, a2) <= 1e-5f) || (d2 == 0f && SegmentDistance(b2, a1, a2) <= 1e-5f)
                || (d3 == 0f && SegmentDistance(a1, b1, b2) <= 1e-5f) || (d4 == 0f && SegmentDistance(a2, b1, b2) <= 1e-5f);
        }
    }

    // The shape is given in the object's local space (around offset) and carried to the world by
    // its transform: position, rotation and scale.
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;
        [SerializeField] bool m_IsTrigger;
        // Set once the shape has been fitted to the object's sprite, as Unity does when the
        // collider is added; a copy keeps its original's shape.
        [SerializeField] bool m_Fitted;

        static Collider2D()
        {
            Physics2D.Hook();
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        // The rigidbody on this object or the nearest parent that has one.
        public Rigidbody2D attachedRigidbody
        {
            get { return m_gameObject.GetComponentInParent<Rigidbody2D>(); }
        }

        public Bounds bounds
        {
            get { return WorldShape().Bounds(transform.position.z); }
        }

        public bool OverlapPoint(Vector2 point)
        {
            return isActiveAndEnabled && WorldShape().Contains(point);
        }

        internal abstract Shape2D WorldShape();

        // Fits the shape to the sprite's box (its local bounds, in world units).
        internal abstract void FitTo(Bounds spriteBounds);

        internal override void UpdateState()
        {
            if (m_Fitted || m_destroyed || m_gameObject == null)
            {
                return;
            }
            m_Fitted = true;
            SpriteRenderer sr = m_gameObject.GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
            {
                FitTo(sr.sprite.bounds);
            }
        }

        internal Vector2 ToWorld(Vector2 local)
        {
            return transform.TransformPoint(local + m_Offset);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override void FitTo(Bounds spriteBounds)
        {
            offset = spriteBounds.center;
            m_Size = spriteBounds.size;
        }

        internal override Shape2D WorldShape()
        {
            Vector2 h = m_Size * 0.5f;
            return Shape2D.Polygon(new[]
            {
                ToWorld(new Vector2(-h.x, -h.y)),
                ToWorld(new Vector2(h.x, -h.y)),
                ToWorld(new Vector2(h.x, h.y)),
                ToWorld(new Vector2(-h.x, h.y))
            });
        }
    }

    // Stays round: the radius is scaled by the larger of the x and y scales, as in Unity.
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override void FitTo(Bounds spriteBounds)
        {
            offset = spriteBounds.center;
            m_Radius = Mathf.Max(spriteBounds.extents.x, spriteBounds.extents.y);
        }

        internal override Shape2D WorldShape()
        {
            Vector3 s = transform.lossyScale;
            return Shape2D.Circle(ToWorld(Vector2.zero), m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)));
        }
    }

    // One path of points; added to an object with a sprite it takes the sprite's box, else a unit
    // square.
    public sealed class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points =
        {
            new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f)
        };

        internal override void FitTo(Bounds spriteBounds)
        {
            Vector2 lo = spriteBounds.min;
            Vector2 hi = spriteBounds.max;
            // Unity traces the sprite's outline (or its custom physics shape) for a
            // PolygonCollider2D added to a sprite; this stub takes only the four corners of the
            // sprite's bounds.
            m_Points = new[] { lo, new Vector2(hi.x, lo.y), hi, new Vector2(lo.x, hi.y) };
        }

        internal override Shape2D WorldShape()
        {
            Vector2[] world = new Vector2[m_Points.Length];
            for (int i = 0; i < world.Length; i++)
            {
                world[i] = ToWorld(m_Points[i]);
            }
            return Shape2D.Polygon(world);
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
    }

    // Dynamic bodies fall under gravity times gravityScale; kinematic ones move only by their
    // velocity; static ones do not move. Angular velocity is in degrees per second about z.
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType;
        [SerializeField] float m_GravityScale = 1f;
        [SerializeField] float m_AngularDrag = 0.05f;
        [NonSerialized] Vector2 m_velocity;
        [NonSerialized] float m_angularVelocity;

        static Rigidbody2D()
        {
            Physics2D.Hook();
        }

        public RigidbodyType2D bodyType
        {
            get { return m_BodyType; }
            set
            {
                m_BodyType = value;
                if (value == RigidbodyType2D.Static)
                {
                    m_velocity = Vector2.zero;
                    m_angularVelocity = 0f;
                }
            }
        }

        public float gravityScale
        {
            get { return m_GravityScale; }
            set { m_GravityScale = value; }
        }

        public float angularDrag
        {
            get { return m_AngularDrag; }
            set { m_AngularDrag = value; }
        }

        public Vector2 velocity
        {
            get { return m_velocity; }
            set
            {
                if (m_BodyType != RigidbodyType2D.Static)
                {
                    m_velocity = value;
                }
            }
        }

        public float angularVelocity
        {
            get { return m_angularVelocity; }
            set
            {
                if (m_BodyType != RigidbodyType2D.Static)
                {
                    m_angularVelocity = value;
                }
            }
        }

        // Advances the body by dt seconds (semi-implicit Euler, Box2D's damping).
        internal void Advance(float dt)
        {
            // Unity also applies linear drag to a body's velocity (0 by default); this stub has no
            // linear drag, so only bodies left at that default move as they would in Unity.
            if (m_BodyType == RigidbodyType2D.Static)
            {
                return;
            }
            if (m_BodyType == RigidbodyType2D.Dynamic)
            {
                m_velocity += Physics2D.s_gravity * (m_GravityScale * dt);
                m_angularVelocity *= 1f / (1f + dt * m_AngularDrag);
            }
            Transform t = transform;
            if (m_velocity != Vector2.zero)
            {
                t.position += (Vector3)(m_velocity * dt);
            }
            if (m_angularVelocity != 0f)
            {
                t.rotation = Quaternion.Euler(0f, 0f, m_angularVelocity * dt) * t.rotation;
            }
        }
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        /// <summary>
        /// Unity's Physics2D.gravity also defaults to (0, -9.81) but can be set; here it is fixed.
        /// </summary>
        internal static readonly Vector2 s_gravity = new Vector2(0f, -9.81f);

        // The trigger pairs that overlapped in the last step, by the colliders' instance ids.
        static readonly Dictionary<(int, int), (Collider2D, Collider2D)> s_touching = new Dictionary<(int, int), (Collider2D, Collider2D)>();
        static bool s_hooked;

        internal static void Hook()
        {
            if (s_hooked)
            {
                return;
            }
            s_hooked = true;
            Engine.s_beforeUpdate += Step;
            Engine.ResetHook += () => s_touching.Clear();
        }

        // Every enabled collider on an active object of the running scene.
        static List<Collider2D> LiveColliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (Object o in Engine.AllLiveObjects(typeof(Collider2D)))
            {
                Collider2D c = (Collider2D)o;
                if (c.enabled)
                {
                    list.Add(c);
                }
            }
            return list;
        }

        // The live colliders whose layer is in layerMask, nearest first (increasing world z),
        // then in hierarchy order.
        static List<Collider2D> Colliders(int layerMask)
        {
            return LiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).OrderBy(c => c.transform.position.z).ToList();
        }

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers)
        {
            List<Collider2D> hits = Colliders(layerMask).FindAll(c => c.WorldShape().Contains(point));
            return hits.ToArray();
        }

        // Hits in order of distance; a ray of no length or direction gives the colliders at its
        // origin.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = new List<RaycastHit2D>();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Colliders(layerMask))
            {
                Shape2D shape = c.WorldShape();
                float t = dir == Vector2.zero ? (shape.Contains(origin) ? 0f : -1f) : shape.Raycast(origin, dir, Mathf.Max(distance, 0f));
                if (t >= 0f)
                {
                    hits.Add(new RaycastHit2D(c, t));
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // One physics step per frame: bodies move, then trigger messages go out.
        static void Step()
        {
            // Unity steps 2D physics in FixedUpdate by Time.fixedDeltaTime (0.02 s by default),
            // zero or more times per frame; this stub moves bodies once per frame by
            // Time.deltaTime and does not move them at all when that is zero, so trigger messages
            // also come once per frame.
            float dt = Time.deltaTime;
            List<Collider2D> all = LiveColliders();
            if (dt > 0f)
            {
                foreach (Object o in Engine.AllLiveObjects(typeof(Rigidbody2D)))
                {
                    ((Rigidbody2D)o).Advance(dt);
                }
            }
            Dictionary<(int, int), (Collider2D, Collider2D)> now = new Dictionary<(int, int), (Collider2D, Collider2D)>();
            foreach (Collider2D a in all)
            {
                Rigidbody2D body = a.attachedRigidbody;
                if (body == null || body.bodyType != RigidbodyType2D.Dynamic)
                {
                    continue;
                }
                Shape2D shape = a.WorldShape();
                foreach (Collider2D b in all)
                {
                    if (a == b || !(a.isTrigger || b.isTrigger) || b.attachedRigidbody == body)
                    {
                        continue;
                    }
                    (int, int) key = a.m_instanceId < b.m_instanceId ? (a.m_instanceId, b.m_instanceId) : (b.m_instanceId, a.m_instanceId);
                    if (!now.ContainsKey(key) && Shape2D.Overlaps(shape, b.WorldShape()))
                    {
                        now[key] = (a, b);
                    }
                }
            }
            List<KeyValuePair<(int, int), (Collider2D, Collider2D)>> previous = new List<KeyValuePair<(int, int), (Collider2D, Collider2D)>>(s_touching);
            s_touching.Clear();
            foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in now)
            {
                s_touching[pair.Key] = pair.Value;
            }
            foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in previous)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    SendTrigger("OnTriggerExit2D", pair.Value.Item1, pair.Value.Item2);
                }
            }
            foreach (KeyValuePair<(int, int), (Collider2D, Collider2D)> pair in now)
            {
                bool stay = previous.Exists(p => p.Key == pair.Key);
                SendTrigger(stay ? "OnTriggerStay2D" : "OnTriggerEnter2D", pair.Value.Item1, pair.Value.Item2);
            }
        }

        // Sends the message to the scripts of each collider's object (and of its rigidbody's
        // object), with the other collider.
        static void SendTrigger(string message, Collider2D a, Collider2D b)
        {
            SendTo(message, a, b);
            SendTo(message, b, a);
        }

        static void SendTo(string message, Collider2D self, Collider2D other)
        {
            if (!self)
            {
                return;
            }
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                {
                    if (mb)
                    {
                        Messages.Send(mb, message, other);
                    }
                }
            }
        }
    }
}
