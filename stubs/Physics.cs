// Stand-in for the Unity engine's physics (UnityEngine.Rigidbody, Collider, SphereCollider, BoxCollider,
// Collision, RaycastHit, Physics, LayerMask): spheres and boxes in world units, without rotation or
// scale. A body moves by its velocity unless that would push its own collider into a wall (a solid
// collider with no Rigidbody), and overlaps that begin send trigger or collision messages. No dynamics
// beyond that.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        internal Vector3 Center => transform.position + center;

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        // Distance from the point to the shape, 0 inside it.
        internal abstract float Gap(Vector3 point);

        // Distance along the unit direction at which the ray enters the shape; -1 for none, or when it
        // starts inside.
        internal abstract float Enter(Vector3 origin, Vector3 direction);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Gap(Vector3 point) => Math.Max(0, Vector3.Distance(point, Center) - radius);

        internal override float Enter(Vector3 origin, Vector3 direction)
        {
            Vector3 offset = origin - Center;
            float b = Vector3.Dot(offset, direction), c = Vector3.Dot(offset, offset) - radius * radius;
            if (c <= 0 || b * b - c < 0) return -1;
            float distance = -b - MathF.Sqrt(b * b - c);
            return distance >= 0 ? distance : -1;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        internal override float Gap(Vector3 point)
        {
            Vector3 c = Center;
            Vector3 outside = new Vector3(Math.Max(0, Math.Abs(point.x - c.x) - size.x / 2), Math.Max(0, Math.Abs(point.y - c.y) - size.y / 2), Math.Max(0, Math.Abs(point.z - c.z) - size.z / 2));
            return outside.magnitude;
        }

        internal override float Enter(Vector3 origin, Vector3 direction)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = Axis(origin, i), d = Axis(direction, i), min = Axis(Center, i) - Axis(size, i) / 2, max = min + Axis(size, i);
                if (Math.Abs(d) < 1e-6f)
                {
                    if (o < min || o > max) return -1;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && near >= 0 ? near : -1;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public float distance;
        public Collider collider;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

        static List<Collider> Live => Engine.Components.OfType<Collider>().Where(c => c.enabled).ToList();

        /// <summary>
        /// Only adds the pair in both orders. Unity's IgnoreCollision takes a third argument, true
        /// by default, that can be false to restore collisions; this stub has no way to undo an
        /// ignore.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
            ignored.Add((collider1, collider2));
            ignored.Add((collider2, collider1));
        }

        // The nearest enabled collider on the mask's layers within maxDistance.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = maxDistance };
            direction = direction * (1 / direction.magnitude);
            foreach (Collider collider in Live.Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float distance = collider.Enter(origin, direction);
                if (distance >= 0 && distance <= hitInfo.distance) hitInfo = new RaycastHit { distance = distance, collider = collider };
            }
            return hitInfo.collider != null;
        }

        static bool Overlap(Collider a, Vector3 shift, Collider b)
        {
            if (a is SphereCollider sphere) return b.Gap(sphere.Center + shift) < sphere.radius;
            if (b is SphereCollider other) return a.Gap(other.Center - shift) < other.radius;
            BoxCollider x = (BoxCollider)a, y = (BoxCollider)b;
            Vector3 d = x.Center + shift - y.Center;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(BoxCollider.Axis(d, i)) >= (BoxCollider.Axis(x.size, i) + BoxCollider.Axis(y.size, i)) / 2) return false;
            }
            return true;
        }

        internal static void Step(float step)
        {
            List<Collider> live = Live;
            Dictionary<Collider, Rigidbody> bodies = live.ToDictionary(c => c, c => c.attachedRigidbody);
            List<Collider> walls = live.Where(c => bodies[c] == null && !c.isTrigger).ToList();
            foreach (Rigidbody body in Engine.Components.OfType<Rigidbody>())
            {
                Vector3 move = body.velocity * step;
                if (move == Vector3.zero) continue;
                if (live.Any(own => bodies[own] == body && !own.isTrigger && walls.Any(wall => Overlap(own, move, wall)))) body.velocity = Vector3.zero;
                else body.transform.position += move;
            }

            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if ((bodies[a] == null && bodies[b] == null) || bodies[a] == bodies[b] || ignored.Contains((a, b)) || !Overlap(a, Vector3.zero, b)) continue;
                    now.Add((a, b));
                    if (!touching.Contains((a, b))) entered.Add((a, b));
                }
            }
            touching = now;
            // Only enter messages go out. Unity also sends OnTriggerStay, OnTriggerExit,
            // OnCollisionStay and OnCollisionExit as overlaps go on and end.
            foreach ((Collider a, Collider b) in entered)
            {
                Enter(a, b);
                Enter(b, a);
            }
        }

        // To the scripts on the collider's object and on its Rigidbody's object.
        static void Enter(Collider self, Collider other)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            // This Collision carries only the other collider; Unity's also gives contact points,
            // relative velocity, impulse and the other Rigidbody.
            object argument = trigger ? other : new Collision { collider = other };
            foreach (GameObject target in new[] { self.gameObject, self.attachedRigidbody?.gameObject }.Where(g => g != null).Distinct())
            {
                foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
                {
                    Engine.Send(script, trigger ? "OnTriggerEnter" : "OnCollisionEnter", argument);
                }
            }
        }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };

        // A name not seen before gets the next free layer.
        public static int NameToLayer(string layerName)
        {
            // Unity returns -1 for a name not set up as a layer, and GetMask then leaves that name
            // out. Here every new name is added, so both always succeed.
            if (!names.Contains(layerName)) names.Add(layerName);
            return names.IndexOf(layerName);
        }

        public static int GetMask(params string[] layerNames) => layerNames.Aggregate(0, (mask, name) => mask | 1 << NameToLayer(name));
    }
}
