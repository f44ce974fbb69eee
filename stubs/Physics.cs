// Stand-in for the Unity engine: box colliders, falling rigidbodies, triggers and raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A box, given by center and size in its object's local space, which the scene sets.</summary>
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal bool live => enabled && gameObject.activeInHierarchy;

        internal (Vector3 min, Vector3 max) Bounds()
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = -min;
            var origin = transform.position;
            var turn = transform.rotation;
            var scale = transform.lossyScale;
            for (int i = 0; i < 8; i++)
            {
                var corner = center + Vector3.Scale(size / 2, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1));
                var p = origin + turn * Vector3.Scale(scale, corner);
                min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
            }
            return (min, max);
        }
    }

    /// <summary>
    /// Behaves as the same box as any Collider here, with center and size set by the scene, unlike
    /// Unity, where a MeshCollider follows its mesh.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool freezeRotation;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders() => Engine.All<Collider>().Where(c => c.live);

        /// <summary>The nearest enabled box along the ray within maxDistance, triggers included; a box holding the origin is skipped.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            direction = direction.normalized;
            float nearest = maxDistance;
            foreach (var collider in Colliders())
            {
                var o = collider.transform.InverseTransformPoint(origin) - collider.center;
                var d = collider.transform.InverseTransformVector(direction);
                float enter = 0;
                float exit = float.MaxValue;
                bool inside = true;
                for (int axis = 0; axis < 3 && enter <= exit; axis++)
                {
                    float half = Get(collider.size, axis) / 2;
                    float p = Get(o, axis);
                    float v = Get(d, axis);
                    inside &= Math.Abs(p) < half;
                    if (Math.Abs(v) < 1e-9f)
                    {
                        if (Math.Abs(p) > half)
                        {
                            exit = -1;
                        }
                        continue;
                    }
                    float t1 = (-half - p) / v;
                    float t2 = (half - p) / v;
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (!inside && enter <= exit && enter <= nearest)
                {
                    nearest = enter;
                    hitInfo.collider = collider;
                }
            }
            if (hitInfo.collider == null)
            {
                return false;
            }
            var body = hitInfo.collider.transform;
            while (body != null && body.GetComponent<Rigidbody>() == null)
            {
                body = body.parent;
            }
            hitInfo.transform = body ?? hitInfo.collider.transform;
            return true;
        }

        static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        /// <summary>
        /// Compares world axis-aligned bounds around each turned box, so rotated boxes overlap
        /// sooner than in Unity, which tests their true shapes.
        /// </summary>
        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y && a.min.z < b.max.z && b.min.z < a.max.z;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
            {
                if (t == root)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>One fixed step: bodies fall until they would enter a solid box; triggers hear of bodies entering them.</summary>
        internal static void Step()
        {
            var solids = Colliders().Where(c => !c.isTrigger).Select(c => (c, bounds: c.Bounds())).ToList();
            var bodies = Engine.All<Rigidbody>().Where(b => b.gameObject.activeInHierarchy).ToList();
            foreach (var body in bodies.Where(b => !b.isKinematic))
            {
                body.velocity = body.velocity + gravity * Engine.step;
                var move = body.velocity * Engine.step;
                var own = body.GetComponent<Collider>();
                if (own != null && own.live && !own.isTrigger)
                {
                    var (min, max) = own.Bounds();
                    if (solids.Any(s => Overlap((min + move, max + move), s.bounds) && !IsUnder(s.c.transform, body.transform)))
                    {
                        // A blocked body stops outright, all velocity zeroed, unlike Unity, which
                        // pushes bodies apart and lets them slide along surfaces.
                        body.velocity = Vector3.zero;
                        continue;
                    }
                }
                body.transform.position = body.transform.position + move;
            }
            var triggers = Colliders().Where(c => c.isTrigger).Select(c => (c, bounds: c.Bounds())).ToList();
            foreach (var body in bodies)
            {
                var own = body.GetComponent<Collider>();
                if (own == null || !own.live || own.isTrigger)
                {
                    continue;
                }
                var bounds = own.Bounds();
                foreach (var (trigger, triggerBounds) in triggers)
                {
                    if (!Overlap(bounds, triggerBounds))
                    {
                        touching.Remove((own, trigger));
                    }
                    else if (touching.Add((own, trigger)))
                    {
                        // Only scripts on the trigger's object hear OnTriggerEnter, and no exit or
                        // stay message is sent, unlike Unity, which also tells the entering object
                        // and sends OnTriggerExit and OnTriggerStay.
                        foreach (var script in trigger.gameObject.GetComponents().OfType<MonoBehaviour>().ToArray())
                        {
                            Engine.Call(script, "OnTriggerEnter", own);
                        }
                    }
                }
            }
        }
    }
}
