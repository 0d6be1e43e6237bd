// Stand-in for the Unity engine, not Unity itself: box colliders around their transforms, rays,
// trigger entry and bodies that move by their velocity. No collisions are resolved.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An axis-aligned box of size around the transform's position plus center.</summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        private Vector3 Min => transform.position + center - size / 2;
        private Vector3 Max => transform.position + center + size / 2;

        internal bool Contains(Vector3 p)
        {
            Vector3 min = Min, max = Max;
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 min = Min, max = Max, otherMin = other.Min, otherMax = other.Max;
            for (int i = 0; i < 3; i++)
                if (min[i] > otherMax[i] || otherMin[i] > max[i])
                    return false;
            return true;
        }

        /// <summary>The distance along the unit direction at which the ray enters the box, or null.</summary>
        internal float? Entry(Vector3 origin, Vector3 direction)
        {
            Vector3 min = Min, max = Max;
            float near = 0, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(direction[i]) < 1e-8f)
                {
                    if (origin[i] < min[i] || origin[i] > max[i])
                        return null;
                    continue;
                }
                float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
                near = MathF.Max(near, MathF.Min(t1, t2));
                far = MathF.Min(far, MathF.Max(t1, t2));
                if (near > far)
                    return null;
            }
            return near;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        private static List<Collider> Colliders() { return Engine.Live().OfType<Collider>().Where(c => c.enabled).ToList(); }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            return Raycast(origin, direction, out _, maxDistance);
        }

        /// <summary>The nearest enabled collider on the ray; one that holds the ray's start is not hit.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float nearest = maxDistance;
            foreach (Collider c in Colliders().Where(c => !c.Contains(origin)))
            {
                float? distance = c.Entry(origin, dir);
                if (distance <= nearest)
                {
                    nearest = distance.Value;
                    hitInfo = new RaycastHit { point = origin + dir * nearest, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>Sends OnTriggerEnter to the scripts on a trigger when another collider first overlaps it.</summary>
        internal static void CheckTriggers()
        {
            var now = new HashSet<(Collider, Collider)>();
            List<Collider> all = Colliders();
            foreach (Collider trigger in all.Where(c => c.isTrigger))
                foreach (Collider other in all.Where(c => c.gameObject != trigger.gameObject && trigger.Overlaps(c)))
                    if (now.Add((trigger, other)) && !touching.Contains((trigger, other)))
                        foreach (MonoBehaviour script in trigger.GetComponents<MonoBehaviour>())
                            Engine.Send(script, "OnTriggerEnter", other);
            touching = now;
        }
    }
}
