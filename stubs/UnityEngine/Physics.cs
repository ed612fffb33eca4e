// Stand-in for the Unity engine (UnityEngine): rigidbodies moved by velocity, colliders as bounds, trigger and collision messages
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual (Vector3 min, Vector3 max) Bounds()
        {
            var s = transform.lossyScale * 0.5f;
            var e = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            return (transform.position - e, transform.position + e);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        internal override (Vector3 min, Vector3 max) Bounds()
        {
            Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
            for (int i = 0; i < 8; i++)
            {
                var p = transform.TransformPoint(Vector3.Scale(size * 0.5f, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1)));
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }
            return (min, max);
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override (Vector3 min, Vector3 max) Bounds()
        {
            var s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            var c = transform.position;
            return (c - Vector3.one * r, c + Vector3.one * r);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        // The project's layer collision matrix: pairs of layers whose colliders never meet
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var pair = (Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2));
            if (ignore) ignoredLayers.Add(pair); else ignoredLayers.Remove(pair);
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers.Contains((Mathf.Min(layer1, layer2), Mathf.Max(layer1, layer2)));


        /// <summary>
        /// Moves each non-kinematic body only by its velocity and angular velocity, without
        /// gravity, mass, drag or collision response. Unity also applies gravity and pushes
        /// colliding bodies apart.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (var rb in Runtime.objects.ToArray().Where(go => go && go.activeInHierarchy).SelectMany(go => go.GetComponents<Rigidbody>()))
            {
                if (rb.isKinematic) continue;
                var c = rb.constraints;
                var v = rb.velocity * dt;
                if ((c & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0;
                if ((c & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0;
                if ((c & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0;
                rb.transform.position += v;
                var w = rb.angularVelocity * (dt * Mathf.Rad2Deg);
                if ((c & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0;
                if ((c & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0;
                if ((c & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0;
                if (w != Vector3.zero) rb.transform.rotation = Quaternion.Euler(w) * rb.transform.rotation;
            }

            var colliders = Runtime.objects.ToArray().Where(go => go && go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<Collider>()).Where(c => c.enabled).ToList();
            var bounds = colliders.Select(c => c.Bounds()).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    var rb = a.attachedRigidbody;
                    if (rb == null && b.attachedRigidbody == null || rb != null && rb == b.attachedRigidbody) continue;
                    if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
                    var (amin, amax) = bounds[i];
                    var (bmin, bmax) = bounds[j];
                    // Colliders meet when their axis-aligned boxes overlap, so spheres and rotated
                    // boxes touch sooner here than in Unity, which tests the real shapes.
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                    else
                    {
                        // The single contact point is the midpoint between the two box centres,
                        // not a point on the touching surfaces as in Unity.
                        var contact = new[] { new ContactPoint { point = (Vector3.Scale(amin + amax, Vector3.one * 0.5f) + Vector3.Scale(bmin + bmax, Vector3.one * 0.5f)) * 0.5f } };
                        Send(a, "OnCollisionEnter", new Collision { collider = b, contacts = contact });
                        Send(b, "OnCollisionEnter", new Collision { collider = a, contacts = contact });
                    }
                }
            // Only trigger pairs get an exit message, and no stay messages are sent at all, while
            // Unity also sends OnTriggerStay, OnCollisionStay and OnCollisionExit.
            foreach (var (a, b) in touching)
                if (!now.Contains((a, b)) && a && b && a.enabled && b.enabled && (a.isTrigger || b.isTrigger))
                {
                    Send(a, "OnTriggerExit", b);
                    Send(b, "OnTriggerExit", a);
                }
            touching = now;
        }

        static void Send(Collider to, string message, object arg)
        {
            if (!to) return;
            var targets = new List<GameObject> { to.gameObject };
            var rb = to.attachedRigidbody;
            if (rb != null && rb.gameObject != to.gameObject) targets.Add(rb.gameObject);
            foreach (var go in targets)
                foreach (var c in go.components.ToArray())
                    if (c is MonoBehaviour b && b && b.awoken) Runtime.Send(b, message, arg);
        }

        internal static void Reset() => touching.Clear();
    }
}
