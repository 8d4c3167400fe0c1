// Stand-in for Unity's physics: Collider, BoxCollider, SphereCollider, CapsuleCollider,
// Rigidbody, RaycastHit and Physics.Raycast/RaycastAll. There is no simulation (no forces, no
// contacts, no trigger messages); ray casts are real geometry against the enabled colliders of
// active objects (boxes and spheres exactly, capsules by their bounding box), with layer masks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        bool mEnabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; }
        }

        /// <summary>Distance along the ray to the first surface hit, or -1.</summary>
        internal abstract float Intersect(Ray ray);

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
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override float Intersect(Ray ray)
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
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

        internal override float Intersect(Ray ray)
        {
            Vector3 size = new Vector3(radius * 2f, radius * 2f, radius * 2f);
            size[direction] = Math.Max(height, radius * 2f);
            return IntersectLocalBox(ray, center, size);
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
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
            RaycastHit hit;
            return Raycast(origin, direction, out hit, maxDistance, layerMask);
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
