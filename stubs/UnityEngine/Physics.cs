// Stands in for the Unity engine (written from src/'s calls, not Unity's code): 2D physics with
// axis-aligned boxes, gravity, resting contact, triggers and box queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        /// <summary>
        /// Unity's ForceMode2D also has Force; this stub has only Impulse.
        /// </summary>
        Impulse
    }

    public struct LayerMask
    {
        public int value;

        // The project's layer names, set by the start as the project's settings hold them.
        public static string[] names = { "Default" };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        /// <summary>
        /// Read-only here, while Unity's Rigidbody2D.position can also be set.
        /// </summary>
        public Vector2 position => transform.position;

        // Mass is 1: an impulse adds to the velocity as it is.
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody2D>();
                    if (body)
                    {
                        return body;
                    }
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        const float Eps = 1e-4f;
        const float Friction = 0.4f;

        public static Vector2 gravity = new Vector2(0f, -9.81f);
        static readonly int[] ignored = new int[32];
        internal static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        // The project's layer collision matrix, set by the start.
        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignored[layer1] |= 1 << layer2;
            ignored[layer2] |= 1 << layer1;
        }

        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
        {
            float[] box = Box(point, size);
            // The angle is ignored here, while Unity turns the query box by it.
            return Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Overlap(box, Box(c))).ToArray();
        }

        // Hits are the colliders on the mask that the box touches on its way, the one it starts in too.
        public static int BoxCastNonAlloc(Vector2 origin, Vector2 size, float angle, Vector2 direction, RaycastHit2D[] results, float distance, int layerMask)
        {
            float[] a = Box(origin, size), b = Box(origin - direction.normalized * -distance, size);
            float[] swept = { Math.Min(a[0], b[0]), Math.Min(a[1], b[1]), Math.Max(a[2], b[2]), Math.Max(a[3], b[3]) };
            // Hits come in collider order, not sorted by distance as in Unity, and each carries
            // only its collider.
            var hits = Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0 && Overlap(swept, Box(c))).Take(results.Length).ToArray();
            for (int i = 0; i < hits.Length; i++)
            {
                results[i] = new RaycastHit2D { collider = hits[i] };
            }
            return hits.Length;
        }

        static List<Collider2D> Colliders() => Engine.Live<Collider2D>().Where(c => c.enabled).ToList();

        static float[] Box(Vector2 p, Vector2 size) => new[] { p.x - Math.Abs(size.x) / 2, p.y - Math.Abs(size.y) / 2, p.x + Math.Abs(size.x) / 2, p.y + Math.Abs(size.y) / 2 };

        /// <summary>
        /// Boxes are never turned with their transform, as Unity's box colliders are, and have no
        /// offset.
        /// </summary>
        static float[] Box(Collider2D c) => Box(c.transform.position, ((BoxCollider2D)c).size * c.transform.lossyScale);

        static bool Overlap(float[] p, float[] q) => p[0] < q[2] && q[0] < p[2] && p[1] < q[3] && q[1] < p[3];

        static bool Collides(Collider2D a, Collider2D b) => (ignored[a.gameObject.layer] & 1 << b.gameObject.layer) == 0;

        // One fixed step: bodies fall, move and stop on solid colliders; then trigger enter and exit.
        internal static void Step(float dt)
        {
            var colliders = Colliders();
            // Kinematic bodies are skipped, so unlike in Unity they do not move by their velocity.
            foreach (var body in Engine.Live<Rigidbody2D>().Where(b => !b.isKinematic).ToList())
            {
                var own = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body).ToList();
                var solid = colliders.Where(c => !c.isTrigger && c.attachedRigidbody != body).ToList();
                Vector2 v = new Vector2(body.velocity.x + gravity.x * dt, body.velocity.y + gravity.y * dt);
                float dy = Sweep(own, solid, 1, v.y * dt);
                if (dy != v.y * dt)
                {
                    if (v.y < 0f)
                    {
                        v.x = Mathf.MoveTowards(v.x, 0f, Friction * -gravity.y * dt);
                    }
                    v.y = 0f;
                }
                body.transform.position = body.transform.position + new Vector3(0f, dy, 0f);
                float dx = Sweep(own, solid, 0, v.x * dt);
                if (dx != v.x * dt)
                {
                    v.x = 0f;
                }
                body.transform.position = body.transform.position + new Vector3(dx, 0f, 0f);
                body.velocity = v;
            }

            var now = new HashSet<(Collider2D, Collider2D)>();
            var boxes = colliders.Select(Box).ToList();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Any pair with a trigger counts, even with no Rigidbody2D on either side,
                    // whereas Unity sends trigger messages only when one side has one.
                    if ((a.isTrigger || b.isTrigger) && Collides(a, b) && Overlap(boxes[i], boxes[j]))
                    {
                        now.Add((a, b));
                    }
                }
            }
            foreach (var (a, b) in now.Except(touching).ToList())
            {
                Notify(a, b, "OnTriggerEnter2D");
            }
            foreach (var (a, b) in touching.Except(now).ToList())
            {
                Notify(a, b, "OnTriggerExit2D");
            }
            touching = now;
        }

        // How far the body's colliders can move d along the axis (0 x, 1 y) before they touch another;
        // colliders that already overlap do not stop each other.
        static float Sweep(List<Collider2D> own, List<Collider2D> solid, int axis, float d)
        {
            int other = 1 - axis;
            foreach (var a in own)
            {
                float[] p = Box(a);
                foreach (var b in solid.Where(b => Collides(a, b)))
                {
                    float[] q = Box(b);
                    if (p[other] >= q[other + 2] - Eps || q[other] >= p[other + 2] - Eps)
                    {
                        continue;
                    }
                    if (d > 0f && q[axis] >= p[axis + 2] - Eps)
                    {
                        d = Math.Min(d, q[axis] - p[axis + 2]);
                    }
                    else if (d < 0f && q[axis + 2] <= p[axis] + Eps)
                    {
                        d = Math.Max(d, q[axis + 2] - p[axis]);
                    }
                }
            }
            return d;
        }

        // Both sides hear of it: the collider's object and its rigidbody's.
        static void Notify(Collider2D a, Collider2D b, string message)
        {
            foreach (var (c, other) in new[] { (a, b), (b, a) })
            {
                Engine.Send(c.gameObject, message, other);
                var body = c.attachedRigidbody;
                if (body && body.gameObject != c.gameObject)
                {
                    Engine.Send(body.gameObject, message, other);
                }
            }
        }
    }
}
