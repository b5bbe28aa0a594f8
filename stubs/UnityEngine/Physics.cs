// Stand-in for Unity's physics queries: axis-aligned boxes (rotation ignored), not Unity itself.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour { }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal Vector3 Min => transform.position + center - size / 2;
        internal Vector3 Max => transform.position + center + size / 2;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        // Disabled colliders and inactive objects don't count.
        static IEnumerable<BoxCollider> Boxes() =>
            Engine.SceneObjects.SelectMany(o => o.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();

        /// <summary>
        /// This overload passes ~0, so objects on layer 2 are hit too; Unity's overload without a
        /// mask uses DefaultRaycastLayers, which leaves out Ignore Raycast.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) =>
            Raycast(new Ray(origin, direction), out hit, maxDistance, ~0);

        // The nearest box within the distance; a box that holds the origin is passed over.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask)
        {
            hit = new RaycastHit { distance = float.PositiveInfinity };
            foreach (BoxCollider box in Boxes().Where(b => (layerMask & (1 << b.gameObject.layer)) != 0))
            {
                Vector3 min = box.Min, max = box.Max;
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = ray.origin[i], d = ray.direction[i];
                    inside &= o >= min[i] && o <= max[i];
                    if (MathF.Abs(d) < 1e-8f)
                    {
                        if (o < min[i] || o > max[i]) { near = far + 1; }
                        continue;
                    }
                    float t1 = (min[i] - o) / d, t2 = (max[i] - o) / d;
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (inside || near > far || near >= hit.distance) { continue; }
                hit = new RaycastHit { collider = box, distance = near };
            }
            return hit.collider != null;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
        {
            Vector3 min = center - halfExtents, max = center + halfExtents;
            return Boxes().Where(b => Enumerable.Range(0, 3).All(i => b.Min[i] <= max[i] && b.Max[i] >= min[i])).ToArray<Collider>();
        }

        public static Collider[] OverlapSphere(Vector3 center, float radius) =>
            Boxes().Where(b => (Vector3.Max(b.Min, Vector3.Min(center, b.Max)) - center).magnitude <= radius).ToArray<Collider>();
    }
}
