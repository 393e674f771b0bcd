// Stand-in for the engine's 2D physics queries: no simulation, only a ray against the enabled
// BoxCollider2D boxes of the scene, returning the nearest hit.
using System;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            var best = new RaycastHit2D();
            float nearest = float.PositiveInfinity;
            Vector2 dir = direction.normalized;
            foreach (BoxCollider2D box in Object.FindObjectsOfType<BoxCollider2D>())
            {
                if (!box.enabled) continue;
                Bounds b = box.bounds;
                if (!Enter(origin.x, dir.x, b.min.x, b.max.x, origin.y, dir.y, b.min.y, b.max.y, out float t)) continue;
                if (t > distance || t >= nearest) continue;
                nearest = t;
                best = new RaycastHit2D { collider = box, distance = t, point = origin + dir * t };
            }
            return best;
        }

        /// <summary>The slab test: where the ray enters the box, 0 if it starts inside.</summary>
        static bool Enter(float ox, float dx, float minX, float maxX, float oy, float dy, float minY, float maxY, out float t)
        {
            float near = 0f, far = float.PositiveInfinity;
            t = 0f;
            if (!Slab(ox, dx, minX, maxX, ref near, ref far) || !Slab(oy, dy, minY, maxY, ref near, ref far)) return false;
            t = near;
            return true;
        }

        static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            near = Math.Max(near, Math.Min(a, b));
            far = Math.Min(far, Math.Max(a, b));
            return near <= far;
        }
    }
}
