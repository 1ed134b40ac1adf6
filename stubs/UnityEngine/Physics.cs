// Engine stand-in: colliders and ray casts, a BoxCollider as its turned box, a MeshCollider by its triangles.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public abstract class Collider : Behaviour
    {
        internal abstract Bounds localBounds { get; }

        /// <summary>World space; empty while the collider is off.</summary>
        public Bounds bounds
        {
            get
            {
                if (!enabled || !go.activeInHierarchy) return default;
                Bounds b = localBounds;
                Affine m = transform.localToWorld;
                var corners = new List<Vector3>();
                for (int i = 0; i < 8; i++)
                    corners.Add(m.MultiplyPoint(b.center + Vector3.Scale(b.size * 0.5f, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1))));
                return Bounds.FromPoints(corners);
            }
        }

        /// <summary>The ray's parameter where it first meets this collider in its own space, or -1.</summary>
        internal virtual float Hit(Vector3 origin, Vector3 direction, Bounds local)
        {
            var (near, far) = Slab(local, origin, direction);
            return near <= far && near >= 0 ? near : -1;
        }

        /// <summary>Where the ray's line enters and leaves the box.</summary>
        internal static (float, float) Slab(Bounds b, Vector3 o, Vector3 d)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            Vector3 lo = b.min, hi = b.max;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return (1, -1);
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            return (near, far);
        }
    }

    /// <summary>Fits itself to the MeshFilter's mesh when added.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void OnAdded()
        {
            Mesh mesh = GetComponent<MeshFilter>()?.sharedMesh;
            if (mesh == null) return;
            center = mesh.bounds.center;
            size = mesh.bounds.size;
        }

        internal override Bounds localBounds => new Bounds(center, size);
    }

    /// <summary>Takes the MeshFilter's mesh when added.</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override void OnAdded() => sharedMesh = GetComponent<MeshFilter>()?.sharedMesh;

        internal override Bounds localBounds => sharedMesh == null ? default : sharedMesh.bounds;

        internal override float Hit(Vector3 o, Vector3 d, Bounds local)
        {
            if (sharedMesh == null) return -1;
            var (near, far) = Slab(local, o, d);
            if (near > far + 1e-4f || far < 0) return -1;
            float best = -1;
            Vector3[] v = sharedMesh.vertices;
            int[] t = sharedMesh.triangles;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = v[t[i]], e1 = v[t[i + 1]] - a, e2 = v[t[i + 2]] - a;
                Vector3 p = Vector3.Cross(d, e2);
                float det = Vector3.Dot(e1, p);
                // Both faces of every triangle count here, since the absolute value of det is
                // tested. Unity's mesh collider raycasts skip back faces unless
                // Physics.queriesHitBackfaces is set.
                if (System.Math.Abs(det) < 1e-12f) continue;
                Vector3 s = o - a;
                float u = Vector3.Dot(s, p) / det;
                if (u < 0 || u > 1) continue;
                Vector3 q = Vector3.Cross(s, e1);
                float w = Vector3.Dot(d, q) / det;
                if (w < 0 || u + w > 1) continue;
                float dist = Vector3.Dot(e2, q) / det;
                if (dist > 0 && (best < 0 || dist < best)) best = dist;
            }
            return best;
        }
    }

    public static class Physics
    {
        internal struct Prepared
        {
            public Collider collider;
            public Affine toLocal;
            public Bounds local;
        }

        /// <summary>Every enabled collider on an active object, with its world-to-local map.</summary>
        internal static List<Prepared> Prepare()
        {
            var list = new List<Prepared>();
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is Collider col && col.enabled && !col.destroyed)
                            list.Add(new Prepared { collider = col, toLocal = go.transform.localToWorld.Inverse(), local = col.localBounds });
            return list;
        }

        internal static List<RaycastHit> All(List<Prepared> colliders, Ray ray)
        {
            var hits = new List<RaycastHit>();
            foreach (Prepared p in colliders)
            {
                float t = p.collider.Hit(p.toLocal.MultiplyPoint(ray.origin), p.toLocal.MultiplyVector(ray.direction), p.local);
                if (t >= 0 && !float.IsNaN(t)) hits.Add(new RaycastHit { collider = p.collider, distance = t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>The nearest enabled collider on an active object along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            // Every collider is tested, with no layer mask and no length limit. Unity's
            // two-argument overload uses the default raycast layers, which leave out the Ignore
            // Raycast layer.
            List<RaycastHit> hits = All(Prepare(), ray);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }
    }
}
