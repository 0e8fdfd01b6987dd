// Stand-in for UnityEngine.Physics (ray casts against the world boxes of BoxColliders), Ray, RaycastHit, Collider, BoxCollider.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>
        /// A mask of -1 also hits the Ignore Raycast layer, which Unity's default mask leaves out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) { return Raycast(ray, out hit, maxDistance, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            var all = Cast(ray, maxDistance, layerMask);
            hit = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }
        /// <summary>
        /// Unity gives RaycastAll hits in no set order; this sort is the stub's own.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray) { return Cast(ray, Mathf.Infinity, -1); }

        // Hits nearest first; boxes ignore rotation (position and lossyScale only).
        static RaycastHit[] Cast(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Engine.ActiveComponents())
            {
                if (!(c is BoxCollider box) || !box.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var s = c.transform.lossyScale;
                var center = c.transform.position + Vector3.Scale(box.center, s);
                var half = Vector3.Scale(box.size, s) * 0.5f;
                float t = Slab(ray, center, half, maxDistance);
                if (t >= 0) hits.Add(new RaycastHit { collider = box, distance = t, point = ray.origin + ray.direction * t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static float Slab(Ray ray, Vector3 c, Vector3 half, float maxDistance)
        {
            float lo = 0, hi = maxDistance;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { c.x - Math.Abs(half.x), c.y - Math.Abs(half.y), c.z - Math.Abs(half.z) };
            float[] max = { c.x + Math.Abs(half.x), c.y + Math.Abs(half.y), c.z + Math.Abs(half.z) };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return -1;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                lo = Math.Max(lo, Math.Min(t1, t2));
                hi = Math.Min(hi, Math.Max(t1, t2));
                if (lo > hi) return -1;
            }
            // A box that contains the ray's origin is hit at distance 0, where Unity ignores
            // colliders the ray starts inside.
            return lo;
        }
    }
}
