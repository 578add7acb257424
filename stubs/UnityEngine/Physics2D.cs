// Stand-in for Unity's 2D physics (Unity engine): box colliders, rigidbodies, raycasts, trigger and collision messages.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public virtual Bounds bounds
        {
            // A plain Collider2D is a zero-sized box at the object's position in this stub; in
            // Unity each collider's own shape gives its bounds.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
                    if (body)
                        return body;
                }
                return null;
            }
        }
    }

    /// <summary>An axis-aligned box on the object's position and scale; rotation is not taken into account.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(scale, offset);
                return new Bounds(center, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0));
            }
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;

        public Transform transform
        {
            get { return collider ? collider.transform : null; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public ContactPoint2D[] contacts;

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
        private static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        /// <summary>The layer collision matrix: pairs of these layers give no messages.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers.Add((layer1, layer2));
                ignoredLayers.Add((layer2, layer1));
            }
            else
            {
                ignoredLayers.Remove((layer1, layer2));
                ignoredLayers.Remove((layer2, layer1));
            }
        }

        private static IEnumerable<Collider2D> Colliders()
        {
            return Runtime.LiveObjects().OfType<Collider2D>().Where(c => c.enabled);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }

        /// <summary>Every hit along the ray, nearest first; a ray that starts inside a collider hits it at distance 0.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            if (direction.sqrMagnitude == 0)
                return hits.ToArray();
            Vector2 dir = direction.normalized;
            foreach (Collider2D c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                    continue;
                if (Cast(c.bounds, origin, dir, distance, out float hitDistance, out Vector2 normal))
                    hits.Add(new RaycastHit2D { collider = c, distance = hitDistance, point = origin + dir * hitDistance, normal = normal });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        private static bool Cast(Bounds box, Vector2 origin, Vector2 dir, float maxDistance, out float distance, out Vector2 normal)
        {
            distance = 0;
            normal = -dir;
            Vector3 min = box.min, max = box.max;
            if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y)
                return true;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    normal = axis == 0 ? new Vector2(d > 0 ? -1 : 1, 0) : new Vector2(0, d > 0 ? -1 : 1);
                }
                far = Mathf.Min(far, t2);
            }
            if (near > far || near < 0 || near > maxDistance)
                return false;
            distance = near;
            return true;
        }

        private static bool Overlap(Bounds a, Bounds b)
        {
            return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
        }

        /// <summary>
        /// One physics step: dynamic bodies move by their velocity, then trigger messages (Enter once,
        /// Stay each step, Exit once) and OnCollisionEnter2D for pairs that touch. As in Unity a pair
        /// counts only when one of the two has a Rigidbody2D, and solid pairs only when one is dynamic.
        /// </summary>
        internal static void Simulate()
        {
            foreach (Rigidbody2D body in Runtime.LiveObjects().OfType<Rigidbody2D>().ToArray())
            {
                // Only Dynamic bodies move, by velocity alone: this stub has no gravity, drag or
                // push-apart of solids, and unlike Unity a Kinematic body does not move by its
                // velocity either.
                if (body.bodyType == RigidbodyType2D.Dynamic)
                    body.transform.position += (Vector3)(body.velocity * Time.fixedDeltaTime);
            }

            Collider2D[] all = Colliders().ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider2D a = all[i], b = all[j];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((!ra && !rb) || (ra && ra == rb) || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || !Overlap(a.bounds, b.bounds))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && !(ra && ra.bodyType == RigidbodyType2D.Dynamic) && !(rb && rb.bodyType == RigidbodyType2D.Dynamic))
                        continue;
                    now.Add((a, b));
                }
            }

            foreach (var pair in now)
            {
                Collider2D a = pair.Item1, b = pair.Item2;
                bool trigger = a.isTrigger || b.isTrigger;
                bool entered = !contacts.Contains(pair);
                if (trigger)
                {
                    string message = entered ? "OnTriggerEnter2D" : "OnTriggerStay2D";
                    Deliver(a, message, b);
                    Deliver(b, message, a);
                }
                else if (entered)
                {
                    Deliver(a, "OnCollisionEnter2D", Contact(a, b));
                    Deliver(b, "OnCollisionEnter2D", Contact(b, a));
                }
            }
            foreach (var pair in contacts)
            {
                // Solid pairs get only OnCollisionEnter2D here; Unity also sends OnCollisionStay2D
                // and OnCollisionExit2D.
                if (!now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger))
                {
                    Deliver(pair.Item1, "OnTriggerExit2D", pair.Item2);
                    Deliver(pair.Item2, "OnTriggerExit2D", pair.Item1);
                }
            }
            contacts = now;
        }

        private static void Deliver(Collider2D to, string message, object arg)
        {
            if (to && to.gameObject.activeInHierarchy)
                Runtime.SendToObject(to.gameObject, message, arg);
        }

        /// <summary>What self sees: the other collider, the middle of the overlap, and a normal pointing from other toward self.</summary>
        private static Collision2D Contact(Collider2D self, Collider2D other)
        {
            Bounds a = self.bounds, b = other.bounds;
            Vector2 point = new Vector2((Mathf.Max(a.min.x, b.min.x) + Mathf.Min(a.max.x, b.max.x)) / 2, (Mathf.Max(a.min.y, b.min.y) + Mathf.Min(a.max.y, b.max.y)) / 2);
            float overlapX = Mathf.Min(a.max.x, b.max.x) - Mathf.Max(a.min.x, b.min.x);
            float overlapY = Mathf.Min(a.max.y, b.max.y) - Mathf.Max(a.min.y, b.min.y);
            Vector2 normal = overlapX < overlapY
                ? new Vector2(a.center.x < b.center.x ? -1 : 1, 0)
                : new Vector2(0, a.center.y < b.center.y ? -1 : 1);
            return new Collision2D { collider = other, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
        }

        internal static void ResetState()
        {
            contacts = new HashSet<(Collider2D, Collider2D)>();
            ignoredLayers = new HashSet<(int, int)>();
        }
    }
}
