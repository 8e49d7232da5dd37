// Stands in for Unity's physics: box-shaped colliders, raycasts, trigger and collision messages (no simulation of motion).
using System;
using System.Collections.Generic;
using System.Linq;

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
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public GameObject gameObject => rigidbody ? rigidbody.gameObject : collider.gameObject;
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
    }

    // every collider is an oriented box: center and size in the object's local space (a MeshCollider too)
    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider { }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider, Collider, bool)> touching = new HashSet<(Collider, Collider, bool)>();

        static IEnumerable<Collider> Active() => Engine.objects.Where(g => g.Live)
            .SelectMany(g => g.components.OfType<Collider>());

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        // the nearest box the ray enters from outside, within maxDistance
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Active())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 o = c.transform.InverseTransformPoint(origin) - c.center, d = c.transform.InverseTransformVector(dir);
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                for (int i = 0; i < 3 && enter <= exit; i++)
                {
                    float half = Math.Abs(c.size[i]) / 2f;
                    if (Math.Abs(d[i]) < 1e-9f)
                    {
                        if (Math.Abs(o[i]) > half) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(t1, t2));
                    exit = Math.Min(exit, Math.Max(t1, t2));
                }
                if (enter <= exit && enter >= 0f && enter <= best)
                {
                    best = enter;
                    hitInfo = new RaycastHit { collider = c, point = origin + dir * enter, distance = enter };
                }
            }
            return hitInfo.collider != null;
        }

        // a world box: centre and three half-edge vectors
        struct Box
        {
            public Collider c;
            public int order;
            public Rigidbody body;
            public Vector3 center, min, max;
            public Vector3[] axes;
        }

        static Box WorldBox(Collider c, int order)
        {
            Transform t = c.transform;
            Vector3 s = c.size / 2f;
            var b = new Box { c = c, order = order, body = c.attachedRigidbody, center = t.TransformPoint(c.center) };
            b.axes = new[] { t.TransformVector(new Vector3(s.x, 0, 0)), t.TransformVector(new Vector3(0, s.y, 0)), t.TransformVector(new Vector3(0, 0, s.z)) };
            var ext = new Vector3();
            foreach (Vector3 a in b.axes) ext += new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z));
            b.min = b.center - ext;
            b.max = b.center + ext;
            return b;
        }

        // separating axis test; boxes that only touch do not overlap
        static bool Overlap(Box a, Box b)
        {
            var tests = new List<Vector3>
            {
                Vector3.Cross(a.axes[1], a.axes[2]), Vector3.Cross(a.axes[2], a.axes[0]), Vector3.Cross(a.axes[0], a.axes[1]),
                Vector3.Cross(b.axes[1], b.axes[2]), Vector3.Cross(b.axes[2], b.axes[0]), Vector3.Cross(b.axes[0], b.axes[1])
            };
            foreach (Vector3 x in a.axes) foreach (Vector3 y in b.axes) tests.Add(Vector3.Cross(x, y));
            Vector3 d = b.center - a.center;
            foreach (Vector3 axis in tests)
            {
                if (axis.sqrMagnitude < 1e-12f) continue;
                Vector3 n = axis.normalized;
                float ra = a.axes.Sum(v => Math.Abs(Vector3.Dot(v, n))), rb = b.axes.Sum(v => Math.Abs(Vector3.Dot(v, n)));
                if (Math.Abs(Vector3.Dot(d, n)) >= ra + rb - 1e-4f) return false;
            }
            return true;
        }

        // Unity's pairing: a trigger and any rigidbody give trigger messages; two solid colliders with a
        // non-kinematic rigidbody give collision messages. Sent as Enter, Stay and Exit.
        internal static void Simulate()
        {
            Box[] boxes = Active().Select(WorldBox).OrderBy(b => b.min.x).ToArray();
            var now = new HashSet<(Collider, Collider, bool)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length && boxes[j].min.x < boxes[i].max.x; j++)
                {
                    Box a = boxes[i], b = boxes[j];
                    if (a.body == b.body && a.body) continue;
                    bool trigger = a.c.isTrigger || b.c.isTrigger;
                    bool paired = trigger ? a.body || b.body : a.body && !a.body.isKinematic || b.body && !b.body.isKinematic;
                    if (!paired || a.min.y >= b.max.y || b.min.y >= a.max.y || a.min.z >= b.max.z || b.min.z >= a.max.z || !Overlap(a, b)) continue;
                    now.Add(a.order < b.order ? (a.c, b.c, trigger) : (b.c, a.c, trigger)); // the same pair every frame
                }
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "Stay" : "Enter");
            foreach (var pair in touching)
                if (!now.Contains(pair) && pair.Item1 && pair.Item2 && pair.Item1.gameObject.Live && pair.Item2.gameObject.Live) Send(pair, "Exit");
            touching = now;
        }

        static void Send((Collider a, Collider b, bool trigger) pair, string phase)
        {
            Tell(pair.a, pair.b, pair.trigger, phase);
            Tell(pair.b, pair.a, pair.trigger, phase);
        }

        // to the behaviours of the collider's object and of its rigidbody's object
        static void Tell(Collider self, Collider other, bool trigger, string phase)
        {
            string name = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object arg = trigger ? other : new Collision { collider = other };
            GameObject body = self.attachedRigidbody?.gameObject;
            foreach (GameObject g in body != null && body != self.gameObject ? new[] { self.gameObject, body } : new[] { self.gameObject })
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.awoken) Engine.Message(mb, name, arg);
        }

        internal static void Reset() => touching.Clear();
    }
}
