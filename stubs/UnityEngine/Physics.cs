// Stands in for Unity's physics: axis-aligned box colliders, the character controller, trigger messages and raycasts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool on = true;
        public bool isTrigger;
        public bool enabled { get { return on; } set { on = value; } }
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, size = Vector3.Scale(LocalSize, s);
                return new Bounds(transform.position + Vector3.Scale(LocalCenter, s), new Vector3(Math.Abs(size.x), Math.Abs(size.y), Math.Abs(size.z)));
            }
        }
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return new Vector3(1f, 1f, 1f); } }
        internal bool Live { get { return this && on && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
        public Vector3 center;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4,
        CollidedSides = 1,
        CollidedAbove = 2,
        CollidedBelow = 4
    }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, height, radius * 2f); } }

        /// <summary>Moves axis by axis (x, y, z), stopping at solid colliders; reports what was touched.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            List<Collider> solids = new List<Collider>();
            foreach (Collider c in Physics.LiveColliders())
                if (!c.isTrigger && !Physics.Ignored(this, c))
                    solids.Add(c);
            List<Collider> touched = new List<Collider>();
            Dictionary<Collider, Vector3> normals = new Dictionary<Collider, Vector3>();
            Vector3 start = transform.position;
            Bounds start0 = bounds;
            foreach (Collider s in solids)
                if (Physics.Overlap(start0, s.bounds))
                    touched.Add(s);
            if (touched.Count > 0)
            {
                // Out of the solids it is sunk in: the shortest push along an axis that clears them all.
                int axis = 0;
                float push = float.MaxValue;
                for (int i = 0; i < 6; i++)
                {
                    float p = Physics.Clearance(start0, solids, i / 2, i % 2 == 0 ? 1f : -1f);
                    if (Math.Abs(p) < Math.Abs(push)) { push = p; axis = i / 2; }
                }
                transform.position = Set(transform.position, axis, transform.position[axis] + push);
                flags |= axis != 1 ? CollisionFlags.Sides : push > 0f ? CollisionFlags.Below : CollisionFlags.Above;
                foreach (Collider s in touched)
                    normals[s] = Set(Vector3.zero, axis, Math.Sign(push));
            }
            for (int axis = 0; axis < 3; axis++)
            {
                float d = motion[axis];
                if (d == 0f)
                    continue;
                Bounds from = bounds;
                Vector3 min = from.min, max = from.max;
                if (d > 0f) max = Set(max, axis, max[axis] + d); else min = Set(min, axis, min[axis] + d);
                Bounds sweep = new Bounds((min + max) * 0.5f, max - min);
                foreach (Collider s in solids)
                {
                    Bounds b = s.bounds;
                    // A floor box whose top is level with the controller's feet (a seam between two
                    // joined floors) is walked over, as Unity's step offset does.
                    if (!Physics.Overlap(sweep, b) || Physics.Overlap(from, b) || (axis != 1 && b.max.y - from.min.y <= 0.05f))
                        continue;
                    d = d > 0f ? Math.Min(d, b.min[axis] - from.max[axis]) : Math.Max(d, b.max[axis] - from.min[axis]);
                    flags |= axis != 1 ? CollisionFlags.Sides : motion.y < 0f ? CollisionFlags.Below : CollisionFlags.Above;
                    normals[s] = Set(Vector3.zero, axis, -Math.Sign(motion[axis]));
                    if (!touched.Contains(s))
                        touched.Add(s);
                }
                transform.position = Set(transform.position, axis, transform.position[axis] + d);
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0f ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            foreach (Collider s in touched)
                if (this && s)
                    gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit(s, normals[s]), SendMessageOptions.DontRequireReceiver);
            if (this)
                Physics.Triggers(new HashSet<Collider>(gameObject.GetComponentsInChildren<Collider>()));
            return flags;
        }

        static Vector3 Set(Vector3 v, int axis, float value)
        {
            return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
        }
    }

    public class ControllerColliderHit
    {
        internal ControllerColliderHit(Collider c, Vector3 n) { collider = c; normal = n; }
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        /// <summary>The side of the collider touched: up when it was stood on.</summary>
        public Vector3 normal { get; private set; }
    }

    public class Collision
    {
        internal Collision(Collider c) { collider = c; }
        public Collider collider { get; private set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct Ray
    {
        internal Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            float m = direction.magnitude;
            this.direction = m > 0f ? direction / m : direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        const float Skin = 1e-4f;
        static readonly HashSet<int> ignoredLayers = new HashSet<int>();
        static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            ignoredPairs.Add((collider1, collider2));
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            int key = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
            if (ignore) ignoredLayers.Add(key); else ignoredLayers.Remove(key);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance);
        }

        /// <summary>Nearest solid box the ray enters within maxDistance (slab test); boxes holding the origin are not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                if (c.isTrigger)
                    continue;
                Bounds b = c.bounds;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    if (d == 0f)
                    {
                        if (o < b.min[i] || o > b.max[i]) near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near >= 0f && near <= best)
                {
                    best = near;
                    hitInfo.collider = c;
                    hitInfo.point = ray.origin + ray.direction * near;
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Sends trigger enter/exit for pairs that began or stopped overlapping; called by the frame loop.</summary>
        internal static void Simulate()
        {
            Triggers(null);
        }

        /// <summary>Clears ignore rules and touching pairs for a fresh engine.</summary>
        internal static void Reset()
        {
            ignoredLayers.Clear();
            ignoredPairs.Clear();
            touching.Clear();
        }

        /// <summary>Compares trigger pairs; when movers is given, only pairs with one of them.</summary>
        internal static void Triggers(ICollection<Collider> movers)
        {
            List<Collider> all = LiveColliders();
            Bounds[] boxes = new Bounds[all.Count];
            bool[] check = new bool[all.Count];
            for (int i = 0; i < all.Count; i++)
            {
                boxes[i] = all[i].bounds;
                check[i] = movers == null || movers.Contains(all[i]);
            }
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> events = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    if ((check[i] || check[j]) && (a.isTrigger || b.isTrigger) && boxes[i].Intersects(boxes[j]) && !Ignored(a, b))
                    {
                        var p = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
                        now.Add(p);
                        if (!touching.Contains(p))
                            events.Add(p);
                    }
                }
            int enters = events.Count;
            foreach (var p in new List<(Collider, Collider)>(touching))
                if (!now.Contains(p) && (movers == null || movers.Contains(p.Item1) || movers.Contains(p.Item2)))
                {
                    touching.Remove(p);
                    if (p.Item1.Live && p.Item2.Live)
                        events.Add(p);
                }
            touching.UnionWith(now);
            for (int i = 0; i < events.Count; i++)
            {
                string message = i < enters ? "OnTriggerEnter" : "OnTriggerExit";
                Collider a = events[i].Item1, b = events[i].Item2;
                if (a && b) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
                if (a && b) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject root in Host.Roots)
                if (root && root.activeInHierarchy)
                    foreach (Collider c in root.GetComponentsInChildren<Collider>())
                        if (c.Live)
                            list.Add(c);
            return list;
        }

        /// <summary>True for a pair that must not touch: same hierarchy line, ignored layers or an ignored pair.</summary>
        internal static bool Ignored(Collider a, Collider b)
        {
            if (a == b || Related(a.transform, b.transform) || Related(b.transform, a.transform))
                return true;
            int la = a.gameObject.layer, lb = b.gameObject.layer;
            if (ignoredLayers.Contains(Math.Min(la, lb) * 32 + Math.Max(la, lb)))
                return true;
            return ignoredPairs.Contains((a, b)) || ignoredPairs.Contains((b, a));
        }

        /// <summary>The signed shift along axis (in direction sign) that takes box out of every solid it would meet.</summary>
        internal static float Clearance(Bounds box, List<Collider> solids, int axis, float sign)
        {
            float shift = 0f;
            for (int round = 0; round <= solids.Count; round++)
            {
                Vector3 offset = new Vector3(axis == 0 ? shift : 0f, axis == 1 ? shift : 0f, axis == 2 ? shift : 0f);
                Bounds moved = new Bounds(box.center + offset, box.size);
                float need = shift;
                foreach (Collider s in solids)
                {
                    Bounds b = s.bounds;
                    if (Overlap(moved, b))
                        need = sign > 0f ? Math.Max(need, b.max[axis] - box.min[axis]) : Math.Min(need, b.min[axis] - box.max[axis]);
                }
                if (need == shift) return shift;
                shift = need;
            }
            return float.MaxValue;
        }

        /// <summary>Boxes that share more than a touching face.</summary>
        internal static bool Overlap(Bounds a, Bounds b)
        {
            for (int i = 0; i < 3; i++)
                if (a.min[i] >= b.max[i] - Skin || a.max[i] <= b.min[i] + Skin)
                    return false;
            return true;
        }

        static bool Related(Transform child, Transform parent)
        {
            for (Transform t = child; t != null; t = t.parent)
                if (t == parent)
                    return true;
            return false;
        }
    }
}
