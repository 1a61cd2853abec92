// Stand-in of the engine's physics queries, written from the callers and the engine's documented behaviour.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        // Entry distance of the ray (origin, unit dir) into this collider grown by radius; -1 on a miss, 0 when the
        // origin starts inside.
        internal virtual float Cast(Vector3 origin, Vector3 dir, float radius, out Vector3 normal)
        {
            normal = Vector3.zero;
            // A collider type that does not override Cast is never hit by any query in this stub,
            // while Unity hits every shape of collider.
            return -1;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override float Cast(Vector3 origin, Vector3 dir, float radius, out Vector3 normal)
        {
            normal = Vector3.zero;
            Matrix4x4 l2w = transform.localToWorldMatrix, w2l = l2w.inverse;
            Vector3 o = w2l.MultiplyPoint3x4(origin), d = w2l.MultiplyVector(dir);
            float tMin = 0, tMax = float.MaxValue;
            int axis = -1;
            float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float scale = new Vector3(l2w[0, i], l2w[1, i], l2w[2, i]).magnitude;
                // The box grows by the radius along each axis, so a sphere sweep near an edge or
                // corner hits sooner than Unity's rounded sweep would.
                float half = Mathf.Abs(size[i]) * 0.5f + (scale > 0 ? radius / scale : 0);
                float lo = center[i] - half, hi = center[i] + half;
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo || o[i] > hi) return -1;
                    continue;
                }
                float t1 = (lo - o[i]) / d[i], t2 = (hi - o[i]) / d[i], s = -1;
                if (t1 > t2)
                {
                    float t = t1; t1 = t2; t2 = t; s = 1;
                }
                if (t1 > tMin)
                {
                    tMin = t1; axis = i; sign = s;
                }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return -1;
            }
            if (axis < 0)
            {
                normal = -dir;
                return 0;
            }
            // A face normal goes to world space through the transpose of the world-to-local matrix.
            normal = (new Vector3(w2l[axis, 0], w2l[axis, 1], w2l[axis, 2]) * sign).normalized;
            return tMin;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(origin, direction, 0, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(ray.origin, ray.direction, 0, out hitInfo, maxDistance, layerMask);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return First(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, direction, radius, maxDistance, layerMask, true).ToArray();
        }

        static bool First(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            // A ray or a single sweep does not report colliders it starts inside of.
            List<RaycastHit> hits = Cast(origin, direction, radius, maxDistance, layerMask, false);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, bool withStartOverlaps)
        {
            var hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f) return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 normal;
                float t = c.Cast(origin, dir, radius, out normal);
                if (t < 0 || t > maxDistance || (t == 0 && !withStartOverlaps)) continue;
                hits.Add(new RaycastHit { point = t == 0 ? Vector3.zero : origin + dir * t, normal = normal, distance = t, collider = c });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }
    }
}
