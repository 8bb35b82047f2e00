// Stand-in for the RuntimeGizmos plugin's TransformGizmo: move handles along the target's three axes; pressing the
// left mouse button near a handle (in screen pixels) starts dragging the target along that axis until release. Nothing is drawn.
using UnityEngine;

namespace RuntimeGizmos
{
    public enum TransformSpace { Global, Local }

    [RequireComponent(typeof(Camera))]
    public class TransformGizmo : MonoBehaviour
    {
        public static TransformGizmo instense;

        public TransformSpace space = TransformSpace.Global;
        public Transform Target;
        public float handleLength = .25f;
        public float minSelectedDistanceCheck = 10f;

        public bool IsTransforming { get; private set; }
        Vector3 dragAxis;
        float dragStart;

        void Awake() { instense = this; }

        Vector3 Axis(int i)
        {
            var world = i == 0 ? Vector3.right : i == 1 ? Vector3.up : Vector3.forward;
            return space == TransformSpace.Local && Target != null ? Target.rotation * world : world;
        }

        /// <summary>Handles keep a constant screen size: their world length grows with the distance to the camera.</summary>
        float HandleWorldLength(Camera cam) { return handleLength * Vector3.Distance(cam.transform.position, Target.position); }

        /// <summary>Where along the axis line through the target the mouse ray passes closest.</summary>
        float AlongAxis(Camera cam, Vector3 axis)
        {
            var ray = cam.ScreenPointToRay(Input.mousePosition);
            var w0 = Target.position - ray.origin;
            float a = Vector3.Dot(axis, axis), b = Vector3.Dot(axis, ray.direction), c = Vector3.Dot(ray.direction, ray.direction);
            float d = Vector3.Dot(axis, w0), e = Vector3.Dot(ray.direction, w0);
            float denom = a * c - b * b;
            return Mathf.Abs(denom) < 1e-6f ? 0f : (b * e - c * d) / denom;
        }

        void Update()
        {
            var cam = GetComponent<Camera>();
            if (Target == null || cam == null) { IsTransforming = false; return; }
            if (Input.GetMouseButtonDown(0))
            {
                float best = minSelectedDistanceCheck;
                for (int i = 0; i < 3; i++)
                {
                    var a = (Vector2)cam.WorldToScreenPoint(Target.position);
                    var b = (Vector2)cam.WorldToScreenPoint(Target.position + Axis(i) * HandleWorldLength(cam));
                    var m = (Vector2)Input.mousePosition;
                    var ab = b - a;
                    float t = ab.sqrMagnitude < 1e-6f ? 0 : Mathf.Clamp01(Vector2.Dot(m - a, ab) / ab.sqrMagnitude);
                    float dist = Vector2.Distance(m, a + ab * t);
                    if (dist < best) { best = dist; dragAxis = Axis(i); IsTransforming = true; }
                }
                if (IsTransforming) dragStart = AlongAxis(cam, dragAxis);
            }
            else if (IsTransforming && Input.GetMouseButton(0))
            {
                float now = AlongAxis(cam, dragAxis);
                Target.position += dragAxis * (now - dragStart);
            }
            else if (!Input.GetMouseButton(0)) IsTransforming = false;
        }
    }
}
