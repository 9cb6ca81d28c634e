// Stand-in for the Unity engine (not Unity itself): colliders as oriented boxes and spheres,
// raycasts, and the trigger step that sends OnTriggerEnter.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        // The world shape: an oriented box (centre, axes, half sizes) or a sphere (radius > 0).
        internal abstract void Shape(out Vector3 center, out Vector3[] axes, out Vector3 half, out float radius);

        internal void Box(Vector3 localCenter, Vector3 localSize, out Vector3 center, out Vector3[] axes, out Vector3 half)
        {
            center = transform.TransformPoint(localCenter);
            Quaternion r = transform.rotation;
            axes = new Vector3[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
            Vector3 s = transform.lossyScale;
            half = new Vector3(Math.Abs(localSize.x * s.x), Math.Abs(localSize.y * s.y), Math.Abs(localSize.z * s.z)) * 0.5f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override void Shape(out Vector3 c, out Vector3[] axes, out Vector3 half, out float radius)
        {
            Box(center, size, out c, out axes, out half);
            radius = 0;
        }

        internal override void CopyTo(GameObject target)
        {
            BoxCollider copy = target.AddComponent<BoxCollider>();
            copy.center = center; copy.size = size; copy.isTrigger = isTrigger;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override void Shape(out Vector3 c, out Vector3[] axes, out Vector3 half, out float r)
        {
            c = transform.TransformPoint(center);
            axes = null;
            half = Vector3.zero;
            Vector3 s = transform.lossyScale;
            r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal override void CopyTo(GameObject target)
        {
            SphereCollider copy = target.AddComponent<SphereCollider>();
            copy.center = center; copy.radius = radius; copy.isTrigger = isTrigger;
        }
    }

    // The oriented box of the mesh's bounds.
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;

        internal override void Shape(out Vector3 c, out Vector3[] axes, out Vector3 half, out float radius)
        {
            // Unity tests a mesh collider against the mesh's triangles, so here rays and triggers
            // also meet the empty parts of the bounds.
            Bounds b = sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            Box(b.center, b.size, out c, out axes, out half);
            radius = 0;
        }

        internal override void CopyTo(GameObject target)
        {
            MeshCollider copy = target.AddComponent<MeshCollider>();
            copy.sharedMesh = sharedMesh; copy.isTrigger = isTrigger;
        }
    }

    public static class Physics
    {
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (ignore) { ignoredLayers.Add((layer1, layer2)); ignoredLayers.Add((layer2, layer1)); }
            else { ignoredLayers.Remove((layer1, layer2)); ignoredLayers.Remove((layer2, layer1)); }
        }

        internal static void Reset() { ignoredLayers.Clear(); touching.Clear(); }

        static List<Collider> LiveColliders()
        {
            List<Collider> result = new List<Collider>();
            foreach (GameObject go in Engine.objects)
                if (go.Live)
                    foreach (Component c in go.components)
                        if (c is Collider && !c.destroyed) result.Add((Collider)c);
            return result;
        }

        // A collider switched off (or destroyed) enters anew when it comes back.
        internal static void Forget(GameObject go)
        {
            touching.RemoveWhere(pair => pair.Item1.gameObject == go || pair.Item2.gameObject == go);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            // Colliders on every layer are tested; Unity's default raycast mask leaves out the
            // Ignore Raycast layer.
            foreach (Collider c in LiveColliders())
            {
                float distance;
                if (Intersect(ray, c, out distance) && distance < best)
                {
                    best = distance;
                    hitInfo.collider = c;
                    hitInfo.distance = distance;
                    hitInfo.point = ray.GetPoint(distance);
                }
            }
            return hitInfo.collider != null;
        }

        static bool Intersect(Ray ray, Collider c, out float distance)
        {
            Vector3 center, half;
            Vector3[] axes;
            float radius;
            c.Shape(out center, out axes, out half, out radius);
            distance = 0;
            if (axes == null)
            {
                Vector3 m = ray.origin - center;
                float b = Vector3.Dot(m, ray.direction), cc = Vector3.Dot(m, m) - radius * radius;
                if (cc > 0 && b > 0) return false;
                float disc = b * b - cc;
                if (disc < 0) return false;
                // A ray starting inside the sphere hits at distance 0 here, while Unity's raycast
                // does not detect a collider that its origin is inside.
                distance = Math.Max(0, -b - (float)Math.Sqrt(disc));
                return true;
            }
            float tMin = 0, tMax = float.MaxValue;
            Vector3 p = center - ray.origin;
            float[] h = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++)
            {
                float e = Vector3.Dot(axes[i], p), f = Vector3.Dot(axes[i], ray.direction);
                if (Math.Abs(f) > 1e-9f)
                {
                    float t1 = (e + h[i]) / f, t2 = (e - h[i]) / f;
                    if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                    tMin = Math.Max(tMin, t1);
                    tMax = Math.Min(tMax, t2);
                    if (tMin > tMax) return false;
                }
                else if (Math.Abs(e) > h[i]) return false;
            }
            // As with spheres, an origin inside the box gives a hit at distance 0 here, which
            // Unity's raycast would not report.
            distance = tMin;
            return true;
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 ca, ha, cb, hb;
            Vector3[] xa, xb;
            float ra, rb;
            a.Shape(out ca, out xa, out ha, out ra);
            b.Shape(out cb, out xb, out hb, out rb);
            if (xa == null && xb == null) return (ca - cb).magnitude < ra + rb;
            if (xa == null) return BoxSphere(cb, xb, hb, ca, ra);
            if (xb == null) return BoxSphere(ca, xa, ha, cb, rb);
            // Separating axes: the six face normals and their nine cross products.
            List<Vector3> tests = new List<Vector3>(xa);
            tests.AddRange(xb);
            foreach (Vector3 u in xa)
                foreach (Vector3 v in xb)
                {
                    Vector3 n = Vector3.Cross(u, v);
                    if (n.sqrMagnitude > 1e-8f) tests.Add(n.normalized);
                }
            Vector3 d = cb - ca;
            foreach (Vector3 axis in tests)
            {
                float reach = Project(xa, ha, axis) + Project(xb, hb, axis);
                if (Math.Abs(Vector3.Dot(d, axis)) >= reach) return false;
            }
            return true;
        }

        static float Project(Vector3[] axes, Vector3 half, Vector3 axis)
        {
            return half.x * Math.Abs(Vector3.Dot(axes[0], axis)) + half.y * Math.Abs(Vector3.Dot(axes[1], axis)) + half.z * Math.Abs(Vector3.Dot(axes[2], axis));
        }

        static bool BoxSphere(Vector3 center, Vector3[] axes, Vector3 half, Vector3 sphere, float radius)
        {
            Vector3 d = sphere - center, closest = center;
            float[] h = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++) closest += axes[i] * Mathf.Clamp(Vector3.Dot(d, axes[i]), -h[i], h[i]);
            return (closest - sphere).magnitude < radius;
        }

        // Each pair of live colliders, at least one a trigger and on layers not ignored, that
        // overlaps now but did not in the last frame sends OnTriggerEnter to both objects.
        internal static void TriggerStep()
        {
            List<Collider> all = LiveColliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // No Rigidbody is needed here; in Unity, trigger messages are sent only when
                    // at least one of the two objects has one.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || !Overlap(a, b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            touching = now;
            // Only entering is reported; Unity also sends OnTriggerStay while the pair keeps
            // overlapping and OnTriggerExit when it parts.
            foreach ((Collider a, Collider b) in entered)
            {
                Enter(a.gameObject, b);
                Enter(b.gameObject, a);
            }
        }

        static void Enter(GameObject go, Collider other)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                // Disabled behaviours are skipped here, whereas Unity sends trigger messages to
                // disabled MonoBehaviours as well.
                if (mb != null && mb.Running) Engine.Send(mb, "OnTriggerEnter", other);
            }
        }
    }
}
