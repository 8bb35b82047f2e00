// Stand-in for Unity's physics queries: Raycast, RaycastAll and OverlapBox against box-shaped colliders (a BoxCollider,
// a MeshCollider's mesh bounds, a SphereCollider's sphere) of active objects; no simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
        /// <summary>
        /// Always zero and -1 in this stub, even for a MeshCollider hit, where Unity gives the hit
        /// triangle's index and texture coordinate.
        /// </summary>
        public Vector2 textureCoord { get { return Vector2.zero; } }
        public int triangleIndex { get { return -1; } }
    }

    public struct LayerMask
    {
        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int v) { return new LayerMask { mask = v }; }
        public static int NameToLayer(string layerName)
        {
            switch (layerName) { case "Default": return 0; case "TransparentFX": return 1; case "Ignore Raycast": return 2; case "Water": return 4; case "UI": return 5; }
            return -1;
        }
        /// <summary>
        /// Names only layers 0, 2 and 5, so layers 1 and 4 give an empty string even though
        /// NameToLayer maps TransparentFX and Water to them; neither method knows project-defined
        /// layers, which Unity does.
        /// </summary>
        public static string LayerToName(int layer) { switch (layer) { case 0: return "Default"; case 2: return "Ignore Raycast"; case 5: return "UI"; } return ""; }
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger;
        public PhysicMaterial material { get; set; }
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>The collider's box in its own space; a sphere is tested as its sphere.</summary>
        internal virtual bool LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.zero; return false; }

        public Bounds bounds
        {
            get
            {
                Vector3 c, s;
                if (!LocalBox(out c, out s)) return new Bounds(transform.position, Vector3.zero);
                return Physics.WorldBox(transform, c, s);
            }
        }

        internal bool Usable(int layerMask, QueryTriggerInteraction q)
        {
            if (destroyed || !m_Enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
            if ((layerMask & (1 << gameObject.layer)) == 0) return false;
            if (isTrigger && q == QueryTriggerInteraction.Ignore) return false;
            return true;
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!gameObject.activeInHierarchy || !m_Enabled) return false;
            return Intersect(ray, maxDistance, out hitInfo);
        }

        internal virtual bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 c, s;
            if (!LocalBox(out c, out s)) return false;
            var w2l = transform.worldToLocalMatrix;
            var o = w2l.MultiplyPoint3x4(ray.origin);
            var d = w2l.MultiplyVector(ray.direction);
            var min = c - s / 2; var max = c + s / 2;
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                float s1 = -1;
                if (t1 > t2) { var tmp = t1; t1 = t2; t2 = tmp; s1 = 1; }
                if (t1 > tNear) { tNear = t1; axis = i; sign = s1; }
                if (t2 < tFar) tFar = t2;
                if (tNear > tFar) return false;
            }
            if (axis < 0 || tNear < 0 || tNear > maxDistance) return false;
            var n = Vector3.zero; n[axis] = sign;
            hit = new RaycastHit { point = ray.origin + ray.direction * tNear, normal = (transform.rotation * n).normalized, distance = tNear, collider = this };
            return true;
        }

        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }
        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override bool LocalBox(out Vector3 c, out Vector3 s) { c = center; s = size; return true; }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
        /// <summary>
        /// The mesh's bounding box stands in for its triangles, so rays and overlaps hit the empty
        /// corners of a mesh that is not a box, which Unity's MeshCollider would miss.
        /// </summary>
        internal override bool LocalBox(out Vector3 c, out Vector3 s)
        {
            var m = sharedMesh;
            if (m == null) { var mf = GetComponent<MeshFilter>(); if (mf != null) m = mf.sharedMesh; }
            if (m == null) { c = s = Vector3.zero; return false; }
            c = m.bounds.center; s = m.bounds.size;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        /// <summary>
        /// A sphere is turned into its enclosing cube for bounds, OverlapBox and OverlapSphere, and
        /// only raycasts use the true sphere, so corner regions count as overlapping in this stub
        /// but not in Unity.
        /// </summary>
        internal override bool LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one * radius * 2; return true; }
        internal override bool Intersect(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            var wc = transform.TransformPoint(center);
            var sc = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(sc.x), Mathf.Max(Mathf.Abs(sc.y), Mathf.Abs(sc.z)));
            var oc = ray.origin - wc;
            float b = Vector3.Dot(oc, ray.direction), cc = oc.sqrMagnitude - r * r;
            float disc = b * b - cc;
            if (disc < 0 || cc < 0) return false;
            float t = -b - Mathf.Sqrt(disc);
            if (t < 0 || t > maxDistance) return false;
            var p = ray.origin + ray.direction * t;
            hit = new RaycastHit { point = p, normal = (p - wc).normalized, distance = t, collider = this };
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;
        /// <summary>
        /// There is no Intersect override, so raycasts and overlaps use this box, which takes in
        /// the corners that Unity's rounded capsule ends leave out.
        /// </summary>
        internal override bool LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center; s = Vector3.one * radius * 2; s[direction] = Mathf.Max(height, radius * 2);
            return true;
        }
    }

    public class PhysicMaterial : Object { }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public float drag;
        public bool freezeRotation;
        public float angularDrag = 0.05f;
        public RigidbodyConstraints constraints;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
        /// <summary>
        /// Sets the transform at once, whereas Unity moves a Rigidbody by MovePosition during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) { transform.position = p; }
        public void MoveRotation(Quaternion r) { transform.rotation = r; }
        /// <summary>
        /// AddForce, Sleep and WakeUp do nothing, and no step moves the body by its velocity or by
        /// gravity, unlike Unity's simulation.
        /// </summary>
        public void AddForce(Vector3 force) { }
        public void AddForce(Vector3 force, ForceMode mode) { }
        public void Sleep() { }
        public void WakeUp() { }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public const int AllLayers = -1;
        public const int IgnoreRaycastLayer = 4;
        public static bool queriesHitTriggers { get; set; } = true;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            if (q == QueryTriggerInteraction.UseGlobal) q = queriesHitTriggers ? QueryTriggerInteraction.Collide : QueryTriggerInteraction.Ignore;
            foreach (var go in GameObject.AllObjects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    var col = c as Collider;
                    if (col != null && col.Usable(mask, q)) yield return col;
                }
            }
        }

        public static bool Raycast(Ray ray) { RaycastHit h; return Raycast(ray, out h, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance) { RaycastHit h; return Raycast(ray, out h, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance, int layerMask) { RaycastHit h; return Raycast(ray, out h, maxDistance, layerMask); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var all = RaycastAll(ray, maxDistance, layerMask, q);
            hitInfo = all.OrderBy(h => h.distance).FirstOrDefault();
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction)); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(new Ray(origin, direction), maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, float.PositiveInfinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return RaycastAll(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask, q))
            {
                RaycastHit h;
                if (c.Intersect(ray, maxDistance, out h)) hits.Add(h);
            }
            return hits.ToArray();
        }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) { return OverlapBox(center, halfExtents, Quaternion.identity, AllLayers); }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation) { return OverlapBox(center, halfExtents, orientation, AllLayers); }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) { return OverlapBox(center, halfExtents, orientation, layerMask, QueryTriggerInteraction.UseGlobal); }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction q)
        {
            var a = Corners(Matrix4x4.TRS(center, orientation, Vector3.one), Vector3.zero, halfExtents * 2);
            var axesA = new[] { orientation * Vector3.right, orientation * Vector3.up, orientation * Vector3.forward };
            var result = new List<Collider>();
            foreach (var c in Colliders(layerMask, q))
            {
                Vector3 lc, ls;
                if (!c.LocalBox(out lc, out ls)) continue;
                var t = c.transform;
                var b = Corners(t.localToWorldMatrix, lc, ls);
                var r = t.rotation;
                var axesB = new[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
                if (Separated(a, b, axesA, axesB)) continue;
                result.Add(c);
            }
            return result.ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            // Tests each collider's world axis-aligned bounds rather than its shape, so a rotated
            // box or a sphere is matched by its enclosing box; Unity tests the real shape.
            return Colliders(layerMask, QueryTriggerInteraction.UseGlobal).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        static Vector3[] Corners(Matrix4x4 m, Vector3 center, Vector3 size)
        {
            var e = size / 2;
            var list = new Vector3[8];
            for (int i = 0; i < 8; i++)
                list[i] = m.MultiplyPoint3x4(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z));
            return list;
        }

        /// <summary>Separating-axis test of two boxes given by their corners and axes.</summary>
        static bool Separated(Vector3[] a, Vector3[] b, Vector3[] axesA, Vector3[] axesB)
        {
            var axes = new List<Vector3>(axesA);
            axes.AddRange(axesB);
            foreach (var x in axesA) foreach (var y in axesB) { var c = Vector3.Cross(x, y); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
            foreach (var axis in axes)
            {
                float aMin = float.MaxValue, aMax = float.MinValue, bMin = float.MaxValue, bMax = float.MinValue;
                foreach (var p in a) { var d = Vector3.Dot(p, axis); aMin = Mathf.Min(aMin, d); aMax = Mathf.Max(aMax, d); }
                foreach (var p in b) { var d = Vector3.Dot(p, axis); bMin = Mathf.Min(bMin, d); bMax = Mathf.Max(bMax, d); }
                if (aMax < bMin - 1e-5f || bMax < aMin - 1e-5f) return true;
            }
            return false;
        }

        /// <summary>The world axis-aligned box around a box given in a transform's space.</summary>
        internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
        {
            var corners = Corners(t.localToWorldMatrix, center, size);
            var b = new Bounds(corners[0], Vector3.zero);
            foreach (var p in corners) b.Encapsulate(p);
            return b;
        }
    }
}
