// Stand-in for the Unity engine's physics (UnityEngine): rigidbodies and box colliders, aligned
// with the world axes, moved and checked by Host.Step. No gravity: there is no ground.
namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public RigidbodyConstraints constraints;
        public bool useGravity = true;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }
        // The object that gets this collider's messages: its rigidbody's, else its own.
        internal GameObject bodyObject => attachedRigidbody != null ? attachedRigidbody.gameObject : gameObject;
        internal virtual Vector3 min => transform.position;
        internal virtual Vector3 max => transform.position;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        /// <summary>
        /// The box ignores the transform's rotation and scale, where Unity's box collider turns and
        /// scales with its object.
        /// </summary>
        internal override Vector3 min => transform.position + center - size / 2;
        internal override Vector3 max => transform.position + center + size / 2;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public GameObject gameObject => collider.bodyObject;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            direction = direction.normalized;
            foreach (var c in Host.Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                float d = RayEntry(origin, direction, c.min, c.max);
                if (d > 0 && d <= maxDistance && (hitInfo.collider == null || d < hitInfo.distance))
                    hitInfo = new RaycastHit { collider = c, distance = d };
            }
            return hitInfo.collider != null;
        }

        // Distance along the ray to where it enters the box; not above 0 when it misses or starts inside.
        static float RayEntry(Vector3 o, Vector3 d, Vector3 min, Vector3 max)
        {
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { min.x, min.y, min.z }, maxs = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (System.Math.Abs(ds[i]) < 1e-7f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i]) return -1;
                    continue;
                }
                float a = (mins[i] - os[i]) / ds[i], b = (maxs[i] - os[i]) / ds[i];
                enter = System.Math.Max(enter, System.Math.Min(a, b));
                exit = System.Math.Min(exit, System.Math.Max(a, b));
            }
            return exit >= enter ? enter : -1;
        }

        internal static bool Overlap(Collider a, Collider b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
    }
}
