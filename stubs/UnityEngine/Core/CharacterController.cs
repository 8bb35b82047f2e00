// Stand-in for Unity's CharacterController and LineRenderer: the controller first leaves any static collider it overlaps,
// then moves by its motion and stops where a ray along the move meets another collider (walls sideways, the floor below);
// the line keeps its points, nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    [System.Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class CharacterController : Collider
    {
        public float height = 2f;
        public float radius = 0.5f;
        public Vector3 center = Vector3.zero;
        public float slopeLimit = 45f;
        public float stepOffset = 0.3f;
        public float skinWidth = 0.08f;
        public bool enableOverlapRecovery = true;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        public CollisionFlags collisionFlags { get; private set; }

        /// <summary>
        /// The controller collides as a box radius*2 wide and max(height, radius*2) tall, not as
        /// Unity's capsule.
        /// </summary>
        internal override bool LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center; s = new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2);
            return true;
        }

        /// <summary>The nearest hit of a ray from this controller, leaving its own object out.</summary>
        bool Cast(Vector3 from, Vector3 dir, float distance, out RaycastHit hit)
        {
            var hits = Physics.RaycastAll(new Ray(from, dir), distance).Where(h => h.collider.gameObject != gameObject && !h.collider.isTrigger).OrderBy(h => h.distance).ToArray();
            hit = hits.FirstOrDefault();
            return hits.Length > 0;
        }

        /// <summary>Overlap recovery: out of each static collider (one without a rigidbody) the controller's box overlaps,
        /// the shortest way along an axis.</summary>
        void Depenetrate()
        {
            foreach (var c in Physics.OverlapBox(bounds.center, bounds.extents))
            {
                if (c.gameObject == gameObject || c.isTrigger || c.attachedRigidbody != null || c is CharacterController) continue;
                Bounds a = bounds, b = c.bounds;
                var push = Vector3.zero;
                float least = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float up = b.max[i] - a.min[i], down = a.max[i] - b.min[i];
                    if (up < least) { least = up; push = Vector3.zero; push[i] = up; }
                    if (down < least) { least = down; push = Vector3.zero; push[i] = -down; }
                }
                if (least > 0) transform.position += push;
            }
        }

        /// <summary>
        /// slopeLimit, stepOffset and skinWidth are not read here, so the controller neither steps
        /// up ledges nor stops at steep slopes as Unity's does.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (enableOverlapRecovery) Depenetrate();
            var flags = CollisionFlags.None;
            var start = transform.position;
            var mid = transform.TransformPoint(center);
            var side = new Vector3(motion.x, 0, motion.z);
            RaycastHit hit;
            if (side.sqrMagnitude > 0 && Cast(mid, side.normalized, side.magnitude + radius, out hit))
            {
                side = side.normalized * Mathf.Max(0, hit.distance - radius);
                flags |= CollisionFlags.Sides;
            }
            float dy = motion.y;
            float half = Mathf.Max(height, radius * 2) / 2;
            if (dy < 0 && Cast(mid + side, Vector3.down, half - dy, out hit))
            {
                dy = -(hit.distance - half);
                flags |= CollisionFlags.Below;
            }
            else if (dy > 0 && Cast(mid + side, Vector3.up, half + dy, out hit))
            {
                dy = hit.distance - half;
                flags |= CollisionFlags.Above;
            }
            transform.position = start + side + new Vector3(0, dy, 0);
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            collisionFlags = flags;
            return flags;
        }

        public bool SimpleMove(Vector3 speed)
        {
            Move(new Vector3(speed.x, 0, speed.z) * Time.deltaTime + Physics.gravity * Time.deltaTime);
            return isGrounded;
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];
        public bool useWorldSpace = true;
        public float startWidth = 1f, endWidth = 1f;
        public Color startColor = Color.white, endColor = Color.white;
        public int positionCount { get { return points.Length; } set { System.Array.Resize(ref points, value); } }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        /// <summary>
        /// Replaces the array, so positionCount becomes positions.Length; Unity leaves
        /// positionCount as set and writes only that many points.
        /// </summary>
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetVertexCount(int count) { positionCount = count; }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public string url { get; set; }
    }
}
