// Stand-in for Unity's physics: Collider, BoxCollider, SphereCollider, CapsuleCollider,
// Rigidbody, RaycastHit and Physics.Raycast/RaycastAll. There is no simulation of forces or
// contacts; ray casts are real geometry against the enabled colliders of active objects (boxes and
// spheres exactly, capsules by their bounding box), with layer masks. Trigger messages are sent as
// Unity sends them after each fixed step (EngineHost calls SendTriggerMessages): a pair of enabled
// colliders of active objects, at least one a trigger and at least one with a rigidbody (on its
// object or a parent), that starts to overlap gets OnTriggerEnter on both sides, and one that stops
// overlapping gets OnTriggerExit (a disabled or destroyed collider leaves its pairs without one).
// Pairs are tested again when a body moves or a collider is made or enabled.
// Overlap is exact for a sphere against a sphere or a box; box and capsule pairs are tested by
// their world-space bounding boxes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        /// <summary>Every collider made (destroyed ones are dropped at the next fixed step).</summary>
        internal static readonly List<Collider> sAll = new List<Collider>();

        bool mEnabled = true;
        public bool isTrigger;

        /// <summary>Goes up when a collider is made or enabled: the trigger pairs are then tested again.</summary>
        internal static int sVersion;

        protected Collider()
        {
            sAll.Add(this);
            sVersion++;
        }

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (value && !mEnabled) sVersion++;
                mEnabled = value;
            }
        }

        /// <summary>Distance along the ray to the first surface hit, or -1.</summary>
        internal abstract float Intersect(Ray ray);

        /// <summary>Whether the collider meets the world-space sphere.</summary>
        internal abstract bool OverlapSphere(Vector3 center, float radius);

        /// <summary>The collider's world-space bounding box.</summary>
        internal abstract Bounds WorldBounds();

        /// <summary>The rigidbody on this object or on its nearest parent that has one (Unity's attachedRigidbody).</summary>
        internal Rigidbody AttachedRigidbody()
        {
            for (Transform t = transform; (object)t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.mComponents)
                {
                    Rigidbody body = c as Rigidbody;
                    if ((object)body != null && !body.mDestroyed) return body;
                }
            }
            return null;
        }

        /// <summary>Whether the world-space sphere meets the box (center, size) in this object's local space.</summary>
        internal bool LocalBoxOverlapsSphere(Vector3 center, Vector3 size, Vector3 sphereCenter, float radius)
        {
            Transform t = transform;
            Vector3 local = t.InverseTransformPoint(sphereCenter);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            Vector3 nearest = Vector3.Min(Vector3.Max(local, min), max);
            return Vector3.Distance(t.TransformPoint(nearest), sphereCenter) <= radius;
        }

        /// <summary>World-space bounding box of the box (center, size) in this object's local space.</summary>
        internal Bounds LocalBoxBounds(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Bounds bounds = new Bounds(t.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                bounds.Encapsulate(t.TransformPoint(center + Vector3.Scale(corner, size)));
            }
            return bounds;
        }

        /// <summary>Slab test of a ray against a box in this object's local space.</summary>
        internal float IntersectLocalBox(Ray ray, Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin);
            Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1E-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return -1f;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (t1 > t2)
                {
                    float s = t1;
                    t1 = t2;
                    t2 = s;
                }
                if (t1 > tNear) tNear = t1;
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar || tFar < 0f) return -1f;
            }
            if (tNear < 0f) return 0f;
            // d is the local image of one world unit along the ray, so tNear is in world units.
            return tNear;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override float Intersect(Ray ray) { return IntersectLocalBox(ray, center, size); }

        internal override bool OverlapSphere(Vector3 sphereCenter, float sphereRadius) { return LocalBoxOverlapsSphere(center, size, sphereCenter, sphereRadius); }

        internal override Bounds WorldBounds() { return LocalBoxBounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        /// <summary>World-space radius: the largest axis of the object's scale applies.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            }
        }

        internal override bool OverlapSphere(Vector3 sphereCenter, float sphereRadius)
        {
            return Vector3.Distance(transform.TransformPoint(center), sphereCenter) <= WorldRadius + sphereRadius;
        }

        internal override Bounds WorldBounds() { return new Bounds(transform.TransformPoint(center), Vector3.one * (WorldRadius * 2f)); }

        internal override float Intersect(Ray ray)
        {
            float r = WorldRadius;
            Vector3 c = transform.TransformPoint(center);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float q = oc.sqrMagnitude - r * r;
            float disc = b * b - q;
            if (disc < 0f) return -1f;
            float dist = -b - (float)Math.Sqrt(disc);
            if (dist < 0f) dist = q <= 0f ? 0f : -1f;
            return dist;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>Axis of the capsule: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;

        internal override float Intersect(Ray ray) { return IntersectLocalBox(ray, center, BoxSize()); }

        internal override bool OverlapSphere(Vector3 sphereCenter, float sphereRadius) { return LocalBoxOverlapsSphere(center, BoxSize(), sphereCenter, sphereRadius); }

        internal override Bounds WorldBounds() { return LocalBoxBounds(center, BoxSize()); }

        /// <summary>Size of the capsule's bounding box in local space.</summary>
        Vector3 BoxSize()
        {
            Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            size[direction] = Math.Max(height, radius * 2f);
            return size;
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>Every rigidbody made, so that a step without one sends no trigger message at once.</summary>
        internal static readonly List<Rigidbody> sAll = new List<Rigidbody>();

        public bool useGravity = true;

        public Rigidbody()
        {
            sAll.Add(this);
        }
    }

    public struct RaycastHit
    {
        internal Collider mCollider;
        internal Vector3 mPoint;
        internal float mDistance;

        public Collider collider { get { return mCollider; } }
        public Transform transform { get { return (object)mCollider == null ? null : mCollider.transform; } }
        public Vector3 point { get { return mPoint; } }
    }

    public static class Physics
    {
        /// <summary>Every layer but "Ignore Raycast".</summary>
        const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(new Ray(origin, direction), maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return Cast(ray, float.PositiveInfinity, DefaultRaycastLayers).ToArray(); }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layermask)
        {
            return Cast(new Ray(origin, direction), maxDistance, layermask).ToArray();
        }

        /// <summary>The trigger pairs that overlapped at the last fixed step.</summary>
        static List<KeyValuePair<Collider, Collider>> sTouching = new List<KeyValuePair<Collider, Collider>>();

        /// <summary>The collider version, bodies and their poses (position, rotation, scale) when the pairs were last tested.</summary>
        static int sTestedVersion = -1;
        static List<Collider> sTestedBodies = new List<Collider>();
        static List<Vector3> sTestedPoses = new List<Vector3>();

        /// <summary>
        /// Sends the trigger messages of one fixed step (called by EngineHost after FixedUpdate):
        /// OnTriggerEnter for pairs that begin to overlap, OnTriggerExit for pairs that stopped.
        /// </summary>
        internal static void SendTriggerMessages()
        {
            Rigidbody.sAll.RemoveAll(body => body.mDestroyed);
            Collider.sAll.RemoveAll(col => col.mDestroyed);
            if (sTouching.Count == 0 && !Rigidbody.sAll.Exists(body => body.gameObject.activeInHierarchy)) return;
            // The colliders of each active rigidbody: those on its object and its children that
            // have no rigidbody of their own.
            List<Collider> bodies = new List<Collider>();
            Dictionary<Collider, Rigidbody> bodyOf = new Dictionary<Collider, Rigidbody>();
            List<Vector3> poses = new List<Vector3>();
            foreach (Rigidbody rigidbody in Rigidbody.sAll)
            {
                if (!rigidbody.gameObject.activeInHierarchy) continue;
                foreach (Collider col in rigidbody.GetComponentsInChildren<Collider>())
                {
                    if (col.enabled && ReferenceEquals(col.AttachedRigidbody(), rigidbody) && !bodyOf.ContainsKey(col))
                    {
                        bodies.Add(col);
                        bodyOf[col] = rigidbody;
                        poses.Add(col.transform.position);
                        poses.Add(col.transform.rotation.eulerAngles);
                        poses.Add(col.transform.lossyScale);
                    }
                }
            }
            // While no body moves and no collider is made or enabled, the pairs stay as they are
            // (an object made active around a resting body is met once the body moves).
            if (Collider.sVersion == sTestedVersion && Same(bodies, sTestedBodies) && Same(poses, sTestedPoses)) return;
            sTestedVersion = Collider.sVersion;
            sTestedBodies = bodies;
            sTestedPoses = poses;
            List<Collider> colliders = Collider.sAll.FindAll(col => col.enabled && col.gameObject.activeInHierarchy);

            List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
            List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < bodies.Count; i++)
            {
                Collider body = bodies[i];
                foreach (Collider other in colliders)
                {
                    if (ReferenceEquals(other, body) || (!body.isTrigger && !other.isTrigger)) continue;
                    // A pair of two bodies is taken once; colliders of one rigidbody never meet.
                    Rigidbody otherBody;
                    if (bodyOf.TryGetValue(other, out otherBody) && (ReferenceEquals(otherBody, bodyOf[body]) || bodies.IndexOf(other) < i)) continue;
                    if (!Overlap(body, other)) continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(body, other);
                    touching.Add(pair);
                    if (IndexOf(sTouching, pair) < 0) entered.Add(pair);
                }
            }
            List<KeyValuePair<Collider, Collider>> exited = new List<KeyValuePair<Collider, Collider>>();
            foreach (KeyValuePair<Collider, Collider> pair in sTouching)
            {
                if (IndexOf(touching, pair) < 0 && colliders.Contains(pair.Key) && colliders.Contains(pair.Value)) exited.Add(pair);
            }
            sTouching = touching;
            foreach (KeyValuePair<Collider, Collider> pair in entered) Send(pair, "OnTriggerEnter");
            foreach (KeyValuePair<Collider, Collider> pair in exited) Send(pair, "OnTriggerExit");
        }

        static bool Same<T>(List<T> a, List<T> b)
        {
            if (a.Count != b.Count) return false;
            for (int i = 0; i < a.Count; i++)
            {
                if (!a[i].Equals(b[i])) return false;
            }
            return true;
        }

        static int IndexOf(List<KeyValuePair<Collider, Collider>> pairs, KeyValuePair<Collider, Collider> pair)
        {
            for (int i = 0; i < pairs.Count; i++)
            {
                if (ReferenceEquals(pairs[i].Key, pair.Key) && ReferenceEquals(pairs[i].Value, pair.Value)) return i;
            }
            return -1;
        }

        static bool Overlap(Collider a, Collider b)
        {
            SphereCollider sphere = a as SphereCollider;
            Collider other = b;
            if ((object)sphere == null)
            {
                sphere = b as SphereCollider;
                other = a;
            }
            if ((object)sphere != null) return other.OverlapSphere(sphere.transform.TransformPoint(sphere.center), sphere.WorldRadius);
            Bounds x = a.WorldBounds(), y = b.WorldBounds();
            Vector3 xMin = x.min, xMax = x.max, yMin = y.min, yMax = y.max;
            return xMin.x <= yMax.x && yMin.x <= xMax.x && xMin.y <= yMax.y && yMin.y <= xMax.y && xMin.z <= yMax.z && yMin.z <= xMax.z;
        }

        /// <summary>The message to both sides, each told the other's collider: the collider's object
        /// and, when the rigidbody is on a parent, the rigidbody's object.</summary>
        static void Send(KeyValuePair<Collider, Collider> pair, string message)
        {
            SendTo(pair.Key, pair.Value, message);
            SendTo(pair.Value, pair.Key, message);
        }

        static void SendTo(Collider self, Collider other, string message)
        {
            if (self.mDestroyed || other.mDestroyed) return;
            GameObject go = self.gameObject;
            EngineHost.SendMessage(go, message, other);
            Rigidbody body = self.AttachedRigidbody();
            if ((object)body != null && !ReferenceEquals(body.gameObject, go)) EngineHost.SendMessage(body.gameObject, message, other);
        }

        /// <summary>All hits within maxDistance, nearest first.</summary>
        static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 1E-12f) return hits;
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy) continue;
                foreach (Component c in go.mComponents)
                {
                    Collider col = c as Collider;
                    if ((object)col == null || !col.enabled || col.mDestroyed) continue;
                    float d = col.Intersect(ray);
                    if (d < 0f || d > maxDistance) continue;
                    RaycastHit hit = new RaycastHit();
                    hit.mCollider = col;
                    hit.mDistance = d;
                    hit.mPoint = ray.GetPoint(d);
                    hits.Add(hit);
                }
            }
            hits.Sort((a, b) => a.mDistance.CompareTo(b.mDistance));
            return hits;
        }
    }
}
